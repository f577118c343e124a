/*
 * GearRatingUnitStandardsHost is an empty interface that declares nothing.
 */
namespace CALLEMEX
{
    public interface GearRatingUnitStandardsHost
    {
    }
}
