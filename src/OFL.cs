using System;

namespace CALLEMEX
{
    /// <summary>
    /// The range that a property's value must lie in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OFL : Attribute
    {
        public OFL(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public double Minimum { get; }

        public double Maximum { get; }
    }
}
