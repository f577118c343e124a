/*
 * Enum of two material application classes, General and Critical.
 */
namespace CALLEMEX.Materials
{
    public enum AGMAMaterialApplications
    {
        General,
        Critical
    }
}
