namespace CALLEMEX
{
    // A row of a profile slope deviation table: the deviation at a roll distance and its lower and
    // upper limits, for the profile at one face width position (JKDT).
    public sealed class CJM : EJM
    {
        public CJM(string name, double position, YJM job, double deviation, double lowerLimit, double upperLimit, double faceWidthPosition)
            : base(name, position, job)
        {
            FXL = deviation;
            KGAT = lowerLimit;
            CGAT = upperLimit;
            JKDT = faceWidthPosition;
        }

        public double JKDT { get; }
    }
}
