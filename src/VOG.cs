/*
 * Duty cycle rating for a concept gear set, building AOG ratings for gears and IOG ratings for
 * meshes, either fresh or from XML.
 */
using System.Xml;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Concept Gear Set Duty Cycle Rating")]
    public sealed class VOG : UXG
    {
        public VOG(DCU parent, string name) : base(parent, false, name)
        {
        }
        public VOG(XmlElement element, DCU parent) : base(element, parent)
        {
        }

        public override NRG HTV(JCU gear)
        {
            return new AOG(gear, this);
        }
        protected override NRG TTV(XmlElement element, JCU gear)
        {
            return new AOG(element, gear, this);
        }

        public override ORG HTV(CCU mesh)
        {
            // The cast to EOU throws for any other mesh type, both here and in the XML overload.
            return new IOG((EOU)mesh, this);
        }
        protected override ORG GTV(XmlElement element, CCU mesh)
        {
            return new IOG(element, (EOU)mesh, this);
        }

        protected override PEU YDV()
        {
            // No helper is made for concept sets, whatever the design.
            return null;
        }
    }

}
