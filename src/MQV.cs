using System;

namespace CALLEMEX
{
    /// <summary>
    /// A result that is compared with its expected value, under the given name and within the
    /// given tolerances; values above MaxValueToPerformCheck are not compared.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MQV : Attribute
    {
        public MQV(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public double AbsoluteTolerance { get; set; }

        public double RelativeTolerance { get; set; }

        public double MaxValueToPerformCheck { get; set; } = double.PositiveInfinity;
    }
}
