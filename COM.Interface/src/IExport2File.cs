namespace COM.Interface
{
    /// <summary>A screen whose grid can be written to a file (TradeMain's export button).</summary>
    public interface IExport2File
    {
        bool CanExport();

        bool Export2Excel(string file, out string result);
    }

    /// <summary>An exportable screen that names what it exports, for the file name the export offers.</summary>
    public interface IExport2FileWithName : IExport2File
    {
        string GetUseFor();
    }
}
