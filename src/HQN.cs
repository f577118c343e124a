namespace CALLEMEX
{
    /// <summary>
    /// Hertzian contact deflection of one strip of a contact line: the approach of the two flanks
    /// under a force on the strip, its rate of change with the force, and the force for an approach.
    /// </summary>
    public abstract class HQN
    {
        // Approach for the force P.
        public abstract double OT(double P);

        // d(approach)/d(force) at the force P.
        public abstract double VT(double P);

        // The force whose approach is P: Newton steps on OT, kept inside a bracket by bisection.
        public virtual double NT(double P)
        {
            if (!(P > 0.0))
            {
                return 0.0;
            }
            double low = 0.0, high = 1.0;
            while (OT(high) < P)
            {
                low = high;
                high *= 2.0;
            }
            double force = 0.5 * (low + high);
            for (int i = 0; i < 200 && high - low > 1e-14 * high; i++)
            {
                double error = OT(force) - P;
                if (error > 0.0)
                {
                    high = force;
                }
                else
                {
                    low = force;
                }
                double next = force - error / VT(force);
                force = next > low && next < high ? next : 0.5 * (low + high);
            }
            return force;
        }

        // (1 - nu^2) / E of a body.
        protected static double Compliance(double youngsModulus, double poissonsRatio) => (1.0 - poissonsRatio * poissonsRatio) / youngsModulus;

        // Hertz half width of line contact: b = sqrt(4 F R / (pi L E*)), 1/E* the sum of the compliances.
        protected static double HalfWidth(double force, double length, double radius, double compliance) =>
            System.Math.Sqrt(4.0 * force * radius * compliance / (System.Math.PI * length));
    }
}
