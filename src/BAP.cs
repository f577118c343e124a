using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// Lubrication Detail: the lubricant of a gear set and how it is delivered.
    /// </summary>
    public class BAP : WGW
    {
        public BAP()
        {
        }

        public BAP(BAP source) : base(source)
        {
            CCDG = source.CCDG;
            JCDG = source.JCDG;
            QCDG = source.QCDG;
            RCDG = source.RCDG;
            TUMT = source.TUMT;
            SFDG = source.SFDG;
            LXDG = source.LXDG;
            FXDG = source.FXDG;
            OXDG = source.OXDG;
        }

        public double CCDG { get; set; }
        public double JCDG { get; set; }
        public double QCDG { get; set; }
        public double RCDG { get; set; }
        public double TUMT { get; set; }
        public bool SFDG { get; set; }
        public ISOLubricantType LXDG { get; set; }
        public LubricantDefinition FXDG { get; set; }
        public LubricantDelivery OXDG { get; set; }
    }
}
