/*
 * Calls the static Java method getSignMD5 of XSanguoUtils through Unity's Android bridge and
 * returns the string it gives.
 */
using UnityEngine;

/// <summary>
/// Questions to the device.
/// </summary>
public static class PlatformHelper
{
    public static string GetApkSignMD5()
    {
        using (AndroidJavaClass utils = new AndroidJavaClass("com.lormevel.xsanguo.XSanguoUtils"))
        {
            return utils.CallStatic<string>("getSignMD5");
        }
    }
}
