namespace CALLEMEX
{
    // A mesh of a design that design constraints check.
    public interface MacroGeometryD2
    {
    }
}
