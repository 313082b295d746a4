// Stand-in for the maker's JrLog library: the logger callable from any thread, printing to the console with its level.
namespace JrLog
{
    // Debuger only writes to the console, whose writes are synchronized, so any thread may call these.
    public static class SafeLogger
    {
        public static void Log(object msg) { Debuger.Log(msg); }
        public static void LogWarning(object msg) { Debuger.LogWarning(msg); }
        public static void LogError(object msg) { Debuger.LogError(msg); }
    }
}
