namespace CALLEMEX
{
    // A report item made for one cylindrical gear design.
    public interface ICylindricalGearReportItem
    {
        ICylindricalGearDesign Design { get; }
    }
}
