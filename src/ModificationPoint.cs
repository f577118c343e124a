namespace CALLEMEX
{
    // A modification at a position along a profile or lead.
    public sealed class ModificationPoint
    {
        public ModificationPoint(double modification, double position)
        {
            Modification = modification;
            Position = position;
        }

        public double Modification { get; }

        public double Position { get; }
    }
}
