using System;

namespace CALLEMEX
{
    /// <summary>
    /// The range of a property edited with a slider, its step, and the factor its value is shown
    /// with (e.g. 100 for a percentage).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class VKL : Attribute
    {
        public VKL(double minimum, double maximum)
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
