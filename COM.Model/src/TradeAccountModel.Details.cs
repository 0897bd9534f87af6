namespace COM.Model
{
    /// <summary>
    /// A trade account as the goods' account query (T2Operate.GetGoodsAccount) gives it, and the text the
    /// account lists show for it.
    /// </summary>
    public partial class TradeAccountModel
    {
        public string UserID { get; set; }
        public string TradeAccount { get; set; }
        public string Prop { get; set; }
        public string MarketID { get; set; }
        public string SettlementAccount { get; set; }
        public string ShowAccount { get; set; }

        public override string ToString()
        {
            return ShowAccount ?? TradeAccount;
        }
    }
}
