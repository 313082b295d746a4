// Stand-in for Unity's engine: application paths, network state, quit, time, key input and the debug log.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum KeyCode { None, Escape }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string persistentDataPath => Directory.CreateDirectory(Environment.GetEnvironmentVariable("XSANGUO_DATA") is string d && d != ""
            ? d : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".xsanguo")).FullName;

        public static NetworkReachability internetReachability => NetworkInterface.GetIsNetworkAvailable()
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        /// <summary>
        /// Only sets a flag for the host loop to read, while Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double offset;

        public static float realtimeSinceStartup => (float)(clock.Elapsed.TotalSeconds + offset);
        public static int frameCount { get; internal set; }

        /// <summary>
        /// Moves realtimeSinceStartup forward; Unity's Time has no such method.
        /// </summary>
        public static void Advance(float seconds) => offset += seconds;
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode k) => Host.keysUp.Contains(k);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("WARNING: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("ERROR: " + message);
    }
}
