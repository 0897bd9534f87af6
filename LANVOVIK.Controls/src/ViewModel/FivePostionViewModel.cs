using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alnonex.Framework.H5Common;
using COM.Model;
using HSUCF.WPF.Core;

namespace LANVOVIK.Controls.ViewModel
{
    /// <summary>
    /// The five levels of the trade screens' goods (entry, delist and pick pages), shared by them all.
    /// BuyPostion and SellPostion hold the bids and the asks, best first (index 0 is level 1);
    /// LstFivePostion is what a panel lists: asks from the highest down then bids (UpdataUI), or the one side
    /// a pick takes (UpdataBuyUI: the asks a buyer picks; UpdataSellUI: the bids a seller picks).
    /// EntrustIndex is the level's number, 1 best.
    /// </summary>
    public class FivePostionViewModel : ViewModelBase
    {
        private static readonly FivePostionViewModel instance = new FivePostionViewModel();

        private ObservableCollection<EntrustInfo> lstFivePostion = new ObservableCollection<EntrustInfo>();

        public static FivePostionViewModel GetInstance()
        {
            return instance;
        }

        private FivePostionViewModel()
        {
            InitFivePostion(false);
        }

        public ObservableCollection<EntrustInfo> BuyPostion { get; private set; }

        public ObservableCollection<EntrustInfo> SellPostion { get; private set; }

        public ObservableCollection<EntrustInfo> LstFivePostion
        {
            get { return lstFivePostion; }
            private set
            {
                lstFivePostion = value;
                OnPropertyChanged("LstFivePostion");
            }
        }

        /// <summary>Both sides of data (empty levels without it), count levels a side (5 when not set).</summary>
        public void UpdataUI(SpotData data, int count)
        {
            Fill(data, count);
            List<EntrustInfo> all = new List<EntrustInfo>(SellPostion);
            all.Reverse();
            all.AddRange(BuyPostion);
            LstFivePostion = new ObservableCollection<EntrustInfo>(all);
        }

        public void UpdataBuyUI(SpotData data, int count)
        {
            Fill(data, count);
            LstFivePostion = new ObservableCollection<EntrustInfo>(SellPostion);
        }

        public void UpdataSellUI(SpotData data, int count)
        {
            Fill(data, count);
            LstFivePostion = new ObservableCollection<EntrustInfo>(BuyPostion);
        }

        /// <summary>Empty levels; a sell page lists the bids, a buy page the asks.</summary>
        public void InitFivePostion(bool isSell)
        {
            if (isSell)
            {
                UpdataSellUI(null, 5);
            }
            else
            {
                UpdataBuyUI(null, 5);
            }
        }

        public decimal GetSellOnePrice()
        {
            return SellPostion[0].EntrustPx;
        }

        public decimal GetBuyOnePrice()
        {
            return BuyPostion[0].EntrustPx;
        }

        private void Fill(SpotData data, int count)
        {
            if (count < 1)
            {
                count = 5;
            }
            BuyPostion = Levels(data?.bidInfos, count, "买");
            SellPostion = Levels(data?.offerInfos, count, "卖");
        }

        private static ObservableCollection<EntrustInfo> Levels(List<BidOfferInfo> infos, int count, string side)
        {
            ObservableCollection<EntrustInfo> levels = new ObservableCollection<EntrustInfo>();
            for (int index = 0; index < count; index++)
            {
                BidOfferInfo info = infos != null && index < infos.Count ? infos[index] : null;
                levels.Add(new EntrustInfo
                {
                    EntrustIndex = index + 1,
                    EntrustStr = side + (index + 1),
                    EntrustPx = info == null ? 0 : info.Price,
                    EntrustAmount = info == null ? 0 : info.Amount
                });
            }
            return levels;
        }
    }
}
