namespace COM.Const
{
    /// <summary>
    /// Each value is an event name exchanged between views. Const values are copied into callers at
    /// build, so editing one means rebuilding every publisher and subscriber so they still match.
    /// </summary>
    public class PublishEventConstants
    {
        /// <summary>
        /// 期权 期权列表
        /// </summary>
        public const string OPTION_STOCK_LIST = "OptionStockList";
        /// <summary>
        /// H5 初始化成功
        /// </summary>
        public const string H5_INIT_SUCCESS = "H5InitSuccess";
        /// <summary>
        /// 交易信息
        /// </summary>
        public const string TRANS_INFO = "TransactionInfo";
        /// <summary>
        /// 分笔图
        /// </summary>
        public const string FENBI_INTERFACE = "FenBiInterface";
        /// <summary>
        /// 交易刷新
        /// </summary>
        public const string TRANS_REFRESH = "TransRefresh";
        /// <summary>
        /// 多语言插件
        /// </summary>
        public const string MULTI_LANG_PLGIN = "multi-language-plgin";
        /// <summary>
        /// 顶部跑马灯
        /// </summary>
        public const string MARQUEE_DATA = "MarqueeData";
        /// <summary>
        /// 市场方块
        /// </summary>
        public const string MARKET_KEY = "MarketKey";
        /// <summary>
        /// 自定义板块列表
        /// </summary>
        public const string CUSTOM_BOARD_LIST = "CustomBoardList";
        /// <summary>
        /// 浏览器配置
        /// </summary>
        public const string BROWSER_CONFIG = "BrowserConfig";
        /// <summary>
        /// Matching goes by the value "UnlockOperate", not by the constant's name.
        /// </summary>
        public const string UNLOCK_CPERATE = "UnlockOperate";
    }
}
