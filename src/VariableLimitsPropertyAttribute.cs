using System;

namespace CALLEMEX
{
    /// <summary>
    /// The range of a property edited with a slider, its step, and the factor its value is shown
    /// with; the same as VKL.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VariableLimitsPropertyAttribute : Attribute
    {
        public VariableLimitsPropertyAttribute(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public double Minimum { get; }

        public double Maximum { get; }

        public double DeltaStep { get; set; }

        public double Scale { get; set; } = 1.0;
    }
}
