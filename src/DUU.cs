using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    /// <summary>
    /// Load case of one conical mesh. As for the face gear mesh, only a strictly positive torque
    /// on gear A loads the drive flank; zero or negative torque loads the coast flank.
    /// </summary>
    [Description("Conical Mesh Load Case")]
    public class DUU : WDU
    {
        public DUU(CCU mesh, UUU setLoadCase) : base(mesh, setLoadCase) { }

        public DUU(XmlElement element, WIU mesh, UUU setLoadCase) : base(element, mesh, setLoadCase) { }

        /// <summary>
        /// True when gear A drives the mesh.
        /// </summary>
        public bool ZIGT => ReferenceEquals(PTRT, ITGT);

        public ActiveConicalFlank XVV => ZIGT ? ActiveConicalFlank.Drive : ActiveConicalFlank.Coast;

        public override GearFlanks AYV => ZIGT ? GearFlanks.Driving : GearFlanks.Coast;

        // The FE model of the mesh in the gear set FE model, as JCU.UUGT finds a gear's.
        public ERU ADRT => MFW.QTGT.UUGT == null ? null : (ERU)MFW.QTGT.UUGT.PCW(MFW, -1);

        // The settings of the tooth contact analysis of the load case.
        public PPU YFV { get; set; } = new PPU();

        /// <summary>
        /// Same sign rule as the other mesh load cases: a value (a gear B value is first mapped to
        /// gear A) is valid only when its product with ITGT.MFW.ZBV is strictly positive.
        /// </summary>
        protected override bool XYV(double value, bool isGearAValue)
        {
            double gearAValue = isGearAValue ? value : value * MFW.IJMT(ITGT.MFW);
            return gearAValue * ITGT.MFW.ZBV > 0;
        }
    }
}
