using System.Xml;
using System.ComponentModel;

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Load cases for worm gear sets
    /// </summary>
    [Description("Worm Gear Load Case")]
    public sealed class QUU : VDU
    {
        #region Construction
        /// <summary>
        /// Initialise a new Load Case for a worm gear
        /// </summary>
        /// <param name="P">Gear to be loaded</param>
        /// <param name="TT">Set Load Case containing this load case</param>
        public QUU(HFU P, RUU TT) : base(P, TT) { }

        /// <summary>
        /// Initialise a new Load Case for a worm gear, using the information specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Worm gear to be loaded</param>
        /// <param name="GT">Set Load Case containing this load case</param>
        public QUU(XmlElement P, HFU TT, RUU GT) : base(TT, GT)
        {
            // The element is not passed to the base constructor. It is handed to WHV only after
            // base construction with the gear and set load case has finished, so WHV runs on a
            // fully constructed object.
            WHV(P);
        }
        #endregion Construction
    }

    /// <summary>
    /// Load cases for worm gear sets
    /// </summary>
    [Description("Worm Gear Set Load Case")]
    public sealed class RUU : LDU
    {
        #region Initialisation
        /// <summary>
        /// Initialise a new Load Case for the given Worm Gear Set
        /// </summary>
        /// <param name="P">Worm Gear Set that this Load Case will be created for</param>
        public RUU(LCU P) : base(P, false) { }

        /// <summary>
        /// Initialise a new Load Case for the given Worm Gear Set, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Parent system object</param>
        public RUU(XmlElement P, LCU TT) : base(P, TT) { }
        #endregion Initialisation

        #region Properties
        /// <summary>
        /// Worm Gear Set that this applies to
        /// </summary>
        public LCU MFW
        {
            // Both constructors take an LCU, so this cast holds for objects built through them.
            // Any other owner type throws InvalidCastException.
            get { return (LCU)base.MFW; }
        }
        #endregion Properties

        #region LoadProvider Interface
        /// <summary>
        /// Create Mesh Load Case for a Worm Mesh that belongs to this Load Case
        /// </summary>
        /// <param name="P">Worm Mesh that this will apply to</param>
        /// <returns>Required Mesh Load Case</returns>
        public override ORG HTV(CCU P)
        {
            // Throws InvalidCastException if the mesh handed to a worm set load case is not a WCU.
            return new KUU((WCU)P, this);
        }

        /// <summary>
        /// Create Load Case for a Worm Gear that belongs to this Load Case
        /// </summary>
        /// <param name="P">Worm Gear that this will apply to</param>
        /// <returns>Required Gear Load Case</returns>
        public override NRG HTV(JCU P)
        {
            // Throws InvalidCastException if the gear is not an HFU.
            return new QUU((HFU)P, this);
        }

        /// <summary>
        /// Create Load Case for a worm Gear that belongs to this Load Case, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Worm Gear that this will apply to</param>
        /// <returns>Required Gear Load Case</returns>
        protected override NRG TTV(XmlElement P, JCU TT)
        {
            // Uses the XML constructor, which applies the element through WHV after base
            // construction.
            return new QUU(P, (HFU)TT, this);
        }

        /// <summary>
        /// Create Load Case for a worm Mesh that belongs to this Load Case, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Worm Mesh that this will apply to</param>
        /// <returns>Required Mesh Load Case</returns>
        protected override ORG GTV(XmlElement P, CCU TT)
        {
            // Same cast rule as the direct path: a non-WCU mesh throws InvalidCastException.
            return new KUU(P, (WCU)TT, this);
        }
        #endregion LoadProvider Interface
    }

    /// <summary>
    /// Load cases for worm meshes
    /// </summary>
    [Description("Worm Mesh Load Case")]
    public sealed class KUU : WDU
    {
        #region Construction
        /// <summary>
        /// Initialise a new Load Case for a worm Gear Mesh
        /// </summary>
        public KUU(WCU P, RUU TT) : base(P, TT) { }

        /// <summary>
        /// Initialise a new Load Case for a worm Gear Mesh, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Worm Mesh that this belongs to</param>
        /// <param name="GT">Worm Gear Set Load Case that contains this load case</param>
        public KUU(XmlElement P, WCU TT, RUU GT) : base(P, TT, GT) { }
        #endregion Construction

        #region Overrides
        /// <summary>
        /// Validate the value of a single load
        /// </summary>
        /// <param name="P">Value to validate</param>
        /// <param name="TT">True => Nm, false => rad</param>
        /// <returns>Validation expression</returns>
        protected override bool XYV(double P, bool TT)
        {
            // When TT is true, P is checked as given. Otherwise it is scaled by MFW.IJMT(ITGT.MFW)
            // before the sign test. For example, P = 0.5 with IJMT returning 120 gives TVU = 60.
            double TVU = TT ? P : P * MFW.IJMT(ITGT.MFW);
            // Passes only when TVU and ZBV are both non-zero and share a sign. Examples: 60 × 1
            // passes, while -60 × 1 fails. A zero load or zero ZBV always fails, and so does NaN.
            // An overflowing product becomes ±infinity and keeps its sign, so the test still
            // holds.
            return TVU * ITGT.MFW.ZBV > 0;
        }
        #endregion Overrides
    }
}
