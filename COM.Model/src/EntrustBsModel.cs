namespace COM.Model
{
    /// <summary>
    /// A side (买卖方向) a query can be narrowed to: its code ("1" buy, "2" sell) and the name shown.
    /// </summary>
    public class EntrustBsModel
    {
        public string EntrustBsID { get; set; }
        public string EntrustBsName { get; set; }
    }
}
