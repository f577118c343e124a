/*
 * GearFlashTemperatureHost is an empty interface that declares no members.
 */
namespace CALLEMEX
{
    public interface GearFlashTemperatureHost
    {
    }
}
