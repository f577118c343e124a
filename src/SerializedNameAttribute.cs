/*
 * A BJV subclass that only passes its name string on.
 */
namespace CALLEMEX
{
    public sealed class SerializedNameAttribute : BJV
    {
        public SerializedNameAttribute(string name)
            : base(name)
        {
        }
    }
}
