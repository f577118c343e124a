/*
 * Specializes the LDU base into a sealed variant whose factory overrides build SDU objects for CCU
 * arguments and YDU objects for JCU arguments, each tied to this instance; the XML overloads hand
 * the element on to those same constructors.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Set Load Case")]
    public sealed class HUU : LDU
    {
        public HUU(PWU design) : base((DCU)(design), true)
        {
        }
        public HUU(System.Xml.XmlElement element, PWU design) : base(element, (DCU)(design))
        {
        }

        /// <summary>
        /// The cast to QYU throws InvalidCastException when the argument is a CCU of another type.
        /// </summary>
        public override ORG HTV(CCU gear)
        {
            return new SDU((QYU)(gear), this);
        }

        public override NRG HTV(JCU mesh)
        {
            return new YDU((DZU)(mesh), this);
        }

        protected override NRG TTV(System.Xml.XmlElement element, JCU mesh)
        {
            return new YDU(element, (DZU)(mesh), this);
        }

        protected override ORG GTV(System.Xml.XmlElement element, CCU gear)
        {
            return new SDU(element, (QYU)(gear), this);
        }

        public PWU MFW
        {
            get { return (PWU)(base.MFW); }
        }

    }

}
