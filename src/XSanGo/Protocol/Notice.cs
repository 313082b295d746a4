/*
 * Holds one announcement's title and content strings, filled by NoticeData.
 */
namespace XSanGo.Protocol
{
    /// <summary>
    /// 单条公告消息
    /// </summary>
    public class Notice
    {
        public string title { get; set; }
        public string content { get; set; }
    }
}
