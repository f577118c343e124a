namespace CALLEMEX
{
    // The thickness tolerance of a gear measured over balls or pins.
    public class ThicknessOverBallsTolerence : ThicknessTolerence
    {
    }
}
