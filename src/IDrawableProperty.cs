namespace CALLEMEX
{
    /// <summary>
    /// Marks a property object that can be drawn.
    /// </summary>
    public interface IDrawableProperty
    {
    }
}
