namespace CALLEMEX
{
    using CALLEMEX.Gears.GearDesigns.Conical;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.Utility.Translation;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;

    /// <summary>
    /// The <see cref="TXU"/> object represents a spiral bevel meshed gear design.
    /// </summary>
    [Description("Spiral Bevel Meshed Gear Design")]
    public sealed class TXU : SOU
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TXU"/> class.
        /// </summary>
        /// <param name="pinion">The <see cref="YFU"/> object.</param>
        /// <param name="gear">The <see cref="SFU"/> object.</param>
        public TXU(YFU pinion, SFU gear)
            : base(pinion, gear) { }

        #endregion

        private static readonly TranslatableString0Parameters CannotDisplayGearMessage = (TranslatableString0Parameters)"Cannot display this gear.";

        #region Properties

        /// <summary>
        /// Gets the <see cref="WFU"/> of the gear pair.
        /// </summary>
        public WFU QTGT => (WFU)base.QTGT;

        /// <summary>
        /// Gets the <see cref="SFU"/> of the gear pair.
        /// </summary>
        public SFU RIV => (SFU)base.RIV;

        /// <summary>
        /// Gets the <see cref="YFU"/> of the gear pair.
        /// </summary>
        public YFU CMUT => (YFU)base.CMUT;

        /// <summary>
        /// Gets the <see cref="TXU"/> of the gear pair.
        /// </summary>
        public TXU EPGT => (TXU)base.EPGT;

        /// <summary>
        /// Gets the <see cref="UZP"/> tip point.
        /// </summary>
        [SFL("Tip Point at Mean Section", new UVL[] { })]
        public UZP KGKT => RMKT(Sections.Mean);

        /// <summary>
        /// Gets the tip thickness from the mean point.
        /// </summary>
        [SFL("Tip Thickness at Mean Section", MeasurementType.Length, new UVL[] { })]
        public double CGKT => KGKT.QOA;

        /// <summary>
        /// Gets the tip point at the mean section for the last contact point of the given flank.
        /// </summary>
        /// <param name="flank">The <see cref="ActiveConicalFlank"/>.</param>
        /// <returns>The <see cref="UZP"/>.</returns>
        public UZP QGKT(ActiveConicalFlank flank)
        {
            // DMKT - 1 is passed as the index of the last contact point on the flank.
            return QYCT(Sections.Mean, DMKT - 1, flank);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Checks for generic errors shared amongst all spiral bevel gears.
        /// </summary>
        /// <param name="status">The current validity status of the design.</param>
        public void RGKT(HAL status)
        {
            // The message is tied to the KGKT expression.
            if (KGKT.SEUG)
            {
                PXL.ET(status, WXL.NPN, YFL.MT(this, () => KGKT));
            }

            PXL.P(status, this, x => x.CGKT).NT(0, 0);
        }

        /// <summary>
        /// Gets all expressions for selected validity messages.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> MDL
        {
            // The lambdas are expression trees, so enumerating them never reads CGKT or KGKT.
            get
            {
                // Base expressions are yielded first, so this class's two expressions always come
                // last.
                foreach (var expression in base.MDL)
                {
                    yield return expression;
                }

                yield return () => CGKT;
                yield return () => KGKT;
            }
        }

        /// <summary>
        /// Checks for errors pertaining to pinion or gear tip penetration.
        /// </summary>
        /// <param name="status">The current validity status of the design.</param>
        public void FGKT(HAL status)
        {
            // Both flanks are tested, and either one alone raises the message; a tip point exactly
            // equal to RIV.XJL.XEY does not.
            if (QGKT(ActiveConicalFlank.Drive).XEY > RIV.XJL.XEY || QGKT(ActiveConicalFlank.Coast).XEY > RIV.XJL.XEY)
            {
                PXL.ET(status, CannotDisplayGearMessage);
            }
        }
        #endregion

        /// <summary>
        /// Own checks are added only while status.EHGT is false, but the base update always runs
        /// afterwards, so base messages are never suppressed here.
        /// </summary>
        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            if (!status.EHGT)
            {
                // RGKT is skipped when either QTGT.GTL or QTGT.DTL is set, while the penetration
                // check in FGKT still runs.
                if (!this.QTGT.GTL && !this.QTGT.DTL)
                    RGKT(status);

                FGKT(status);
            }
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
        }
    }
}
