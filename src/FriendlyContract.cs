/*
 * An SFL built from a name and any number of UVL features, both passed unchanged to the base
 * constructor.
 */
namespace CALLEMEX
{
    public class FriendlyContract : SFL
    {
        public FriendlyContract(string name, params UVL[] features)
            : base(name, features)
        {
        }
    }
}
