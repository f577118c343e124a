using System.Collections.Generic;
using System.Xml;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// A stiffness element of a nodal model, holding its nodes (DGMG).
    /// </summary>
    public abstract class MPN : CALLEMEXObjectBase
    {
        // The name stiffness elements are given.
        public const string WTMG = "Gear Stiffness";

        public List<JPN> DGMG { get; } = new List<JPN>();

        public JPN this[int index] => DGMG[index];

        public JPN DLQT(int index) => DGMG[index];

        /// <summary>Whether the element connects two meshes.</summary>
        public abstract bool UYV { get; }

        /// <summary>Whether the element can reverse sign.</summary>
        public abstract bool MYV { get; }

        /// <summary>Whether the element has coordinate systems of its own.</summary>
        public abstract bool JYV { get; }

        /// <summary>Makes a node of this element.</summary>
        protected abstract JPN EYV(MPN source);

        /// <summary>Makes a node of this element from its saved form.</summary>
        protected abstract JPN EYV(MPN parent, XmlElement element);

        protected virtual void YGO(XmlElement element, bool flag) { }
    }
}
