using System.Globalization;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    // A measured quantity and the unit it is shown in.
    public class GFV
    {
        public GFV(MeasurementType type, KFV unit)
        {
            Type = type;
            QMQG = unit;
        }

        public MeasurementType Type { get; }
        public KFV QMQG { get; set; }
        public KFV CurrentUnit => QMQG;
        public KFV Symbol => QMQG;

        // The metric units this quantity is given in by the calculations that name them.
        public KFV DIQG => QMQG;
        public KFV OKQG => QMQG;
        // The US customary unit: the inch for a length, the metric unit for the other quantities.
        public KFV TIQG => Type == MeasurementType.Length ? new KFV("in", 0.0254) : QMQG;
        public KFV QOQG => QMQG;
        public KFV VXQG => QMQG;
        public KFV KOQG => QMQG;
        public KFV TPQG => QMQG;

        public double QXY(double siValue) => QMQG.QXY(siValue);
        public double RXY(double value) => QMQG.RXY(value);

        // The value in the display unit, without the unit.
        public string Format(double siValue, bool trim = true) => TEQG(siValue, false);
        public string FormatWithUnit(double siValue, bool trim = true) => TEQG(siValue, true);
        public string ToDisplayString(double siValue, bool withUnit = true) => TEQG(siValue, withUnit);
        public string FormatValue(double siValue, bool withUnit = true) => TEQG(siValue, withUnit);

        // The SI amount below which two values look the same in the display unit (six significant places of one unit).
        public double Tolerance => 1e-6 * QMQG.Scale;

        public string CXY(double siValue, bool concatenateAndTrim = true) => TEQG(siValue, concatenateAndTrim);
        public string GEQG(double siValue, bool concatenateAndTrim = true) => TEQG(siValue, concatenateAndTrim);

        // The value in the display unit, followed by the unit symbol when concatenateAndTrim is set.
        public string TEQG(double siValue, bool concatenateAndTrim = true) =>
            QXY(siValue).ToString("G6", CultureInfo.CurrentCulture) + (concatenateAndTrim && QMQG.Symbol.Length > 0 ? " " + QMQG.Symbol : "");
    }
}
