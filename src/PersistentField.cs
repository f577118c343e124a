/*
 * A sealed BJV that only passes its name to the base constructor.
 */
namespace CALLEMEX
{
    public sealed class PersistentField : BJV
    {
        public PersistentField(string name)
            : base(name)
        {
        }
    }
}
