using System;
using System.Collections.Generic;
using UnityEngine;
using XSangoCommon.Datas;

/// <summary>The fixed-time notifications of the static data, scheduled on the device.</summary>
public class NotifyConfig
{
    /// <summary>Rows of id, title, content, hour, minute; read on first use.</summary>
    public List<object[]> notifications;

    /// <summary>Replaces what the device has scheduled with each notification at its next local time of day.</summary>
    public void UpdateFixtimeNotifications()
    {
        if (!StaticDatabase.Instance.isReady) return; // nothing to schedule before the data is built
        if (notifications == null) notifications = StaticDatabase.Instance.Query("SELECT id, title, content, hour, minute FROM fixtime_notify");
        using (AndroidJavaClass utils = new AndroidJavaClass("com.lormevel.xsanguo.XSanguoUtils"))
        {
            utils.CallStatic("clearNotifications");
            DateTime now = DateTime.Now;
            foreach (object[] n in notifications)
            {
                DateTime at = now.Date.AddHours(Convert.ToInt32(n[3])).AddMinutes(Convert.ToInt32(n[4]));
                if (at <= now) at = at.AddDays(1);
                utils.CallStatic("addNotification", Convert.ToInt32(n[0]), (string)n[1], (string)n[2], new DateTimeOffset(at).ToUnixTimeMilliseconds());
            }
        }
    }
}
