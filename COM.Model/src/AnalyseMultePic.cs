namespace COM.Model
{
    /// <summary>
    /// How many charts the multi-goods chart view shows at once.
    /// </summary>
    public enum AnalyseMultePic
    {
        _double = 2
    }
}
