namespace XSangoCommon.Zone
{
    /// <summary>
    /// A server's state as the login server sends it.
    /// </summary>
    public enum ServerState
    {
        NORMAL = 0,
        NEW = 1,
        FULL = 2,
        DISABLED = 3
    }
}
