/*
 * Named units for stress and torque, each built with its symbol and the SI value of one unit, e.g.
 * psi about 6894.76 Pa and lbf.in about 0.11298 N·m.
 */
namespace CALLEMEX.Utility.UnitsAndMeasurements
{
    public static class UnitSystems
    {
        public sealed class Unit : KFV
        {
            public Unit(string symbol, double scale) : base(symbol, scale) { }

            public double FromSI(double value) => QXY(value);
        }

        public static class Stress
        {
            public static readonly Unit PoundsPerSquareInch = new Unit("psi", 1.0 / UnitConversions.PascalToPSI(1.0));
        }

        public static class Torque
        {
            public static readonly Unit PoundInches = new Unit("lbf.in", UnitConversions.PoundInchToNewtonMetre(1.0));
        }
    }
}
