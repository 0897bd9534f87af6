namespace COM.Model
{
    /// <summary>
    /// A user's state after login: normal, or still awaiting approval.
    /// </summary>
    public enum eUserStatus
    {
        STATUS_NORMAL,
        STATUS_APRROVE
    }
}
