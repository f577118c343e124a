/*
 * Declares a sealed BJV attribute whose only content is its name.
 */
namespace CALLEMEX
{
    public sealed class BoundPropertyAttribute : BJV
    {
        public BoundPropertyAttribute(string name)
            : base(name)
        {
        }
    }
}
