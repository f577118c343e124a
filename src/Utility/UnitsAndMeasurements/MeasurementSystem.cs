/*
 * Metric or imperial units, each given a Description attribute.
 */
using System.ComponentModel;

namespace CALLEMEX.Utility.UnitsAndMeasurements
{
    public enum MeasurementSystem
    {
        [Description("Metric")]
        Metric,
        [Description("Imperial")]
        Imperial
    }
}
