/*
 * Builds a gear set duty cycle over a KKD manufacturing configuration. The HTV factories wrap each
 * gear or mesh analysis in a manufactured duty cycle object bound to this set, and the XML-reading
 * overrides reuse those same factories. Rating combines the ratings of every load case into a
 * fresh LLG, and status gathers problems from the configuration and from that combined rating.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;

namespace CALLEMEX
{
    [Description("Cylindrical Manufactured Gear Set Duty Cycle")]
    public sealed class CylindricalManufacturedGearSetDutyCycle : KKG
    {
        public CylindricalManufacturedGearSetDutyCycle(KKD configuration, string name)
            : base(configuration, false, name)
        {
        }

        /// <summary>
        /// The cast to DZU throws InvalidCastException when a JCU of any other runtime type is
        /// passed.
        /// </summary>
        public override NRG HTV(JCU gearAnalysis)
        {
            return new ManufacturedGearDutyCycle((DZU)gearAnalysis, this);
        }

        public override ORG HTV(CCU meshAnalysis)
        {
            return new ManufacturedGearMeshDutyCycle((QYU)meshAnalysis, this);
        }

        /// <summary>
        /// The XmlElement is ignored, so an object read this way is built exactly like a fresh one
        /// from the gear.
        /// </summary>
        protected override NRG TTV(XmlElement element, JCU gear) => HTV(gear);

        protected override ORG GTV(XmlElement element, CCU mesh) => HTV(mesh);

        public IEnumerable<ManufacturedGearSetLoadCase> CylindricalLoadCases
        {
            get { return YDGT.Cast<ManufacturedGearSetLoadCase>(); }
        }

        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            status.Include(((CALLEMEXObjectBase)VHV).Status);
            status.Include(((CALLEMEXObjectBase)Rating).Status);
        }

        [ExpandableProperty("Rating")]
        public LLG Rating
        {
            get
            {
                // Rebuilt on every read, including the read made by updateStatus; with no load
                // cases the LLG is returned as constructed.
                var rating = new LLG(ManufacturingConfiguration.GearSet, LMB);
                foreach (var loadCase in CylindricalLoadCases)
                {
                    rating.CXGT(loadCase.Rating);
                }
                return rating;
            }
        }

        [ExpandableProperty("Manufacturing Configuration")]
        public KKD ManufacturingConfiguration
        {
            get { return (KKD)VHV; }
        }

        public override UZV JTV(CustomReporterDisplayTypes displayType)
        {
            if (displayType == (CustomReporterDisplayTypes)1)
            {
                return ManufacturingConfiguration;
            }
            return base.JTV(displayType);
        }
    }
}
