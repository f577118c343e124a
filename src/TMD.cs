using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    /// <summary>
    /// Manufacturing configuration of one pinion flank (concave = drive, convex = coast) of a
    /// conical pinion manufacturing config (ODD).
    /// </summary>
    [Description("Conical Pinion Flank Manufacturing Config")]
    public sealed class TMD
    {
        public TMD(ODD config, ActiveConicalFlank flank)
        {
            RAMT = config;
            ZRGT = flank;
        }

        public TMD(XmlElement element, ODD config, ActiveConicalFlank flank)
            : this(config, flank)
        {
            if (element != null)
                HRV.UG(element, this);
        }

        public ODD RAMT { get; }

        public ActiveConicalFlank ZRGT { get; }
    }
}
