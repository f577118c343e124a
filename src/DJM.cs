namespace CALLEMEX
{
    // A row of the lead form deviation table: the deviation at a face width position and its lower and upper limits.
    public sealed class DJM : UJM
    {
        public DJM(string name, double position, YJM job, double deviation, double lowerLimit, double upperLimit)
            : base(name, position, job)
        {
            FXL = deviation;
            KGAT = lowerLimit;
            CGAT = upperLimit;
        }
    }
}
