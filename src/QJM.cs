namespace CALLEMEX
{
    // A row of the total lead deviation table: the deviation at a face width position and its lower and upper limits.
    public sealed class QJM : UJM
    {
        public QJM(string name, double position, YJM job, double deviation, double lowerLimit, double upperLimit)
            : base(name, position, job)
        {
            FXL = deviation;
            KGAT = lowerLimit;
            CGAT = upperLimit;
        }
    }
}
