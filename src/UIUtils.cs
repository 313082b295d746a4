using System.Net;
using System.Text.RegularExpressions;

public static class UIUtils
{
    /// <summary>
    /// Notice HTML to the rich-text layer's plain lines: line breaks, &lt;br&gt; and &lt;/p&gt; become "\n",
    /// other tags are dropped and entities decoded. "a&lt;br/&gt;&lt;b&gt;b&lt;/b&gt;" gives "a\nb".
    /// </summary>
    public static string FormatHtmlText(string html)
    {
        string text = html.Replace("\r\n", "\n").Replace('\r', '\n');
        text = Regex.Replace(text, @"<\s*(br|/p)\s*/?\s*>", "\n", RegexOptions.IgnoreCase);
        return WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty));
    }
}
