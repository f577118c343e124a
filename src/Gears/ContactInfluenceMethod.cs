/*
 * Chooses between the Love influence method for contact and none.
 */
namespace CALLEMEX.Gears
{
    public enum ContactInfluenceMethod
    {
        LoveInfluenceMethod,
        None,
    }
}
