using System;
using System.Collections.Generic;
using XSanGo.Protocol;

/// <summary>
/// What the login server gave this sign-in: account, session and server lists.
/// Tag comes from the login address, not the session, so Clear keeps it.
/// </summary>
public class LoginSession
{
    static LoginSession instance;

    public static LoginSession Instance
    {
        get
        {
            if (instance == null) instance = new LoginSession();
            return instance;
        }
    }

    public string Tag;
    public string DisplayUserName;
    public string AccountMeta;
    public string LoginSessionID;
    public List<ServerInfo> ServerList;
    public List<ServerInfo> LastLogined;
    public bool IsActive;

    public event Action OnSessionClear;

    public void SetData(string displayUserName, string account, string sessionID, List<ServerInfo> serverList, List<ServerInfo> lastLogined, bool active)
    {
        DisplayUserName = displayUserName;
        AccountMeta = account;
        LoginSessionID = sessionID;
        ServerList = serverList;
        LastLogined = lastLogined;
        IsActive = active;
    }

    public void Clear()
    {
        SetData(null, null, null, null, null, false);
        if (OnSessionClear != null) OnSessionClear();
    }
}
