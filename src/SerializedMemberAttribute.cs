/*
 * A BJV subclass that only passes its name string on.
 */
namespace CALLEMEX
{
    public sealed class SerializedMemberAttribute : BJV
    {
        public SerializedMemberAttribute(string name) : base(name) { }
    }
}
