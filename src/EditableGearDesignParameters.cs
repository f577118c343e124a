using CALLEMEX.Geometry.TwoD;

namespace CALLEMEX
{
    /// <summary>
    /// A cylindrical gear's data as a cutter is designed for it: copied from the gear, then given the
    /// thickness, pressure angle and tip and root diameters the cutter is to cut.
    /// </summary>
    public sealed class EditableGearDesignParameters : ZZU, KGM
    {
        public EditableGearDesignParameters(KGM gear)
            : base(gear, gear.XNV)
        {
            JRV = gear.JRV;
            HWO = gear.HWO;
            LOV = gear.LOV;
            QWO = gear.QWO;
            TWO = gear.TWO;
        }

        /// <summary>Face width.</summary>
        public double JRV { get; set; }

        /// <summary>Tip diameter.</summary>
        public double HWO { get; set; }

        /// <summary>Tip form diameter.</summary>
        public double LOV { get; set; }

        /// <summary>Root form diameter.</summary>
        public double QWO { get; set; }

        /// <summary>Root diameter.</summary>
        public double TWO { get; set; }
    }
}
