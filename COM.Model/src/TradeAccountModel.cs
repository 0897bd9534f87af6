namespace COM.Model
{
    /// <summary>
    /// A trade account of the user; UserCode "1" is a spot trade account.
    /// </summary>
    public partial class TradeAccountModel
    {
        public string UserCode { get; set; }
    }
}
