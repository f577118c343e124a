using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // A worm mesh duty cycle rating.
    [Description(@"Worm Mesh Duty Cycle Rating")]
    public sealed class KIG : EXG
    {
        #region Public Constructors

        // Creates a new worm mesh duty cycle rating.
        public KIG(WCU parentRating, FIG designDutyCycle) : base(parentRating, designDutyCycle) { }

        /// <summary>
        /// Loading constructor: unlike the worm gear rating, it hands the XML element straight to
        /// the base constructor.
        /// </summary>
        public KIG(XmlElement element, WCU parentRating, FIG designDutyCycle) : base(element, parentRating, designDutyCycle) { }

        #endregion


        #region Public Properties

        // Returns the worm duty cycle rating's parent worm rating.
        public WCU MFW => (WCU)base.MFW;

        /// <summary>
        /// Direct cast, so this throws InvalidCastException when the base duty cycle is not an FIG.
        /// </summary>
        public FIG QTGT => (FIG)base.QTGT;

        // Returns the worm mesh ratings.
        [NamedObjectList(@"Worm Mesh Ratings")]
        public IReadOnlyList<PIG> ZFGT => base.ZFGT.Cast<PIG>().ToList();

        #endregion
    }
}
