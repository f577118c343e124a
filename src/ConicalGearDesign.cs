using System.Xml;

namespace CALLEMEX
{
    public abstract class ConicalGearDesign : RNU
    {
        protected ConicalGearDesign(DCU P, bool TT) : base(P, TT)
        {
        }

        protected ConicalGearDesign(DCU P, XmlElement TT) : base(P, TT)
        {
        }
    }
}
