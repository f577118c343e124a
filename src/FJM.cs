namespace CALLEMEX
{
    // A row of the total profile deviation table: the deviation at a roll distance and its lower and upper limits.
    public sealed class FJM : EJM
    {
        public FJM(string name, double position, YJM job, double deviation, double lowerLimit, double upperLimit)
            : base(name, position, job)
        {
            FXL = deviation;
            KGAT = lowerLimit;
            CGAT = upperLimit;
        }
    }
}
