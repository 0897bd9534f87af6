namespace COM.Model
{
    /// <summary>
    /// The program-wide busy state: set while an order is being sent, read by the main window.
    /// </summary>
    public static partial class LoadingHelper
    {
        public static bool IsBusy { get; set; }
    }
}
