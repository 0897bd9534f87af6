namespace COM.Interface.TradeSP
{
    /// <summary>
    /// A grid's view model that acts on the row the user double-clicked (the listing trade's today's
    /// orders and cancel list revoke that order).
    /// </summary>
    public interface IDoubleClick
    {
        void MouseDoubleClick(object obj);
    }
}
