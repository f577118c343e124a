using System.Xml;
using System.ComponentModel;

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Load cases for concept gears
    /// </summary>
    [Description("Concept Gear Load Case")]
    public sealed class CUU : VDU
    {
        #region Construction
        /// <summary>
        /// Initialise a new Load Case for a concept gear
        /// </summary>
        /// <param name="P">Gear to be loaded</param>
        /// <param name="TT">Set Load Case containing this load case</param>
        public CUU(MOU P,XUU TT) : base(P, TT) { }

        /// <summary>
        /// Initialise a new Load Case for a concept gear, using the information specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Concept gear to be loaded</param>
        /// <param name="GT">Set Load Case containing this load case</param>
        public CUU(XmlElement P, MOU TT, XUU GT) : base(TT, GT) { WHV(P); }
        #endregion Construction
    }

    /// <summary>
    /// Load cases for concept gear meshes
    /// </summary>
    [Description("Concept Mesh Load Case")]
    public sealed class FUU : WDU
    {
        #region Construction
        /// <summary>
        /// Initialise a new Load Case for a concept Gear Mesh
        /// </summary>
        /// <param name="P">Concept Mesh this Load Case will belong to</param>
        /// <param name="TT">Concept Gear Set Load Case that contains this load case</param>
        public FUU(EOU P,XUU TT) : base(P, TT) { }

        /// <summary>
        /// Initialise a new Load Case for a concept Gear Mesh, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Concept Mesh that this belongs to</param>
        /// <param name="GT">Concept Gear Set Load Case that contains this load case</param>
        public FUU(XmlElement P, EOU TT, XUU GT) : base(P, TT, GT) { }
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
            // When TT is true, P is used directly. Otherwise it is multiplied by
            // MFW.IJMT(ITGT.MFW). For example, P = 0.25 with IJMT = 40 gives TVU = 10.
            double TVU = TT ? P : P * MFW.IJMT(ITGT.MFW);
            // Same sign rule as the worm and face meshes: valid only if TVU × ZBV is strictly
            // positive. Zero or NaN on either side fails. For example, 10 × -1 = -10 is rejected.
            return TVU * ITGT.MFW.ZBV > 0;
        }
        #endregion Overrides
    }

    /// <summary>
    /// Load cases for concept gear sets
    /// </summary>
    [Description("Concept Gear Set Load Case")]
    public sealed class XUU : LDU
    {
        #region Initialisation
        /// <summary>
        /// Initialise a new Load Case for the given Concept Gear Set
        /// </summary>
        /// <param name="P">Conceptual Gear Set that this Load Case will be created for</param>
        public XUU(QOU P) : base(P, false) { }

        /// <summary>
        /// Initialise a new Load Case for a concept Gear Set, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Parent system object</param>
        public XUU(XmlElement P,QOU TT) : base(P, TT) { }
        #endregion Initialisation

        #region Properties
        /// <summary>
        /// Conceptual Gear Set that this applies to
        /// </summary>
        public QOU MFW { get { return (QOU)base.MFW; } }
        #endregion Properties

        #region LoadProvider Interface
        /// <summary>
        /// Create Mesh Load Case for a Conceptual Mesh that belongs to this Load Case
        /// </summary>
        /// <param name="P">Concept Mesh that this will apply to</param>
        /// <returns>Required Mesh Load Case</returns>
        public override ORG HTV(CCU P)
        {
            // Throws InvalidCastException if the mesh given to a concept set load case is not an
            // EOU.
            return new FUU((EOU)P, this);
        }

        /// <summary>
        /// Create Load Case for a conceptual Gear that belongs to this Load Case
        /// </summary>
        /// <param name="P">Conceptual Gear that this will apply to</param>
        /// <returns>Required Gear Load Case</returns>
        public override NRG HTV(JCU P)
        {
            // Throws InvalidCastException if the gear is not a MOU. The gear load case is created
            // without XML, so WHV is not called.
            return new CUU((MOU)P, this);
        }

        /// <summary>
        /// Create Load Case for a conceptual Gear that belongs to this Load Case, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Concept Gear that this will apply to</param>
        /// <returns>Required Gear Load Case</returns>
        protected override NRG TTV(XmlElement P, JCU TT)
        {
            // Goes through the XML constructor, which runs base construction first and then
            // applies the element with WHV.
            return new CUU(P, (MOU)TT, this);
        }

        /// <summary>
        /// Create Load Case for a concept Mesh that belongs to this Load Case
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Concept Mesh that this will apply to</param>
        /// <returns>Required Mesh Load Case</returns>
        protected override ORG GTV(XmlElement P, CCU TT)
        {
            // Throws InvalidCastException if the mesh is not an EOU. The element is forwarded to
            // the base constructor here, unlike the gear path, which uses WHV.
            return new FUU(P, (EOU)TT, this);
        }
        #endregion LoadProvider Interface
    }
}
