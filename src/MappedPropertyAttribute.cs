/*
 * An attribute that passes its property name straight to BJV.
 */
namespace CALLEMEX
{
    public sealed class MappedPropertyAttribute : BJV
    {
        public MappedPropertyAttribute(string name)
            : base(name)
        {
        }
    }
}
