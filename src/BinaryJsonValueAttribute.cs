/*
 * Declares a BJV attribute that only passes its name to BJV.
 */
namespace CALLEMEX
{
    public sealed class BinaryJsonValueAttribute : BJV
    {
        public BinaryJsonValueAttribute(string name)
            : base(name)
        {
        }
    }
}
