namespace LANVOVIK.Controls.Dialog.View
{
    /// <summary>
    /// Asks the owner to refresh what a dialog changed (the message center: the main window's
    /// unread-mail icon).
    /// </summary>
    public delegate void RefreshDelegate();
}
