/*
 * GearSurfaceRoughnessHost is an interface without any members.
 */
namespace CALLEMEX
{
    public interface GearSurfaceRoughnessHost
    {
    }
}
