/*
 * A BJV subtype limited to properties and fields, passing its name on to BJV.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class XMLSerialize : BJV
    {
        public XMLSerialize(string name)
            : base(name)
        {
        }
    }
}
