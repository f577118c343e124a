using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// A cylindrical mesh as the readable ratings take it: the gears of the mesh (WAGT and YAGT)
    /// as rating helpers, and the factors that the user may give in place of the calculated ones.
    /// </summary>
    [Description("Cylindrical Gear Rateable Mesh")]
    public abstract class CylindricalGearRateableMesh : BLG
    {
        public RatingHelper PinionRatingHelper
        {
            get => WAGT as RatingHelper;
            set => WAGT = value;
        }

        public RatingHelper WheelRatingHelper
        {
            get => YAGT as RatingHelper;
            set => YAGT = value;
        }

        public bool IsEffectiveFaceWidthIgnored { get; set; }

        public double NarrowerEffectiveFaceWidth { get; set; }

        public bool IsTransverseContactFactorIgnored { get; set; }

        public double TransverseContactFactor { get; set; }

        public bool IsTransverseBendingFactorIgnored { get; set; }

        public double TransverseBendingFactor { get; set; }

        public bool IsFaceContactFactorIgnored { get; set; }

        public double FaceContactFactor { get; set; }

        public bool IsFaceBendingFactorIgnored { get; set; }

        public double FaceBendingFactor { get; set; }
    }
}
