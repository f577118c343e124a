/*
 * Worm gear duty cycle rating that narrows base-class members to worm-specific types: each flank
 * rating is built for flank A or B, the design duty cycle is exposed as FIG, and the gear ratings
 * as AIG.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description(@"Worm Gear Duty Cycle Rating")]
    // Represents a worm gear duty cycle rating.
    public sealed class CIG : GXG
    {
        #region Public Constructors

        // Creates a new worm gear duty cycle rating.
        public CIG(JCU parentRating, UXG designDutyCycle) : base(parentRating, designDutyCycle) { }
        /// <summary>
        /// The element is handed to WHV only after base construction finishes.
        /// </summary>
        public CIG(XmlElement element, JCU parentRating, UXG designDutyCycle) : base(parentRating, designDutyCycle) => WHV(element);

        #endregion


        #region Public Properties

        /// <summary>
        /// Each read builds a new MFG, so two reads give distinct objects.
        /// </summary>
        [ExpandableProperty(@"Left Flank Rating")]
        public override MFG GDV => new MFG(this, GearFlanks.FlankA);

        [ExpandableProperty(@"Right Flank Rating")]
        public override MFG DDV => new MFG(this, GearFlanks.FlankB);


        /// <summary>
        /// Using `as` gives null instead of throwing when the duty cycle is not a FIG.
        /// </summary>
        [ExpandableProperty(@"Worm Gear Set Design Duty Cycle")]
        public FIG YFGT => QTGT as FIG;

        /// <summary>
        /// Each read copies the base list; Cast throws InvalidCastException if any entry is not an
        /// AIG.
        /// </summary>
        [NamedObjectList(@"Worm Gear Ratings", DoNotInspectDerivedPropertyReturnTypes = true)]
        public IReadOnlyList<AIG> BFGT => base.BFGT.Cast<AIG>().ToList();

        #endregion
    }
}
