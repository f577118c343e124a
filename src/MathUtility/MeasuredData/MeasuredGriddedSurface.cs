/*
 * Bundles a measured data grid with the measurement type and axis title for x, y and z. Every
 * value is set once in the constructor and is read-only afterwards.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX.MathUtility.MeasuredData
{
    /// <summary>
    /// Gridded measured data together with the measurement and title of each axis, for editing
    /// and display.
    /// </summary>
    public sealed class MeasuredGriddedSurface
    {
        /// <summary>
        /// Stores each argument as given, with no checks, so null titles or measurements pass
        /// through.
        /// </summary>
        public MeasuredGriddedSurface(MeasuredGriddedData grid, MeasurementType xMeasurement, MeasurementType yMeasurement, MeasurementType zMeasurement, string xTitle, string yTitle, string zTitle)
        {
            Grid = grid;
            XMeasurement = xMeasurement;
            YMeasurement = yMeasurement;
            ZMeasurement = zMeasurement;
            XTitle = xTitle;
            YTitle = yTitle;
            ZTitle = zTitle;
        }

        public MeasuredGriddedData Grid { get; }

        public MeasurementType XMeasurement { get; }

        public MeasurementType YMeasurement { get; }

        public MeasurementType ZMeasurement { get; }

        public string XTitle { get; }

        public string YTitle { get; }

        public string ZTitle { get; }
    }
}
