namespace CALLEMEX
{
    // A point being found on a flank: where it currently lies.
    public class FindingPoint
    {
        public P3 Location { get; set; }
    }
}
