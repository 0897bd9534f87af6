namespace COM.Model
{
    public static partial class LANVOVIKConfig
    {
        // The main window's native menus (the same ids as COM.XmlOperate.Const and the shipped SystemMenu.xml):
        /// <summary>Continuous spot sale (the spot-sale trade view).</summary>
        public const int TransactID = 11111;
        /// <summary>Continuous trade.</summary>
        public const int CTransactID = 11112;
        /// <summary>The discontinuous market: quotes only.</summary>
        public const int SpotTradeID = 11113;
        /// <summary>Listing (hang) trade; its entries are 111141 to 111144.</summary>
        public const int TradeHangID = 11114;
        /// <summary>Goods analysis: the quote grid beside a web page.</summary>
        public const int StockAnalyseAID = 11115;

        /// <summary>"1": the embedded browser opens its developer tools (appSettings ShowDevTools).</summary>
        public static string ShowDevTools = System.Configuration.ConfigurationManager.AppSettings["ShowDevTools"] ?? "0";
    }
}
