using System.ComponentModel;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// A plastic gear of a VDI 2736 mesh as the rating reads it: the values of DLG with the
    /// plastic material and the tooth data that the plastic rating adds.
    /// </summary>
    [Description("VDI 2736 Plastic Gear")]
    public class LYG : Gears.RatingVDI2736.PlasticGearRatingHelper
    {
        public LYG(XYG rateableMesh) : base(rateableMesh) { }

        public GSG XYUT { get; set; }

        public Overridable<double> ZYUT { get; set; }

        public Overridable<double> SYUT { get; set; }

        public double RGUT { get; set; }

        public double BYUT { get; set; }
    }
}
