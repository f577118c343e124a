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

        public double QXY(double siValue) => QMQG.QXY(siValue);

        public string TEQG(double siValue, bool withUnit) =>
            QXY(siValue).ToString("G6", CultureInfo.CurrentCulture) + (withUnit && QMQG.Symbol.Length > 0 ? " " + QMQG.Symbol : "");
    }
}
