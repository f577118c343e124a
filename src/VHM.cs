/*
 * Base for profiles running from surface value VT to core value LT over case depth WT. Subclasses
 * implement either NT, a fraction, or OT, a value, and derive the other with BT or YT.
 */
namespace CALLEMEX
{
    public abstract class VHM
    {
        readonly double surfaceValue;
        readonly double coreValue;
        readonly double caseDepth;

        public abstract double NT(double P);
        public abstract double OT(double P);

        protected VHM(double P, double TT, double GT)
        {
            surfaceValue = P;
            coreValue = TT;
            caseDepth = GT;
        }

        protected double VT => surfaceValue;

        protected double LT => coreValue;

        public double WT => caseDepth;

        protected double YT(double P)
        {
            // Divides by VT minus LT, so equal surface and core values give no finite result.
            return (OT(P) - LT) / (VT - LT);
        }

        protected double BT(double P)
        {
            return LT + (VT - LT) * NT(P);
        }
    }
}
