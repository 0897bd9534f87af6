namespace COM.Interface
{
    /// <summary>A page that takes the changed settings or the quote screen's goods when asked (TradeMain, after its settings dialog).</summary>
    public interface IUpdataUC
    {
        void Update();
    }
}
