using Alnonex.Framework.H5Common;
using LANVOVIK.Mkt.AnalyseStock.Model;

namespace LANVOVIK.Mkt.AnalyseStock.ViewModel
{
    public partial class KLineViewModel
    {
        /// <summary>A period or price adjustment chosen in the menus: the goods' bars of that period are loaded.</summary>
        private void ChangeKLineTypeEvent(Peroid klineType, MulteType multeType)
        {
            this.KlineType = klineType;
            this.CurMulteType = multeType;
            if (this.CurrentStock != null)
            {
                this.InitialKLineData(klineType, this.CurrentStock.ProdCode, this.CurrentStock.HqTypeCode, this.CurrentStock.SharesPerHand);
            }
        }
    }
}
