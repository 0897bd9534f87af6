namespace LANVOVIK.Controls.Converter
{
    /// <summary>
    /// The price converter of the entry windows; Type_Length is the goods type that sets the decimals kept.
    /// </summary>
    public class ConvertFormat
    {
        public string Type_Length { get; set; }
    }
}
