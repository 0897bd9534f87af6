namespace COM.Model
{
    /// <summary>
    /// A goods of the quote lists: its quote (Stock) and its CCER details (CCERStock.Details.cs).
    /// </summary>
    public partial class CCERStock : Stock
    {
    }
}
