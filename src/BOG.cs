using System.ComponentModel;
using System.Xml;
namespace CALLEMEX
{
    /// <summary>
    /// Base class for AGMA 925-A03 and AGMA 926-A05 Bevel Gear Rating.
    /// Intended to allow for sharing common implementations.
    /// </summary>
    [Description("AGMA Gleason Conical Gear Rating")]
    public abstract class BOG : KOG
    {
        /// <summary>
        /// Constructor from the <see cref="RNU"/> factory
        /// </summary>
        /// <param name="gear">The gear design to be rated</param>
        /// <param name="gearSetRating">The gear set design this gear belongs to</param>
        protected BOG(RNU gear, XOG gearSetRating) : base(gear, gearSetRating)
        {
        }

        /// <summary>
        /// Deserialization constructor.
        /// Hackey constructor but works.
        /// </summary>
        /// <param name="node">The serialized xml node</param>
        /// <param name="gear">The gear design to be rated</param>
        /// <param name="gearSetRating">The gear set design this gear belongs to</param>
        protected BOG(XmlElement node, RNU gear, XOG gearSetRating) : base(gear, gearSetRating)
        {
            // The base receives only the gear and the set rating, as in the other constructor. The
            // node is applied afterwards through WHV, so anything WHV assigns replaces values set
            // during base construction.
            WHV(node);
        }

        /// <summary>
        /// The gear in a gear set design under analysis.
        /// </summary>
        public new XVU MFW => (XVU)base.MFW;
        /// <summary>
        /// The gear rating factory.
        /// </summary>
        public new HVG QTGT => (HVG)base.QTGT;

    }
}
