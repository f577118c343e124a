using System.Net;

namespace CALLEMEX
{
    /// <summary>
    /// A link in a report to a named place (RQE) in it; the content is text or a report element.
    /// </summary>
    public class XRE : MRE
    {
        public XRE(object content, string target)
        {
            Content = content;
            Target = target;
        }

        public object Content { get; }

        public string Target { get; }

        public override string JCPT =>
            "<a href=\"#" + WebUtility.HtmlEncode(Target) + "\">"
            + (Content is MRE element ? element.JCPT : WebUtility.HtmlEncode(Content?.ToString())) + "</a>";

        public override string ToString() => Content?.ToString() ?? string.Empty;
    }
}
