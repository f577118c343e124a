/*
 * A BJV subtype limited to properties and fields, passing its name on to BJV.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class XMLPropertyOrElement : BJV
    {
        public XMLPropertyOrElement(string name)
            : base(name)
        {
        }
    }
}
