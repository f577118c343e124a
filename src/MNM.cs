namespace CALLEMEX
{
    // An arrow along Z from 0 to the length, as a force is drawn; its head is capped at the
    // maximum head length (infinite for no cap).
    public class MNM : COM
    {
        public MNM(double length, double maximumHeadLength)
        {
            Length = length;
            MaximumHeadLength = maximumHeadLength;
        }

        public double Length { get; }

        public double MaximumHeadLength { get; }
    }
}
