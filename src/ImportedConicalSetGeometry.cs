namespace CALLEMEX
{
    /// <summary>
    /// The set geometry of an imported conical set design: outer transverse module, outer and
    /// mean cone distance of the wheel, pressure angle.
    /// </summary>
    public class ImportedConicalSetGeometry
    {
        public double QG { get; set; }

        public double EG { get; set; }

        public double PT { get; set; }

        // The pressure angle of the imported set, in radians.
        public double PressureAngle { get; set; } = double.NaN;
    }
}
