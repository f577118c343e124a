/*
 * Base that gives HTML-encoded ToString text. QPL returns this object when it is a YQE, and
 * otherwise wraps it in a new YQE.
 */
using System.Net;

namespace CALLEMEX
{
    public abstract class MRE
    {
        public virtual string JCPT => WebUtility.HtmlEncode(ToString());

        public YQE QPL() => this as YQE ?? new YQE(this);
    }
}
