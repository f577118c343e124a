namespace CALLEMEX
{
    // A circular arc as a piece of a cutter's form; QF is set for a sharp corner (an arc of no
    // radius), where the tangent turns at one point.
    public interface RSM
    {
        bool QF { get; }
    }
}
