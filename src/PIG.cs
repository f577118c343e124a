/*
 * Mesh rating tied to one gear mesh and its owning set rating that turns off most base
 * calculations: per-gear results are null, its checks return false, and friction comes from a
 * fixed coefficient.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Worm Gear Mesh Rating")]
    public sealed class PIG : JXG
    {
        public PIG(CCU mesh, CXG gearSetRating) : base(mesh, gearSetRating) { }
        public PIG(XmlElement element, CCU mesh, CXG gearSetRating)
            : base(element, mesh, gearSetRating) { }
        [ExpandableProperty("Worm Gear Mesh")]
        [Browsable(false)]
        public new WCU MFW => (WCU)(object)base.MFW;
        [Browsable(false)]
        [NamedObjectList("Worm Gear Ratings")]
        public new IReadOnlyList<AIG> NTGT => base.NTGT.Cast<AIG>().ToList();


        public override JFG UUV(YFG gearRating) => null;
        public override bool MUV => false;
        public override bool IDV(GearFlanks flank) => false;
        /// <summary>
        /// Both assignments store an empty string, so the comparison is always true and message
        /// ends up empty.
        /// </summary>
        public override bool RUV(out string message)
        {
            return (message = "") == (message = "");
        }

        /// <summary>
        /// The coefficient is fixed at the mesh's IQB value, in line with QUV naming the
        /// user-specified method.
        /// </summary>
        public override WPP JUV() => new ConstantMeshFrictionCoefficient(MFW.IQB);

        protected override string QUV => JMV.ZT(CoefficientOfFrictionCalculationMethod.UserSpecified);
    }
}
