namespace CALLEMEX
{
    // A drawable solid: the shell of its faces.
    public sealed class OGE : PGE
    {
        public OGE(FGE P)
        {
            Shell = P;
        }

        public FGE Shell { get; }
    }
}
