using CALLEMEX.UtilityGUI;

namespace CALLEMEX
{
    /// <summary>
    /// The legend of a contour plot of a gear section's stresses.
    /// </summary>
    public sealed class VEE : GJE
    {
        public VEE(VVP P, string TT, GFV GT) : base(P, TT, GT)
        {
        }
    }
}
