using System.Xml;
using System.ComponentModel;

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Load cases for conical gear sets
    /// </summary>
    [Description("Conical Gear Set Load Case")]
    public class UUU : LDU
    {
        #region Initialisation
        /// <summary>
        /// Initialise a new Load Case for a conical Gear Set
        /// </summary>
        /// <param name="P">Gear Set that this Load Case will be created for</param>
        public UUU(LNU P) : base(P, false)
        {
        }

        /// <summary>
        /// Initialise a new Load Case for a conical Gear Set, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Parent system object</param>
        public UUU(XmlElement P, LNU TT) : base(P, TT)
        {
        }
        #endregion Initialisation

        #region LoadProvider Interface
        /// <summary>
        /// Create Mesh Load Case for a Conical Mesh that belongs to this Load Case
        /// </summary>
        /// <param name="P">Conical Mesh that this will apply to</param>
        /// <returns>Required Mesh Load Case</returns>
        public override ORG HTV(CCU P)
        {
            // Any mesh is accepted here without a cast. The set load case is passed as the owner,
            // so the new mesh load case belongs to this set.
            return new DUU(P, this);
        }

        /// <summary>
        /// Create Load Case for a conical Gear that belongs to this Load Case
        /// </summary>
        /// <param name="P">Conical Gear that this will apply to</param>
        /// <returns>Required Gear Load Case</returns>
        public override NRG HTV(JCU P)
        {
            // The gear is passed as given, unlike the XML path, which casts it to RNU first.
            return new TUU(P, this);
        }

        /// <summary>
        /// Create Load Case for a conical Gear that belongs to this Load Case, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Conical Gear that this will apply to</param>
        /// <returns>Required Gear Load Case</returns>
        protected override NRG TTV(XmlElement P, JCU TT)
        {
            // Throws InvalidCastException if the gear read back from XML is not an RNU. The set
            // load case is passed last so the gear load case is attached to it.
            return new TUU(P, (RNU)TT, this);
        }

        /// <summary>
        /// Create Load Case for a conical Mesh that belongs to this Load Case
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Conical Mesh that this will apply to</param>
        /// <returns>Required Mesh Load Case</returns>
        protected override ORG GTV(XmlElement P, CCU TT)
        {
            // Throws InvalidCastException if the mesh is not a WIU. Only the XML path casts here;
            // the direct path at HTV(CCU) passes the mesh unchanged.
            return new DUU(P, (WIU)TT, this);
        }
        #endregion LoadProvider Interface

        #region Properties
        /// <summary>
        /// Conical Gear Set that this applies to
        /// </summary>
        public LNU MFW
        {
            // Both constructors take an LNU, so the base owner cast holds for objects built here.
            // Any other owner type raises InvalidCastException on read.
            get { return (LNU)base.MFW; }
        }
        #endregion Properties
    }

    /// <summary>
    /// Load cases for individual conical gears
    /// </summary>
    [Description("Bevel Load Case")]
    public sealed class MUU : TUU
    {
        #region Construction
        /// <summary>
        /// Initialise a new Load Case for the given Conical Gear
        /// </summary>
        /// <param name="P">Conical Gear that this load case will belong to</param>
        /// <param name="TT">Containing Gear Set Load Case</param>
        public MUU(JCU P,UUU TT) : base(P, TT) { }

        /// <summary>
        /// Initialise a new Load Case for a conical Gear, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Conical Gear that this belongs to</param>
        /// <param name="GT">Gear Set Load Case that contains this load case</param>
        public MUU(XmlElement P,YOU TT, JUU GT) : base(P, (RNU)TT, (UUU)GT) { }
        #endregion Construction

        /// <summary>
        /// Conical gear that this applies to
        /// </summary>
        public new YOU MFW { get { return (YOU)base.MFW; } }
    }

    /// <summary>
    /// Load cases for conicalMeshs
    /// </summary>
    [Description("Bevel Mesh Load Case")]
    public sealed class EUU : DUU
    {
        #region Construction
        /// <summary>
        /// Initialise a new Load Case for the given Conical Mesh
        /// </summary>
        /// <param name="P">Conical Mesh that this load case will belong to</param>
        /// <param name="TT">Containing Gear Set Load Case</param>
        public EUU(CCU P,UUU TT) : base(P, TT) { }

        /// <summary>
        /// Initialise a new Load Case for a conical Mesh, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Conical Mesh that this belongs to</param>
        /// <param name="GT">Cnoncial Gear Set Load Case that contains this load case</param>
        public EUU(XmlElement P,XOU TT, JUU GT) : base(P, (WIU)TT, (UUU)GT) { }
        #endregion Construction

        /// <summary>
        /// Conical gear set load case that contains this load case
        /// </summary>
        public new JUU QTGT { get { return (JUU)base.QTGT; } }

        /// <summary>
        /// User load case for the pinion to use. Null if not applicable
        /// </summary>
        public new MUU ITGT { get { return (MUU)base.ITGT; } }

        /// <summary>
        /// Conical Mesh that this applies to
        /// </summary>
        public new XOU MFW { get { return (XOU)base.MFW; } }
    }
}
