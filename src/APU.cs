using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    // A blade of a conical gear cutter under its short name; its shape data are CutterBlade's.
    public abstract class APU : CutterBlade
    {
        [BJV("PointRadius")]
        private double pointRadius;

        public double ZDCT { get => pointRadius; set => pointRadius = value; }
    }
}
