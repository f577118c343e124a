namespace CALLEMEX
{
    // A surface interpolator: the NURBS surface (SBTT) it builds through its grid of points.
    public interface FDE
    {
        GDE SBTT { get; }
    }
}
