// Stand-in for the maker's JrLog library: the logger callable from any thread, printing to the console with its level.
using System;

namespace JrLog
{
    public static class SafeLogger
    {
        static readonly object sync = new object();

        public static void Log(object msg) { Write("[Log] ", msg); }
        public static void LogWarning(object msg) { Write("[Warning] ", msg); }
        public static void LogError(object msg) { Write("[Error] ", msg); }

        static void Write(string level, object msg)
        {
            lock (sync)
            {
                Console.WriteLine(level + msg);
            }
        }
    }
}
