namespace CALLEMEX
{
    // The settings of the rack cutter that generates a rack or worm tooth: the thickness
    // allowance it leaves on each flank.
    public class RackCutter
    {
        public double FirstFlankAllowance { get; set; }

        public double SecondFlankAllowance { get; set; }
    }
}
