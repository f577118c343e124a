using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical Gear Profile Modification.
    /// </summary>
    public abstract class OQM : VCG
    {
        protected OQM(CCG design) : base(design)
        {
        }

        protected OQM(XmlElement element, CCG design) : base(element, design)
        {
        }
    }
}
