namespace CALLEMEX
{
    /// <summary>
    /// A point of a curve (MT) with the curve parameter it lies at (UT).
    /// </summary>
    public sealed class SGE
    {
        public SGE(double parameter, QZP point)
        {
            UT = parameter;
            MT = point;
        }

        public double UT { get; }

        public QZP MT { get; }
    }
}
