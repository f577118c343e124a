using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// AGMA Gleason Conical Gear Design.
    /// </summary>
    public abstract class XVU : RNU
    {
        protected XVU(LNU P, bool TT) : base(P, TT)
        {
        }

        protected XVU(LNU P, XmlElement TT) : base(P, TT)
        {
        }

        protected virtual IEnumerable<Expression<GXL>> ORL => Enumerable.Empty<Expression<GXL>>();

        public virtual double IQL { get; set; }
        public bool DSKT { get; set; }
        public double IIUT { get; set; }
        public KVU ZHFT { get; set; }
    }
}
