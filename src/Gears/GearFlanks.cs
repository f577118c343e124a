/*
 * Has three distinct values; every alias equals FlankA or FlankB, so Left, Flank1 and Driving
 * compare equal.
 */
namespace CALLEMEX.Gears
{
    public enum GearFlanks
    {
        FlankA,
        FlankB,
        Worst,
        Left = FlankA,
        LeftFlank = FlankA,
        RightFlank = FlankB,
        Flank1 = FlankA,
        Flank2 = FlankB,
        Driving = FlankA,
        Coast = FlankB
    }
}
