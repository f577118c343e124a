/*
 * Lists the manufacturing process choices for a gear member.
 */
namespace CALLEMEX.GleasonCALLEMEXLink
{
    public enum GearMemberManufacturingProcess
    {
        Standard,
        TiltGenerated,
        Gear_Manual,
        Refined,
        Steel,
    }
}
