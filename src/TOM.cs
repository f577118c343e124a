namespace CALLEMEX
{
    // Drawing context: the angular sector to draw (start ET, span JT) when MT is set.
    public class TOM
    {
        public bool MT { get; set; }
        public double ET { get; set; }
        public double JT { get; set; }
    }
}
