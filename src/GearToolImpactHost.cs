/*
 * GearToolImpactHost declares no members for implementers to supply.
 */
namespace CALLEMEX
{
    public interface GearToolImpactHost
    {
    }
}
