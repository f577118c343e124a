namespace CALLEMEX
{
    // A fill of a drawn shape.
    public abstract class DYM
    {
    }
}
