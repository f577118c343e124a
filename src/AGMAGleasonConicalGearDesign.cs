using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// AGMA Gleason Conical Gear Design under the names that the readable set and mesh designs use.
    /// </summary>
    public abstract class AGMAGleasonConicalGearDesign : XVU
    {
        protected AGMAGleasonConicalGearDesign(LNU P, bool TT) : base(P, TT)
        {
        }

        protected AGMAGleasonConicalGearDesign(LNU P, XmlElement TT) : base(P, TT)
        {
        }

        public int Id => HYTT;

        public int NumberOfTeeth => SYO;
    }
}
