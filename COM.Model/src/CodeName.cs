namespace COM.Model
{
    /// <summary>
    /// A code and the name shown for it.
    /// </summary>
    public class CodeName
    {
        public string Code { get; set; }
        public string ShowName { get; set; }
    }
}
