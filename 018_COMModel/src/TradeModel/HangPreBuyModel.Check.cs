namespace COM.Model.TradeModel
{
    /// <summary>The pre-order grid's check mark: which rows a "checked" remove or submit takes.</summary>
    public partial class HangPreBuyModel
    {
        public bool IsCheck { get; set; }
    }
}
