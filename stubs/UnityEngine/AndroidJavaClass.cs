// Stand-in for Unity's Android bridge: answers the game's XSanguoUtils calls from this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        public static readonly List<object[]> ScheduledNotifications = new List<object[]>();

        public AndroidJavaClass(string className)
        {
            // Only this class name is accepted; any other throws a plain Exception that names
            // AndroidJavaException in its message, where Unity throws an AndroidJavaException.
            if (className != "com.lormevel.xsanguo.XSanguoUtils")
            {
                throw new Exception("AndroidJavaException: java.lang.ClassNotFoundException: " + className);
            }
        }

        public T CallStatic<T>(string method, params object[] args) => (T)Call(method, args);

        public void CallStatic(string method, params object[] args) => Call(method, args);

        static object Call(string method, object[] args)
        {
            switch (method)
            {
                case "getAvailableExternalMemorySize":
                    return new DriveInfo(Application.persistentDataPath).AvailableFreeSpace;
                case "getSignMD5":
                    string exe = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;
                    return Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(exe)));
                case "clearNotifications":
                    ScheduledNotifications.Clear();
                    return null;
                case "addNotification":
                    ScheduledNotifications.Add(args);
                    Debug.Log("notification #" + args[0] + " " + args[1] + ": " + args[2] + " at " + DateTimeOffset.FromUnixTimeMilliseconds((long)args[3]).LocalDateTime);
                    return null;
            }
            throw new Exception("AndroidJavaException: java.lang.NoSuchMethodError: " + method);
        }

        /// <summary>
        /// Does nothing, while Unity's Dispose frees the Java reference it holds.
        /// </summary>
        public void Dispose() { }
    }
}
