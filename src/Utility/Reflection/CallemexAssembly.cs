/*
 * Assembly identifiers; CALLEMEX_Gears and CALLEMEX_GearsGUI are aliases with the same values as
 * Gears and GearsGUI.
 */
namespace CALLEMEX.Utility.Reflection
{
    public enum CallemexAssembly
    {
        Gears,
        GearsGUI,
        Drivetrain,
        GleasonCALLEMEXLink,
        CALLEMEX_Gears = Gears,
        CALLEMEX_GearsGUI = GearsGUI
    }
}
