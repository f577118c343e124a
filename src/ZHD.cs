using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    public static class ZHD
    {
        /// <summary>
        /// Returns either the Unified or ISO bevel gear material database based upon the passed flag and the 
        /// chosen bevel rating method.
        /// </summary>
        public static NZG P(bool hypoid)
        {
            // Hypoid gears follow the hypoid rating method and other bevel gears follow the bevel
            // rating method. Any method other than ISO selects the unified database.
            var ISOActive = (hypoid && BQG.LYY.WZTT == CALLEMEX.Gears.Rating.Hypoid.HypoidRatingMethod.ISO) ||
                            (!hypoid && BQG.LYY.LZTT == CALLEMEX.Gears.Materials.RatingMethods.ISO);

            if (ISOActive)
            {
                return FZG.Instance;
            }
            else
            {
                return UHD.Instance;
            }
        }
    }
}
