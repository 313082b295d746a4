/*
 * Parses the announce reply, a JSON array of objects with title and content fields, into Notice
 * entries.
 */
namespace XSanGo.Protocol
{
    using System.Collections.Generic;

    /// <summary>
    /// 公告信息列表（取用其中第一条）
    /// </summary>
    public class NoticeData
    {
        public List<Notice> noticeList { get; set; }

        /// <summary>
        /// noticeList stays null unless the body is a non-empty array. Entries without content are
        /// skipped, and a missing title becomes empty. So an array holding one object with only
        /// content and one with only title yields one notice with an empty title.
        /// </summary>
        public static NoticeData ParseFromJsonMini(string json)
        {
            var oObj = MiniJSON.Json.Deserialize(json);
            var result = new NoticeData();
            List<object> list = oObj as List<object>;
            if (list != null && list.Count > 0)
            {
                result.noticeList = new List<Notice>();
                foreach (var item in list)
                {
                    var oDicItem = item as Dictionary<string, object>;
                    Notice iNotice = new Notice();
                    object title = null;
                    object content = null;
                    oDicItem.TryGetValue("title", out title);
                    oDicItem.TryGetValue("content", out content);

                    if (content != null)
                    {
                        iNotice.title = (title == null) ? string.Empty : title.ToString();
                        iNotice.content = content.ToString();
                        result.noticeList.Add(iNotice);
                    }
                }
            }
            return result;
        }
    }
}
