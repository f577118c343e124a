namespace CALLEMEX
{
    // Features that can be switched on or off as a whole.
    public enum FeatureSwitch
    {
        OverBallsAllowances
    }
}
