using System.Xml;
using CALLEMEX.Gears;

namespace CALLEMEX
{
    /// <summary>
    /// Class which is a base for analysis of a Gear Set.
    /// </summary>
    [System.ComponentModel.Description("Gear Set Implementation Analysis Abstract")]
    public abstract class XRG : EKG, IRG
    {
        #region Fields

        private readonly CKG gearSet;
        #endregion

        #region Constructors
        /// <summary>
        /// Basic constructor for the <see cref="XRG"/> which takes the absolute minimum arguments.
        /// </summary>
        /// <param name="gearSet">The gear set being analysed.</param>
        /// <param name="notifyChanges">Passed on to the base analysis.</param>
        protected XRG(CKG gearSet, bool notifyChanges)
            : base(gearSet.MFW, notifyChanges)
        {
            this.gearSet = gearSet;
        }
        /// <summary>
        /// Basic CALLEMEX.IO constructor for the <see cref="XRG"/>.
        /// </summary>
        /// <param name="xmlElement">The <see cref="XmlElement"/> corresponding to this instance.</param>
        /// <param name="service">The service that loaded this <paramref name="xmlElement"/>.</param>
        protected XRG(XmlElement xmlElement, DCU service)
            : base(xmlElement, service)
        {
            // When loaded from XML, the gear set is taken from the service in micro-geometry mode
            // instead of being passed in.
            CKG loadedGearSet = service.HHL(GearSetModes.MicroGeometry);
            gearSet = loadedGearSet;
        }
        #endregion

        #region ImplementationProperties
        /// <summary>
        /// Gets the <see cref="CKG"/> associated with the current implementation.
        /// </summary>
        public CKG VHV
        {
            get
            {
                return gearSet;
            }
        }
        #endregion
    }
}
