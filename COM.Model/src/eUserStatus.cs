namespace COM.Model
{
    /// <summary>
    /// A user's state after login: normal, still awaiting approval, closed (封闭: the account may not trade), or a
    /// counter (member) user.
    /// </summary>
    public enum eUserStatus
    {
        STATUS_NORMAL,
        STATUS_APRROVE,
        封闭,
        Counter
    }
}
