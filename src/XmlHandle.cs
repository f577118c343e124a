using System;

namespace CALLEMEX
{
    /// <summary>
    /// A member saved to XML under its own name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class XmlHandle : BJV
    {
        public XmlHandle() : base(null)
        {
        }
    }
}
