namespace CALLEMEX
{
    // The plane point of the named code; the same thing as UZP, into which it converts both ways.
    public struct Point2D
    {
        public static readonly Point2D Origin = new Point2D(0.0, 0.0);
        public static readonly Point2D Default = new Point2D(0.0, 0.0);

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        // The unit vector a quarter turn anticlockwise from this one.
        public Point2D Normal => new Point2D(-Y, X).Normalised();

        public Point2D Normalised() => ((UZP)this).LUUG();

        public Point2D LinearIntersection(Point2D other, double y) => ((UZP)this).QJUG(other, y);

        public static Point2D Add(Point2D a, Point2D b) => UZP.FUCT(a, b);
        public static Point2D Offset(Point2D point, Point2D offset) => UZP.FUCT(point, offset);
        public static Point2D Difference(Point2D a, Point2D b) => UZP.HVIT(a, b);
        public static Point2D Multiply(double factor, Point2D a) => UZP.SOIT(factor, a);
        public static bool Differ(Point2D a, Point2D b) => !((UZP)a).Equals(b);

        // True when the two points coincide within the tolerance of HZP.XT.
        public bool IsSameAs(Point2D other) => HZP.XT(this, other);

        public static implicit operator UZP(Point2D p) => new UZP(p.X, p.Y);
        public static implicit operator Point2D(UZP p) => new Point2D(p.QOA, p.ROA);
    }
}
