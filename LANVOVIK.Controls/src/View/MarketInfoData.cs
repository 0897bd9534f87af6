using HSUCF.WPF.Core;
using System.Windows;
using System.Windows.Media;

namespace LANVOVIK.Controls.View
{
    /// <summary>
    /// 带类型的行情信息
    /// </summary>
    public class MarketInfoData : ViewModelBase
    {      
        /// <summary>
        /// 商品代码
        /// </summary>
        public string ProdCode { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProdName { get; set; }
        /// <summary>
        /// 行情类型代码
        /// </summary>
        public string HqTypeCode { get; set; }


        /// <summary>
        /// 当前价
        /// </summary>
        public string CurrentPrice { get; set; }

        /// <summary>
        /// 当前价颜色
        /// </summary>
        public Brush CurrentPriceColor { get; set; }

        /// <summary>
        /// 升符号
        /// </summary>
        public Visibility HsIconSharpUp { get; set; }
        /// <summary>
        /// 跌符号
        /// </summary>
        public Visibility HsIconSharpDown { get; set; }

        /// <summary>
        /// 涨跌额
        /// </summary>
        public string ChangedPrice { get; set; }
        /// <summary>
        /// 涨跌额颜色
        /// </summary>
        public Brush ChangedPriceColor { get; set; }

        /// <summary>
        /// 涨跌幅
        /// </summary>
        public string ChangedPercent { get; set; }

        /// <summary>
        /// 涨跌幅颜色
        /// </summary>
        public Brush ChangedPercentColor { get; set; }

        /// <summary>
        /// 交易状态
        /// </summary>
        public int TradeStatus { get; set; }

        /// <summary>
        /// 成交量
        /// </summary>
        public string BusinessAmount { get; set; }

        /// <summary>
        /// 成交额
        /// </summary>
        public string BusinessBalance { get; set; }


    }
}
