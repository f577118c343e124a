using System;

namespace CALLEMEX
{
    /// <summary>
    /// The range of a property edited with a slider, its step, and the factor its value is shown
    /// with; the same as VKL.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VariableLimitsPropertyAttribute : VKL
    {
        public VariableLimitsPropertyAttribute(double minimum, double maximum) : base(minimum, maximum)
        {
        }
    }
}
