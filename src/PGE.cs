namespace CALLEMEX
{
    // Geometry built for drawing, with its placement.
    public abstract class PGE
    {
        public QLP Placement { get; private set; } = new QLP();

        public void LT(QLP P) => Placement = P ?? new QLP();
    }
}
