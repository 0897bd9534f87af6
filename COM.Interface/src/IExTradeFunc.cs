namespace COM.Interface
{
    /// <summary>A trade page whose grid is read page by page: the trade panel's "more" button asks for the next one.</summary>
    public interface IExTradeFunc
    {
        bool CanGetMore();

        bool IsMoreGetting();

        bool HasMore();

        void GetMore();
    }
}
