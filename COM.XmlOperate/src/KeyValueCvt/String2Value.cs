namespace COM.XmlOperate.KeyValueCvt
{
    /// <summary>
    /// Reads the flag texts of the settings files.
    /// </summary>
    public static class String2Value
    {
        /// <summary>"1" and "true" (any case) are true; anything else is false.</summary>
        public static bool String2Bool(string value)
        {
            return value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
