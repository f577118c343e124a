using System.ComponentModel;
using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// A value given by its tolerance: minimum, maximum, mean and spread.
    /// </summary>
    [Description("Toleranced Value Specification")]
    public class VZU<TOwner> : QSU<TOwner> where TOwner : RSU<TOwner>
    {
        public VZU(MEM<TOwner> specification) : base(specification)
        {
        }

        public Overridable<double> Minimum
        {
            get => this[RelativeMeasurements.Minimum];
            set => this[RelativeMeasurements.Minimum] = value;
        }

        public Overridable<double> Maximum
        {
            get => this[RelativeMeasurements.Maximum];
            set => this[RelativeMeasurements.Maximum] = value;
        }

        public Overridable<double> MeanAverage
        {
            get => this[RelativeMeasurements.Average];
            set => this[RelativeMeasurements.Average] = value;
        }

        public Overridable<double> Spread
        {
            get => this[RelativeMeasurements.Range];
            set => this[RelativeMeasurements.Range] = value;
        }

        public virtual Overridable<double> Nominal
        {
            get => MeanAverage;
            set => MeanAverage = value;
        }
    }
}
