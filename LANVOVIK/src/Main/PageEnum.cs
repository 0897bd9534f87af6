namespace LANVOVIK
{
    /// <summary>
    /// The spot-sale view's pages that are loaded again when the view is shown again: the bulk (listing) and the
    /// standard entry pages.
    /// </summary>
    public enum PageEnum
    {
        standard = 1,
        bulk = 2
    }
}
