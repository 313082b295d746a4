// Stand-in for the maker's JrLog library: the logger callable from any thread, printing to the console with its level.
using System;

namespace JrLog
{
    // Console writes are synchronized, so any thread may call these.
    public static class SafeLogger
    {
        public static void Log(object msg) { Console.WriteLine("[Log] " + msg); }
        public static void LogWarning(object msg) { Console.WriteLine("[Warning] " + msg); }
        public static void LogError(object msg) { Console.WriteLine("[Error] " + msg); }
    }
}
