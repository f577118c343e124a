/*
 * Marks a field or property with description strings, passed as separate constructor arguments and
 * kept as an array in that order.
 */
using System;

namespace CALLEMEX.Utility.Translation
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ParameterDescriptionAttribute : Attribute
    {
        public ParameterDescriptionAttribute(params string[] descriptions)
        {
            Descriptions = descriptions;
        }

        public string[] Descriptions { get; }
    }
}
