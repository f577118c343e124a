namespace CALLEMEX
{
    /// <summary>
    /// Marks a component that carries gear geometry.
    /// </summary>
    public interface IComponentGeometry
    {
    }
}
