/*
 * GearRatingUnitHost is an interface with no members to implement.
 */
namespace CALLEMEX
{
    public interface GearRatingUnitHost
    {
    }
}
