/*
 * Abstract gear mesh base tied to a KKG gear set, with one constructor for new instances and one
 * for loading from an XmlElement.
 */
using System.ComponentModel;
using System.Xml;

namespace CALLEMEX
{
    [Description("Gear Mesh Implementation Analysis Duty Cycle")]
    public abstract class UKG : GKG
    {
        protected UKG(CCU owner, KKG gearSet) : base(owner, gearSet)
        {
        }

        protected UKG(XmlElement element, CCU owner, KKG gearSet) : base(element, owner, gearSet)
        {
        }
    }
}
