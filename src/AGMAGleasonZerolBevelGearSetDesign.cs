/*
 * Declares the abstract base for AGMA/Gleason zerol bevel gear set designs, adding no members to
 * the conical design it extends.
 */
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears.GearDesigns.Bevel;

namespace CALLEMEX
{
    /// <summary>
    /// An AGMA/Gleason zerol bevel gear set: spiral angle zero at mid face.
    /// </summary>
    [System.ComponentModel.Description("AGMA Gleason Zerol Bevel Gear Set Design")]
    public abstract class AGMAGleasonZerolBevelGearSetDesign : AGMAGleasonConicalGearSetDesign
    {
        /// <summary>
        /// Each constructor hands its arguments straight to the matching base constructor: a new
        /// design from type codes, or one read from an XmlElement or an XElement.
        /// </summary>
        protected AGMAGleasonZerolBevelGearSetDesign(int pType, params int[] otherParallelSpecificationTypes) : base(pType, otherParallelSpecificationTypes)
        {
        }

        protected AGMAGleasonZerolBevelGearSetDesign(XmlElement xmlElement) : base(xmlElement)
        {
        }

        protected AGMAGleasonZerolBevelGearSetDesign(XElement xelement, AGMAGleasonConicalGearGeometryMethods gearDesignMethod) : base(xelement, gearDesignMethod)
        {
        }
    }
}
