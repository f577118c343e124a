using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Klingelnberg Conical Gear Mesh Design under the name that the rating code uses.
    /// </summary>
    public abstract class PXU : KlingelnbergConicalGearMeshDesign
    {
        protected PXU(WXU P, WXU TT, int GT, int DT) : base(P, TT, GT, DT)
        {
        }

        protected PXU(SXU P) : base(P)
        {
        }

        public Overridable<double> SPGT => LoadDistributionFactorLongitudinal;
    }
}
