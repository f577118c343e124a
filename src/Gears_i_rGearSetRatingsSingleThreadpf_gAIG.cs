/*
 * Two sealed rating types narrow the generic base rating classes: AIG rates one gear and IIG rates
 * a gear set, described as worm gear and worm gear set ratings. IIG builds an AIG for each gear
 * and a PIG for each mesh, either new or from XML, and passes itself as the owning set rating.
 * Each re-exposes base properties under narrower types by casting through object, so a wrongly
 * typed underlying object throws InvalidCastException when the property is read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Utility.Property;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    #region Gear Set Ratings

    [Description("Worm Gear Rating")]
    public sealed class AIG : YFG
    {
        public AIG(JCU gear, CXG gearSetRating) : base(gear, gearSetRating) { }
        /// <summary>
        /// Chains to the plain constructor first, so base state exists before the element is handed
        /// to WHV.
        /// </summary>
        public AIG(XmlElement element, JCU gear, CXG gearSetRating)
            : this(gear, gearSetRating)
        {
            WHV(element);
        }
        [ExpandableProperty("Worm Gear")]
        [Browsable(false)]
        public new HFU MFW => (HFU)(object)base.MFW;
        public new IIG QTGT => (IIG)(object)base.QTGT;

        /// <summary>
        /// A new empty list is built on every read, so no failure modes are reported and a caller's
        /// changes never carry over.
        /// </summary>
        protected override List<FailureModes> UDV
        {
            get
            {
                return new List<FailureModes>();
            }
        }

        /// <summary>
        /// Yields every base expression in order, then appends eight more property selectors.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var item in base.invalidReportableProperties)
                    yield return item;
                yield return () => RDV;
                yield return () => KDV;
                yield return () => CDV;
                yield return () => FDV;
                yield return () => XDV;
                yield return () => ADV;
                yield return () => GDV;
                yield return () => DDV;
            }
        }
    }

    [Description("Worm Gear Set Rating")]
    public sealed class IIG : CXG
    {
        public const string FVG = "None";
        public IIG(DCU gearSet, LDU owner) : base(gearSet, owner) { }
        public IIG(XmlElement element, DCU gearSet)
            : base(element, gearSet) { }

        [ExpandableProperty("Worm Gear Set")]
        [Browsable(false)]
        public new LCU MFW => (LCU)(object)base.MFW;
        [Browsable(false)]
        [NamedObjectList("Worm Mesh Ratings")]
        public new IReadOnlyList<PIG> JTGT => base.JTGT.Cast<PIG>().ToList();
        [Browsable(false)]
        [NamedObjectList("Worm Gear Ratings")]
        public new IReadOnlyList<AIG> NTGT => base.NTGT.Cast<AIG>().ToList();
        /// <summary>
        /// The extra cast through HFU or WCU makes a gear or mesh of the wrong concrete type fail
        /// here, at creation.
        /// </summary>
        public override NRG HTV(JCU gear) => new AIG((JCU)(HFU)(object)gear, (CXG)this);
        public override ORG HTV(CCU mesh) => new PIG((CCU)(WCU)(object)mesh, (CXG)this);
        protected override NRG TTV(XmlElement element, JCU gear) => new AIG(element, (JCU)(HFU)(object)gear, (CXG)this);
        protected override ORG GTV(XmlElement element, CCU mesh) => new PIG(element, (CCU)(WCU)(object)mesh, (CXG)this);

        protected override PEU YDV()
        {
            return null;
        }

        /// <summary>
        /// Always reports the constant FVG, "None".
        /// </summary>
        [SFL("Rating")]
        public sealed override string DUC => FVG;
    }
    #endregion Worm Gear Ratings
}
