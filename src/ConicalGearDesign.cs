using System.Collections.Generic;
using System.Linq;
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

        // This gear as meshed in each mesh of its set that it takes part in.
        public List<BNU> JIGT => QTGT.EWRT<WIU>().SelectMany(mesh => new[] { mesh.EIGT, mesh.QIGT }).Where(gear => gear != null && gear.RIV == this).ToList();
    }
}
