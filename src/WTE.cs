global using CurveConversion = CALLEMEX.WTE;
namespace CALLEMEX
{
    // A fixed rigid transform as a motion that does not vary with its parameter.
    public class WTE : KGE
    {
        public WTE(BBP transform) : base(transform)
        {
        }

        public static WTE IT() => new WTE(BBP.WMUG());

        // The transverse mapping of a flank curve: the curves are already transverse, so identity.
        public static WTE PT() => IT();
    }
}
