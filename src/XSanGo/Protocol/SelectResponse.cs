/*
 * Parses the select reply into the success flag and the token that reqSelect passes on or reports.
 */
using System.Collections.Generic;
using Debuger = JrLog.Debuger;
namespace XSanGo.Protocol
{
   public class SelectResponse
    {
        public bool Success { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// Strict variant: the indexer throws on a missing key, and the direct casts throw if
        /// success is not a JSON boolean or token is not a string.
        /// </summary>
        public static SelectResponse ParseFromJson(string json)
        {
            var data = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
            var result = new SelectResponse();
            result.Success = (bool)data["success"];
            result.Token = (string)data["token"];
            return result;
        }
        /// <summary>
        /// Missing fields leave Success false and Token null; a body that is not a JSON object gives null.
        /// </summary>
        public static SelectResponse ParseFromJsonMini(string json)
        {
            var oObj = MiniJSON.Json.Deserialize(json);
            var result = new SelectResponse();

            var oDicData = oObj as Dictionary<string, object>;
            if (oDicData == null) return null;
            object success = null;
            object token = null;
            oDicData.TryGetValue("success", out success);
            oDicData.TryGetValue("token", out token);
            Debuger.Log("suc:" + success + ";token:" + token);
            // Success is parsed from its text, so a JSON boolean and the strings true or false
            // both work; other text throws FormatException.
            if (success != null)
            {
                result.Success = bool.Parse(success.ToString());
            }
            if (token != null)
            {
                result.Token = token.ToString();
            }
            return result;
        }

    }
}
