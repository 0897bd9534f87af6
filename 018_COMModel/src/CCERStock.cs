namespace COM.Model
{
    /// <summary>
    /// A goods of the quote lists.
    /// </summary>
    public class CCERStock
    {
        public string ProdCode { get; set; }
        public string HqTypeCode { get; set; }
    }
}
