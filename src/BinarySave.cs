/*
 * Declares a BJV attribute for properties and fields that only passes its name on.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class BinarySave : BJV
    {
        public BinarySave(string name)
            : base(name)
        {
        }
    }
}
