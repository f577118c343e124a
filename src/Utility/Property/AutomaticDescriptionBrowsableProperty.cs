/*
 * An SFL built from a name alone, adding nothing to the base.
 */
namespace CALLEMEX.Utility.Property
{
    public sealed class AutomaticDescriptionBrowsableProperty : CALLEMEX.SFL
    {
        public AutomaticDescriptionBrowsableProperty(string name)
            : base(name)
        {
        }
    }
}
