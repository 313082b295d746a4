// Stand-in for the maker's JrLog library: the main-thread logger, printing to the console with its level.
using System;

namespace JrLog
{
    public static class Debuger
    {
        public static void Log(object msg) { Console.WriteLine("[Log] " + msg); }
        public static void LogWarning(object msg) { Console.WriteLine("[Warning] " + msg); }
        public static void LogError(object msg) { Console.WriteLine("[Error] " + msg); }
    }
}
