namespace CALLEMEX.UtilityGUI
{
    // The legend drawn beside a 3D view.
    public interface IDrawingLegend
    {
    }
}
