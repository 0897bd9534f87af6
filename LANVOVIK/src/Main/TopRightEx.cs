namespace LANVOVIK
{
    /// <summary>
    /// What the main window's top-right button does next: back to the quotes or back to the trade view.
    /// </summary>
    public static class TopRightEx
    {
        public enum BtnType
        {
            returnQuote = 1,
            returnTrade = 2
        }
    }
}
