namespace LANVOVIK.Login.Window
{
    /// <summary>
    /// 重新登录
    /// </summary>
    public delegate void ReLoginDelegate();
}
