/*
 * Declares a BJV attribute that only forwards its name to BJV.
 */
namespace CALLEMEX
{
    public sealed class AutoRegisterPropertyAttribute : BJV
    {
        public AutoRegisterPropertyAttribute(string name)
            : base(name)
        {
        }
    }
}
