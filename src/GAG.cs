/*
 * Rates a straight bevel differential gear set. It creates TAG ratings for its gears and SXG
 * ratings for its meshes, either from designs or from XML. Its status update adds a warning when
 * the pinion performance torque has not been entered, because without it the performance-torque
 * results are NaN.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Translation;
using System.Xml;
using CALLEMEX.Utility.Property;
using TO = CALLEMEX.Utility.Translation.TranslatableString0Parameters;

namespace CALLEMEX
{
    [Description("Straight Bevel Diff Gear Set Rating")]
    public sealed class GAG : XOG
    {
        public GAG(StraightBevelDiffGearSet gearSet, UUU context)
          : base((LNU)gearSet, (LDU)context)
        {
        }

        public GAG(XmlElement element, StraightBevelDiffGearSet gearSet)
          : base(element, (LNU)gearSet)
        {
        }

        [SFL("Rating")]
        public override string DUC => "Gleason";

        protected override void updateStatus(HAL status)
        {
            // Runs the base checks first, then adds this one.
            base.updateStatus(status);
            // Only the first mesh rating and its EIGT side are checked, and an empty mesh list
            // makes the index throw. AIGT is NaN when the pinion performance torque is NaN, which
            // falls through to the warning; any number returns early.
            if (!double.IsNaN(this.JTGT[0].EIGT.AIGT))
                return;
            PXL.JT((FXL)status, (ITranslatableString0Parameters)PerformanceTorqueNotSet);
        }

        [CALLEMEX.Utility.Property.ExpandablePropertyAttribute("Straight Bevel Diff Gear Set")]
        [Browsable(false)]
        public new StraightBevelDiffGearSet MFW => (StraightBevelDiffGearSet)base.MFW;

        [NamedObjectListAttribute("Straight Bevel Diff Mesh Ratings")]
        [Browsable(false)]
        public IReadOnlyList<SXG> JTGT => (IReadOnlyList<SXG>)base.JTGT.Cast<SXG>().ToList<SXG>();

        [NamedObjectListAttribute("Straight Bevel Diff Gear Ratings")]
        [Browsable(false)]
        public IReadOnlyList<TAG> NTGT => (IReadOnlyList<TAG>)base.NTGT.Cast<TAG>().ToList<TAG>();

        /// <summary>
        /// The casts throw InvalidCastException if the design is not of the expected straight bevel
        /// diff type.
        /// </summary>
        public override NRG HTV(JCU design) => (NRG)new TAG((StraightBevelDiffGear)design, this);

        public override ORG HTV(CCU design) => (ORG)new SXG((StraightBevelDiffGearMeshDesign)design, this);

        protected override NRG TTV(XmlElement element, JCU design) => (NRG)new TAG(element, (StraightBevelDiffGear)design, this);

        protected override ORG GTV(XmlElement element, CCU design) => (ORG)new SXG(element, (StraightBevelDiffGearMeshDesign)design, this);

        private static readonly CALLEMEX.Utility.Translation.TranslatableString0Parameters PerformanceTorqueNotSet = (TO)"Pinion Performance Torque has not been set. Set the performance torque in the Properties Grid for the gear mesh.";
    }
}
