namespace COM.Model
{
    /// <summary>
    /// The logged-in session as the trade screens send it: the session id and token the login received.
    /// </summary>
    public static class UserIdentity
    {
        public static string SessionId;
        public static string Token;
    }
}
