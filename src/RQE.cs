using System.Net;

namespace CALLEMEX
{
    /// <summary>
    /// A named place in a report that a link (XRE) can jump to.
    /// </summary>
    public class RQE : MRE
    {
        public RQE(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string JCPT => "<a name=\"" + WebUtility.HtmlEncode(Name) + "\"></a>";

        public override string ToString() => string.Empty;
    }
}
