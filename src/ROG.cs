/*
 * Duty cycle rating for a conical gear set that builds the conical per-gear and per-mesh ratings,
 * either fresh or from an XML element. YDV picks a helper from the runtime type of the design MFW.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{

    [System.ComponentModel.Description("Conical Gear Set Duty Cycle Rating")]
    public sealed class ROG : UXG
    {

        public ROG(DCU parent, string name) : base(parent, false, name)
        {
        }
        public ROG(XmlElement element, DCU parent) : base(element, parent)
        {
        }

        protected override PEU YDV()
        {
            if (MFW is WFU)
            {
                return new LJU(this);
            }
            else if (MFW is UAU)
            {
                return new OJU(this);
            }
            else if (MFW is DFU)
            {
                return new BMU(this);
            }

            // Designs that are none of WFU, UAU or DFU get null.
            return null;
        }

        #region "Mesh Load Rating"

        [NamedObjectList("Conical Mesh Duty Cycle Ratings")]
        public new IReadOnlyList<EOG> JTGT => base.JTGT.Cast<EOG>().ToList();

        #region "Writable Collections"

        public override NRG HTV(JCU gear)
        {
            return new QOG(gear, this);
        }
        public override ORG HTV(CCU mesh)
        {
            // The cast to WIU throws if the mesh is of another type; the XML overload below casts
            // the same way.
            return new EOG((WIU)mesh, this);
        }

        protected override NRG TTV(XmlElement element, JCU gear)
        {
            return new QOG(element, gear, this);
        }
        protected override ORG GTV(XmlElement element, CCU mesh)
        {
            return new EOG(element, (WIU)mesh, this);
        }
        #endregion

        #endregion
    }

}
