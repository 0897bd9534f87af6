namespace COM.Model
{
    /// <summary>
    /// The system number a T2 message is sent to.
    /// </summary>
    public enum eT2Module
    {
        T2 = 2
    }
}
