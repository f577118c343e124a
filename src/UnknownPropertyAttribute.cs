/*
 * A BJV that passes its name to the base constructor and adds nothing else.
 */
namespace CALLEMEX
{
    public sealed class UnknownPropertyAttribute : BJV
    {
        public UnknownPropertyAttribute(string name) : base(name) { }
    }
}
