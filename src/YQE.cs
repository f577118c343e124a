/*
 * Builds an HTML fragment from its items in order. MRE items contribute their own markup
 * unescaped, any other item contributes its ToString text HTML-encoded, and a null item
 * contributes nothing. A non-empty IKPT is appended as an encoded paragraph.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace CALLEMEX
{
    public class YQE : MRE
    {
        private readonly List<object> items = new List<object>();

        public YQE(params object[] items)
        {
            // Passing a null array, as opposed to no arguments, makes AddRange throw.
            this.items.AddRange(items);
        }

        public string IKPT { get; set; }

        public void FGO(object item)
        {
            items.Add(item);
        }

        public void PKPT(PRE item)
        {
            items.Add(item);
        }

        public override string JCPT
        {
            get
            {
                // HtmlEncode of a null string gives null, which Concat treats as empty.
                string html = string.Concat(items.Select(i => i is MRE element ? element.JCPT : WebUtility.HtmlEncode(i?.ToString())));
                return string.IsNullOrEmpty(IKPT) ? html : html + "<p>" + WebUtility.HtmlEncode(IKPT) + "</p>";
            }
        }
    }
}
