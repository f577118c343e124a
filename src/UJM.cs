namespace CALLEMEX
{
    // A named point of a lead chart for a flank: its face width position, its nominal value and
    // the values of its lower and upper limits.
    public abstract class UJM
    {
        protected UJM(string name, double position, YJM job)
        {
            Name = name;
            CXL = position;
            Job = job;
        }

        public string Name { get; }

        public YJM Job { get; }

        public double CXL { get; }

        public double FXL { get; protected set; }

        public double KGAT { get; protected set; }

        public double CGAT { get; protected set; }
    }
}
