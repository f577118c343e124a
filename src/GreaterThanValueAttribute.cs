using System;

namespace CALLEMEX
{
    /// <summary>
    /// The range a property's value must lie in: above the minimum and not above the maximum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class GreaterThanValueAttribute : Attribute
    {
        public GreaterThanValueAttribute(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public double Minimum { get; }

        public double Maximum { get; }
    }
}
