// Stand-in for the Bugly crash-reporting SDK: logs what it is given.
using System;

public static class BuglyAgent
{
    public static void SetUserId(string userId) { JrLog.SafeLogger.Log("[Bugly] user " + userId); }
    public static void AddSceneData(string key, string value) { JrLog.SafeLogger.Log("[Bugly] " + key + "=" + value); }
    public static void ReportException(Exception e, string message) { JrLog.SafeLogger.LogError("[Bugly] " + message + ": " + e); }
}
