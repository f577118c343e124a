using CALLEMEX.Gears.Materials;
using CALLEMEX.Gears.Rating.Hypoid;
using CALLEMEX.Gears.Rating.Iso10300;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    // The rating settings of every gear kind in one place: cylindrical from RatingSettings,
    // bevel and hypoid from BQG.
    public sealed class GearRatingSettings
    {
        public static GearRatingSettings Default { get; } = new GearRatingSettings();

        public static GearRatingSettings Current => Default;

        public CylindricalGearRatingMethods CylindricalRatingMethod => RatingSettings.Instance.RatingMethod;

        public RatingMethods BevelRatingMethod => BQG.LYY.LZTT;

        public ISO10300RatingMethod BevelISO10300Method => BQG.LYY.BZTT;

        public HypoidRatingMethod HypoidGearRatingMethod => BQG.LYY.WZTT;

        public ISO10300RatingMethod HypoidISO10300Method => BQG.LYY.ZZTT;
    }
}
