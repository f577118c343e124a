namespace CALLEMEX.Geometry.TwoD
{
    // What drawing a shape does: stroke its outline, fill it, or both.
    public enum DrawAction
    {
        Draw,
        Stroke,
        Fill,
        FillAndStroke,
        DrawAndFill
    }
}
