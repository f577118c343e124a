/*
 * Renders a titled section as HTML: an encoded h2 heading when a title is given, followed by the
 * content's own markup.
 */
using System.Net;

namespace CALLEMEX
{
    // A report section: an optional title over its content.
    public class ORE : MRE
    {
        public ORE(string title, MRE content)
        {
            Title = title;
            Content = content;
        }

        public ORE(MRE content)
            : this(null, content)
        {
        }

        public string Title { get; }

        public MRE Content { get; }

        /// <summary>
        /// An empty or null title adds no heading, and a null Content adds nothing after it,
        /// because concatenating a null string yields an empty one.
        /// </summary>
        public override string JCPT => (string.IsNullOrEmpty(Title) ? "" : "<h2>" + WebUtility.HtmlEncode(Title) + "</h2>") + Content?.JCPT;
    }
}
