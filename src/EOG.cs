using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    ///  Represents a conical mesh load case for a duty cycle
    /// </summary>
    [Description("Conical Mesh Duty Cycle Rating")]
    public sealed class EOG : EXG
    {
        #region Constructors

        /// <summary>
        /// Create and calculate new duty cycle rating
        /// </summary>
        public EOG(WIU P, ROG TT) : base(P, TT) { }
        public EOG(XmlElement P, WIU TT, ROG GT) : base(P, TT, GT) { }

        #endregion

        #region Shadowed Properties

        public new WIU MFW => (WIU)base.MFW;

        public new ROG QTGT => (ROG)base.QTGT;

        #endregion

        #region Conical Properties

        /// <summary>
        /// Each read builds a new list. Cast makes ToList throw if any mesh rating is not FOG.
        /// </summary>
        [NamedObjectList("Conical Mesh Ratings", DoNotInspectDerivedPropertyReturnTypes = true)]
        public IReadOnlyList<FOG> ZFGT => base.ZFGT.Cast<FOG>().ToList();

        #endregion
    }
}
