namespace CALLEMEX
{
    // A gear of a design that design constraints check.
    public interface MacroGeometryD1
    {
    }
}
