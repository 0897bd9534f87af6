namespace COM.Interface
{
    /// <summary>
    /// A view or view model that hooks itself to the quotes when shown (RegistEvent) and unhooks when closed (CancelEvent).
    /// </summary>
    public interface RegistEventIF
    {
        void RegistEvent();
        void CancelEvent();
    }
}
