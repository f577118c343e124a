/*
 * A BJV subtype limited to properties and fields, passing its name on to BJV.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class XmlSerialized : BJV
    {
        public XmlSerialized(string name)
            : base(name)
        {
        }
    }
}
