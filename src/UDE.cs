namespace CALLEMEX
{
    // A curve interpolator: the NURBS curve (OT) it builds through its points.
    public interface UDE
    {
        ZGE OT { get; }
    }
}
