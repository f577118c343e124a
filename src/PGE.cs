namespace CALLEMEX
{
    // Geometry built for drawing, with its placement.
    public abstract class PGE
    {
        public BBP Placement { get; private set; } = BBP.WMUG();

        public void LT(BBP P) => Placement = P ?? BBP.WMUG();
    }
}
