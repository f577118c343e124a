/*
 * Wraps the single STM profile measurement of one gear in a scuffing row. FVG.CompareTo reads
 * TT.NSDT through it, so TT must be set before rows are sorted.
 */
using CALLEMEX.Utility.Property;
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Scuffing Results Row Gear")]
    public sealed class XVG
    {
        private STM profileMeasurement;

        public XVG()
        {
        }

        [ExpandableProperty("Profile Measurement", new UVL[0])]
        public STM TT
        {
            get
            {
                return this.profileMeasurement;
            }
            set
            {
                this.profileMeasurement = value;
            }
        }
    }

}
