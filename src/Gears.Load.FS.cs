using System.Xml;
using System.ComponentModel;

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Load cases for face gear sets
    /// </summary>
    [Description("Face Gear Set Load Case")]
    public sealed class PUU : LDU
    {

        #region Initialisation
        /// <summary>
        /// Initialise a new Load Case for the given Face Gear Set
        /// </summary>
        /// <param name="P">Face Gear Set that this Load Case will be created for</param>
        public PUU(TIU P) : base(P, false) { }

        /// <summary>
        /// Initialise a new Load Case for the given Face Gear Set, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Parent system object</param>
        public PUU(XmlElement P, TIU TT) : base(P, TT) { }
        #endregion Initialisation

        #region Properties
        /// <summary>
        /// Face Gear Set that this applies to
        /// </summary>
        public TIU MFW { get { return (TIU)base.MFW; } }
        #endregion Properties

        #region LoadProvider Interface
        /// <summary>
        /// Create Mesh Load Case for a Face Gear Mesh that belongs to this Load Case
        /// </summary>
        /// <param name="P">Face Gear Mesh that this will apply to</param>
        /// <returns>Required Mesh Load Case</returns>
        public override ORG HTV(CCU P)
        {
            // Throws InvalidCastException if the mesh given to a face set load case is not a GIU.
            return new IUU((GIU)P, this);
        }

        /// <summary>
        /// Create Load Case for a face Gear that belongs to this Load Case
        /// </summary>
        /// <param name="P">Face Gear that this will apply to</param>
        /// <returns>Required Gear Load Case</returns>
        public override NRG HTV(JCU P)
        {
            // Throws InvalidCastException if the gear is not an EIU. Nothing is read from XML on
            // this path.
            return new AUU((EIU)P, this);
        }

        /// <summary>
        /// Create Load Case for a face Gear that belongs to this Load Case, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Face Gear that this will apply to</param>
        /// <returns>Required Gear Load Case</returns>
        protected override NRG TTV(XmlElement P, JCU TT)
        {
            // Goes through the XML constructor, which applies the element with WHV after base
            // construction.
            return new AUU(P, (EIU)TT, this);
        }

        /// <summary>
        /// Create Load Case for a face Mesh that belongs to this Load Case, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Face Mesh that this will apply to</param>
        /// <returns>Required Mesh Load Case</returns>
        protected override ORG GTV(XmlElement P, CCU TT)
        {
            // Throws InvalidCastException if the mesh is not a GIU. The element goes straight to
            // the base mesh constructor.
            return new IUU(P, (GIU)TT, this);
        }
        #endregion LoadProvider Interface
    }
}
