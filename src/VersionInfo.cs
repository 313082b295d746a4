using System;

/// <summary>
/// The client's version, the Version setting.
/// </summary>
public static class VersionInfo
{
    public static string version
    {
        get { return AppConfig.Instance.GetString("Version", "0.0.0"); }
    }

    public static Version AppVersion()
    {
        return new Version(version);
    }
}
