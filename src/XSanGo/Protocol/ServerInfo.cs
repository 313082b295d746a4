namespace XSanGo.Protocol
{
    /// <summary>
    /// One game server of the login server's list; State holds a ServerState value.
    /// </summary>
    public class ServerInfo
    {
        public int ID;
        public string Name;
        public string IP;
        public int Port;
        public int State;
        public bool IsNew;
        public int showId;
    }
}
