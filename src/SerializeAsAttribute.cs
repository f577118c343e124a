/*
 * A BJV subclass that only passes its name string on.
 */
namespace CALLEMEX
{
    public sealed class SerializeAsAttribute : BJV
    {
        public SerializeAsAttribute(string name)
            : base(name)
        {
        }
    }
}
