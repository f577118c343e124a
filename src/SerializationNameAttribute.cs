/*
 * A BJV subclass that only passes its name string on.
 */
namespace CALLEMEX
{
    public sealed class SerializationNameAttribute : BJV
    {
        public SerializationNameAttribute(string name)
            : base(name)
        {
        }
    }
}
