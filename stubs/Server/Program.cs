// Stand-in for the game's server machines: runs the login server, the CDN and the game server until killed.
public static class Program
{
    public static void Main()
    {
        StandInServer.Start();
        StandInServer.WaitForShutdown();
    }
}
