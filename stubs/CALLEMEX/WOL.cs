using System;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// Stand-in for the licence service, which is not here: it holds no licence, so every feature is refused.
    /// </summary>
    public class WOL
    {
        protected WOL()
        {
        }

        public static bool CT(Enum feature) => false;

        /// <summary>The service's refusal of a feature, as a reason a calculation reports.</summary>
        public static string FT(UVL feature) => feature + " is not licensed.";

        public static FeatureSet PG(params Enum[] features) => new FeatureSet(features);

        public sealed class FeatureSet
        {
            private readonly Enum[] features;

            internal FeatureSet(Enum[] features)
            {
                this.features = features;
            }

            public bool AnyLicensed() => features.Any(CT);

            public bool DT() => AnyLicensed();
        }
    }
}
