/*
 * GearModifierHost declares no members, so any type can implement it.
 */
namespace CALLEMEX
{
    public interface GearModifierHost
    {
    }
}
