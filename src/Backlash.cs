namespace CALLEMEX
{
    // One linear backlash of a cylindrical mesh (normal, circumferential, reference circumferential
    // or radial).
    public sealed class Backlash : RGM
    {
        public Backlash(TEM P) : base(P)
        {
        }
    }
}
