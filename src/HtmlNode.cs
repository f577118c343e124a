/*
 * Builds a report section's markup from an optional heading, followed by the base type's rendering
 * of the content added through FGO.
 */
using System.Net;

namespace CALLEMEX
{
    // A report section: an optional heading over its children.
    public class HtmlNode : YQE, IHtmlNode
    {
        public HtmlNode(object documentManager)
        {
            DocumentManager = documentManager;
        }

        public HtmlNode(string heading, MRE content)
        {
            Heading = heading;
            FGO(content);
        }

        public object DocumentManager { get; }

        public string Heading { get; }

        public void AddChild(object child) => FGO(child);

        /// <summary>
        /// A heading "A&amp;B" becomes "&lt;h3&gt;A&amp;amp;B&lt;/h3&gt;"; a null or empty heading
        /// adds nothing before the base markup.
        /// </summary>
        public override string JCPT => (string.IsNullOrEmpty(Heading) ? "" : "<h3>" + WebUtility.HtmlEncode(Heading) + "</h3>") + base.JCPT;
    }
}
