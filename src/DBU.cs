namespace CALLEMEX
{
    // A tip chamfer of a rack or cutter: its height on the diameter and its angle from the vertical in the normal section.
    public class DBU
    {
        [BJV("ChamferDiameterHeight")] private double height;
        [BJV("ChamferAngle")] private double angle;

        public double XPFT { get => height; set => height = value; }

        public double APFT { get => angle; set => angle = value; }
    }
}
