using System.Drawing;
using System.Net;

namespace CALLEMEX
{
    // Plain report text with a style: BKPT bold, WKPT a heading, ZKPT a heading in a colour.
    public class SQE : JRE
    {
        private readonly string tag;

        public SQE(string text, Color colour) : this(text, colour, null)
        {
        }

        private SQE(string text, Color colour, string tag) : base(text, colour)
        {
            this.tag = tag;
        }

        public static SQE BKPT(string text) => new SQE(text, Color.Empty, "b");

        public static SQE WKPT(string text) => new SQE(text, Color.Empty, "h3");

        public static SQE ZKPT(string text, Color colour) => new SQE(text, colour, "h3");

        protected override string Html => tag == null ? WebUtility.HtmlEncode(Text) : $"<{tag}>{WebUtility.HtmlEncode(Text)}</{tag}>";
    }
}
