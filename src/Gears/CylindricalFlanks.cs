/*
 * Selects the left or right flank of a cylindrical gear, or Worst.
 */
namespace CALLEMEX.Gears
{
    public enum CylindricalFlanks
    {
        Left,
        Right,
        Worst
    }
}
