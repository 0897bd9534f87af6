/*
 * Supplies the hang-trading screens to the shared trade main view model base. Menu ids map to WPF
 * pages that are built on first request and then cached. Keyboard shortcuts resolve to those same
 * ids, and the menu list is loaded once in the constructor. The most recently requested id is
 * remembered, so the timed entrust refresh reaches whichever buy or sell page was opened last.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using EntrustAll.ViewModel;


using COM.XmlOperate;
using static COM.Layout.LayoutOperation;
using HangSettings = COM.XmlOperate.TradeSettings;

using EntrustAll.View;

using LANVOVIK.SpotSale.T2;

using LANVOVIK.SpotSale.Delivery.View;

using LANVOVIK.SpotSale.Pickup.View;

using LANVOVIK.Trade.Query.ViewModel;


using LANVOVIK.Trade.Query.View;
using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.Trade.HangCtrl;

namespace LANVOVIK.Trade.MainViewModel
{
    public class HangMainViewModel : TradeMainViewModelBase
    {
        /// <summary>
        /// Pages are cached by menu id for the life of this view model, so each page keeps its
        /// state across navigations. A null result for an unknown id is cached as well.
        /// </summary>
        private Dictionary<int, System.Windows.Controls.Page> dicMenu = new Dictionary<int, System.Windows.Controls.Page>();

        public HangMainViewModel()
        {
            // Before any navigation, the latest id is 11, so an early RefreshTimeEntrust targets
            // the first entrust page.
            this.latestID = 11;
            this.LstMenu = SpotSaleXmlHelper.GetHangMenus();
        }

        public override Page GetPage(int id)
        {
            // The id is recorded even when no page exists for it. For example, GetPage(999) stores
            // 999 and returns null.
            latestID = id;
            Page page = null;
            if (dicMenu.ContainsKey(id))
            {
                page = dicMenu[id];
            }
            else
            {
                switch (id)
                {
                    case 11:
                        // Ids 11 and 12 build the same page class, told apart only by the string
                        // argument. The buy shortcut leads to 11 and the sell shortcut to 12.
                        page = new PgEntrustBuy("1");
                        break;
                    case 12:
                        page = new PgEntrustBuy("2");
                        break;
                    case 14:
                        page = new PgKillOrder(new HangCancelOrder(), "dgvHangCancelOrder", T2FuncCons.QueryTodayOrder);

                        break;
                    case 16:
                        // Ids 16 and 19 share PageDelivery but differ in view model, grid name,
                        // the "Deliver"/"Transfer" text and the final flag.
                        page = new PageDelivery(new DeliveryViewModel(), "dgvHangDeliverHold", T2FuncCons.QueryHold, enumBizType.HangSpot, "Deliver", false);
                        break;
                    case 19:
                        page = new PageDelivery(new Deliver2Shop(), "dgvHangTransferHold", T2FuncCons.QueryHold, enumBizType.HangSpot, "Transfer", true);
                        break;
                    case 17:
                        page = new PgPreBuy();
                        break;
                    case 18:
                        page = new PgPreSell();
                        break;
                    case 20:
                        page = new PgDelistBuy();
                        break;
                    case 21:
                        page = new PgDelistSell();
                        break;
                    case 111:
                        // The hold page takes its view model from a static getter rather than
                        // creating a new one.
                        page = new PgHold(HangAssetAndHoldViewModel.GetHoldVm(), "dgvHangHold", T2FuncCons.QueryHold);
                        break;
                    case 112:
                        page = new PQTodayOrder(TodayOrderViewModel.GetVm(), "dgvHangOrder", T2FuncCons.QueryTodayOrder);
                        break;
                    case 113:
                        page = new PQTodayDeal(TodayDealViewModel.GetVm(), "dgvHangDeal", T2FuncCons.QueryTodayDeal);
                        break;
                    case 114:
                        page = new PgQueryHistoryDeal(new HistoryDealViewModel(), "dgvHangHistoryDeal", T2FuncCons.QueryHistoryDeal);
                        break;
                    case 115:
                        page = new PgQueryHistoryOrder(new HistoryOrderViewModel(), "dgvHangHistoryOrder", T2FuncCons.QueryHistoryOrder);
                        break;

                    case 117:
                        page = new LANVOVIK.SpotSale.Pickup.View.PgDelivery("10");
                        break;
                    case 118:
                        page = new Transfer2Mall();
                        break;
                    case 119:
                        page = new HistoryTransfer();
                        break;
                    default:
                        // Unknown ids fall through to null, which is still added to the cache
                        // below.
                        page = null;
                        break;
                }
                // Add cannot hit a duplicate key here, because this branch runs only when
                // ContainsKey returned false.
                dicMenu.Add(id, page);
            }

            return page;
        }

        public override int GetLatestID()
        {
            return latestID;
        }

        public override void RefreshTimeEntrust()
        {
            var id = GetLatestID();
            // Only pages 11 and 12 are refreshed. GetPage either returns the cached page or builds
            // it, and it sets latestID to the same value again.
            if (id == 11 || id == 12)
            {
                EntrustAll.View.PgEntrustBuy pgEntrustBuy = GetPage(id) as EntrustAll.View.PgEntrustBuy;
                if (pgEntrustBuy != null)
                {
                    pgEntrustBuy.RefreshTimeEntrust();
                }
            }
        }


        public override int GetQuickKeyId(Key shutKey)
        {
            // The result stays -1 when the key matches none of the six shortcut settings. Checks
            // run in order, so if two settings share a key, the earlier one wins.
            var id = -1;
            if (shutKey == HangSettings.ShortCutBuy)
            {
                id = 11;
            }
            else if (shutKey == HangSettings.ShortCutSell)
            {
                id = 12;
            }
            else if (shutKey == HangSettings.ShortCutCancel)
            {
                id = 14;
            }
            else if (shutKey == HangSettings.ShortCutHold)
            {
                id = 111;
            }
            else if (shutKey == HangSettings.ShortCutOrder)
            {
                id = 112;
            }
            else if (shutKey == HangSettings.ShortCutDeal)
            {
                id = 113;
            }
            return id;
        }

        public override Window GetSysWind()
        {
            // A new settings window and view model are created on every call.
            return new SysSetWind(new HangSetViewModel());
        }
        public override TrendState GetTradeLayout()
        {
            return TrendState.None;
        }

        public override string GetSetStr()
        {
            return "Hang";
        }
        public override bool IsNeedRefresh()
        {
            // The setting is read on each call, so a changed value takes effect without rebuilding
            // this view model.
            return HangSettings.IsRefresh;
        }
    }
}
