using System.Collections.Generic;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// A measured modification: a curve of points with the quantity and title of each axis.
    /// </summary>
    public class ModificationCurve : CEN
    {
        public MeasurementType AxisXMeasurementType { get; set; }

        public MeasurementType AxisYMeasurementType { get; set; }

        public string AxisXMeasurementTitle
        {
            get => MPUG;
            set => MPUG = value;
        }

        public string AxisYMeasurementTitle
        {
            get => EPUG;
            set => EPUG = value;
        }

        public void Insert(int index, double x, double y) => Insert(index, new UZP(x, y));

        public double Interpolate(double x, ExtrapolationOptions extrapolation) => XPUG(x, extrapolation);

        // Drops points equal to an earlier one.
        public void RemoveDuplicates() => ANUG();

        // Of points that the comparer takes as the same, keeps the first; without a comparer,
        // points sharing an x value are the same.
        public void HandleDuplicates(IEqualityComparer<UZP> comparer)
        {
            if (comparer == null)
                CNUG();
            else
                ONUG(comparer);
        }
    }
}
