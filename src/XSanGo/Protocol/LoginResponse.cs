/*
 * Turns the login server's JSON reply into a LoginResponse. ParseFromJsonMini is the tolerant
 * parser that reqLogin uses. Any errorMsg stops it early, other fields default when absent, and
 * each server entry goes through parseServerInfo. ParseFromJson reads with the dictionary indexer
 * instead, so any missing key other than errorMsg throws.
 */
namespace XSanGo.Protocol
{
	using MiniJSON;
	using System.Collections.Generic;
	//登陆请求的返回
public class LoginResponse
{
	public string Account { get; set; }
	public string SessionId { get; set; }
	public string ErrorMsg { get; set; }
	public List<ServerInfo> LastLoginedServers { get; set; }
	public List<ServerInfo> TotalServerList { get; set; }
	public string Announcement { get; set; }
    public bool active { get; set; }

	/// <summary>
	/// A missing errorMsg key is caught and logged, and parsing goes on. A non-empty one returns
	/// early with only ErrorMsg set, and an empty one falls through to the normal fields.
	/// </summary>
	public static LoginResponse ParseFromJson(string json)
	{
		var dic= Json.Deserialize(json) as Dictionary<string, object>;
		LoginResponse result = new LoginResponse();
		try
		{
			result.ErrorMsg = (dic["errorMsg"]).ToString();
			if (result.ErrorMsg.Length > 0)
			{
				return result;
			}
		}
		catch (KeyNotFoundException e)
        {
            JrLog.SafeLogger.LogError(e.ToString());
        }

		result.Account = (dic["account"]).ToString();
		result.SessionId = (dic["sessionId"]).ToString();
		result.Announcement = (dic["announcement"]).ToString();
		// serverList, lastLogin and totalList are converted with as, so a value of the wrong JSON
		// type leaves the matching list null instead of throwing.
		var serverList = dic["serverList"] as Dictionary<string, object>;
		if (serverList!=null)
		{
			var lastLogins = serverList["lastLogin"] as List<object>;
			var totals = serverList["totalList"] as List<object>;
			if (lastLogins != null)
			{
				result.LastLoginedServers = new List<ServerInfo>();
				for (int i = 0; i < lastLogins.Count; i++)
				{
					result.LastLoginedServers.Add(parseServerInfo(lastLogins[i] as Dictionary<string, object>));
				}
			}
			if (totals != null)
			{
				result.TotalServerList = new List<ServerInfo>();
				for (int i = 0; i < totals.Count; i++)
				{
					result.TotalServerList.Add(parseServerInfo(totals[i] as Dictionary<string, object>));
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns an object holding only ErrorMsg when the server sent one; a missing field becomes
	/// empty or false. A body that is not a JSON object gives null.
	/// </summary>
	public static LoginResponse ParseFromJsonMini(string json)
	{
		var dic = Json.Deserialize(json) as Dictionary<string, object>;
		if (dic == null) return null;
		LoginResponse result = new LoginResponse();

		object errorMsg = null;
		// Any errorMsg, even an empty string, returns at once with the other fields unset; the
		// direct cast needs it to be a JSON string.
		dic.TryGetValue("errorMsg", out errorMsg);
		if (errorMsg != null)
		{
			result.ErrorMsg = (string)errorMsg;
			return result;
		}

        object account = null;
        object sessionId = null;
        object announcement = null;
        object active = null;
        dic.TryGetValue("account", out account);
		dic.TryGetValue("sessionId", out sessionId);
        dic.TryGetValue("announcement", out announcement);
        dic.TryGetValue("active", out active);

        result.Account = (account == null) ? string.Empty : account.ToString();
        result.SessionId = (sessionId == null) ? string.Empty : sessionId.ToString();
        result.Announcement = (announcement == null) ? string.Empty : announcement.ToString();
        // bool.Parse on the text accepts a JSON boolean, which prints as True or False, and also
        // the strings true or false; other text throws FormatException.
        result.active = (active == null) ? false : bool.Parse(active.ToString());

		object serverList = null;
		dic.TryGetValue("serverList", out serverList);
		// Lists stay null when serverList or either sub-list is missing, so callers must check for
		// null.
		if (serverList != null)
		{
			Dictionary<string, object> serListSubDic = serverList as Dictionary<string, object>;
			object lastLogins = null;
			serListSubDic.TryGetValue("lastLogin", out lastLogins);
			if (lastLogins != null)
			{
				List<object> lastLoginList = lastLogins as List<object>;
				result.LastLoginedServers = new List<ServerInfo>();
				foreach (var item in lastLoginList)
				{
					result.LastLoginedServers.Add(parseServerInfo(item as Dictionary<string, object>));
				}
			}

			object totals = null;
			serListSubDic.TryGetValue("totalList", out totals);
			if (totals != null)
			{
				List<object> totalList = totals as List<object>;
				result.TotalServerList = new List<ServerInfo>();
				foreach (var item in totalList)
				{
					result.TotalServerList.Add(parseServerInfo(item as Dictionary<string, object>));
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Every field is optional and keeps ServerInfo's default when absent. Numbers are parsed from
	/// their text, so id, port, state and showId must print as whole numbers within int range. A
	/// fractional value throws FormatException, and a too-large one throws OverflowException.
	/// </summary>
	private static ServerInfo parseServerInfo(Dictionary<string, object> data)
	{
		ServerInfo serverInfo = new ServerInfo();
		object id = null;
		object name = null;
		object ip = null;
		object port = null;
		object state = null;
        object isNew = null;
        object showId = null;
		data.TryGetValue("id", out id);
		data.TryGetValue("name", out name);
		data.TryGetValue("ip",out ip);
		data.TryGetValue("port",out port);
		data.TryGetValue("state",out state);
        data.TryGetValue("isNew", out isNew);
        data.TryGetValue("showId", out showId);

		if (id != null)
		{
			serverInfo.ID = int.Parse(id.ToString());
		}

		if (name != null)
		{
			serverInfo.Name = name.ToString();
		}

		if (ip != null)
		{
			serverInfo.IP = ip.ToString();
		}

		if (port!= null)
		{
			serverInfo.Port = int.Parse(port.ToString());
		}

		if (state!= null)
		{
			serverInfo.State = int.Parse(state.ToString());
		}

        if (isNew != null)
        {
            serverInfo.IsNew = bool.Parse(isNew.ToString());
        }

        if (showId != null)
        {
            serverInfo.showId = int.Parse(showId.ToString());
        }

        return serverInfo;
	}
}
}
