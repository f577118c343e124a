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
        /// Each load case subset for this analysis is a new ConicalGearContactStiffnessNode bound
        /// to this analysis, starting from a default origin; the context is not used.
        /// </summary>
        protected override JPN EYV(MPN context)
        {
            QZP origin = default(QZP);
            return new ConicalGearContactStiffnessNode(this, in origin);
        }

        /// <summary>
        /// Returns null when the item at index is not a ConicalGearContactStiffnessNode.
        /// </summary>
        public new ConicalGearContactStiffnessNode DLQT(int index)
        {
            return base[index] as ConicalGearContactStiffnessNode;
        }
    }
}
