using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears;

namespace CALLEMEX
{
    [Description("Conical Gear Contact Stiffness")]
    public sealed class DGU : XHU
    {
        /// <summary>
        /// Passes a null owner to the base, so an instance built this way has no owner.
        /// </summary>
        protected DGU() : base(null) { }

        public DGU(SQU owner, XmlElement xmlSettings)
            : base(owner, xmlSettings) { }
        public DGU(SQU owner, GearFlanks side, int firstIndex,
            int secondIndex, bool enabled) : base(owner, side, firstIndex, secondIndex, enabled)
        { }
        /// <summary>
        /// Each load case subset for this analysis is a new UGU bound to this analysis; the context
        /// is not used and the out value is discarded.
        /// </summary>
        protected override JPN EYV(MPN context)
        {
            return new UGU(this, out _);
        }

        /// <summary>
        /// Returns null when the item at index is not a UGU.
        /// </summary>
        public new UGU DLQT(int index)
        {
            return base[index] as UGU;
        }
    }
}
