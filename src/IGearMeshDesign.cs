/*
 * Has no members; implementing it serves only to tag a type.
 */
namespace CALLEMEX
{
    public interface IGearMeshDesign
    {
    }
}
