/*
 * Abstract gear mesh base tied to a CKG gear set, built new or from an XmlElement, that forwards
 * work to that set.
 */
using System.ComponentModel;
using System.Xml;

namespace CALLEMEX
{
    [Description("Gear Mesh Implementation Detail")]
    public abstract class MKG : GKG, KNV
    {
        protected MKG(CCU owner, CKG gearSet) : base(owner, gearSet)
        {
        }

        protected MKG(XmlElement element, CCU owner, CKG gearSet) : base(element, owner, gearSet)
        {
        }

        public new CKG QTGT => (CKG) base.QTGT;
        public void LTV() => QTGT.LTV();

        /// <summary>
        /// Returns null when LVRT is null.
        /// </summary>
        public JNV KTV() => MFW.QTGT.LVRT?.KHV(this);

        /// <summary>
        /// Uses ITGT's VTL when its OTL flag is set, otherwise PTGT's.
        /// </summary>
        public int VTL => ITGT.OTL ? ITGT.VTL : PTGT.VTL;
    }
}
