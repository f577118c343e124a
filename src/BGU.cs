using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Contact Stiffness")]
    public sealed class BGU : XHU
    {
        public BGU(WRU owner, XmlElement element)
            : base(owner, element) { }

        public BGU(WRU owner, GearFlanks side, int faceWidthIndex, int positionIndex, bool option)
            : base(owner, side, faceWidthIndex, positionIndex, option) { }

        /// <summary>
        /// Every node starts from a default origin, whatever the source; its position is set when
        /// the contact lines are assigned.
        /// </summary>
        protected override JPN EYV(MPN context)
        {
            QZP origin = default(QZP);
            return new SGU(this, in origin);
        }

        /// <summary>
        /// Returns null when the item at index is not an SGU.
        /// </summary>
        public new SGU DLQT(int index)
        {
            return base[index] as SGU;
        }
    }
}
