namespace CALLEMEX
{
    // A gear that a cutter cuts, as the cutter wizard checks and corrects it.
    public interface ICutGear
    {
        double ModuleOrDiametralPitch { get; set; }

        double NormalPressureAngle { get; set; }
    }
}
