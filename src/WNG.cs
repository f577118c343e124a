using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Face gear duty cycle rating
    /// </summary>
    [Description("Face Gear Duty Cycle Rating")]
    public sealed class WNG : GXG
    {
        #region Constructors

        /// <summary>
        /// Create and calculate new duty cycle rating
        /// </summary>
        public WNG(JCU P, UXG TT) : base(P, TT)
        {
        }

        /// <summary>
        /// Used when loading from XML: the base is given only the gear and set, so the stored
        /// element is applied afterwards.
        /// </summary>
        public WNG(XmlElement P, JCU TT, UXG GT) : base(TT, GT)
        {
            // Runs after the base constructor, so owner and gear set are already assigned.
            WHV(P);
        }

        #endregion

        /// <summary>
        /// Ratings for left flank
        /// </summary>
        [ExpandableProperty("Left Flank Rating")]
        public override MFG GDV => new MFG(this, GearFlanks.FlankA);

        /// <summary>
        /// Ratings for right flank
        /// </summary>
        [ExpandableProperty("Right Flank Rating")]
        public override MFG DDV => new MFG(this, GearFlanks.FlankB);
    }
}
