// Stand-in for Prodige.Drawing.Scaling of the Prodige 2D drawing library: scale factors along x and y.
namespace Prodige.Drawing
{
    public struct Scaling
    {
        public Scaling(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }
}
