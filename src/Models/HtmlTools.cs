using System.Net;

namespace ZaldaTia.Models
{
    public static class HtmlTools
    {
        /// <summary>
        /// The HTML document a promotion's WebView shows: its title over its own markup.
        /// </summary>
        public static string WrapContent(Blog blog)
        {
            return "<html><head><meta name='viewport' content='width=device-width, initial-scale=1' /></head><body><h2>"
                + WebUtility.HtmlEncode(blog.Title) + "</h2>" + blog.HtmlText + "</body></html>";
        }
    }
}
