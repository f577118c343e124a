/*
 * Exposes cylindrical gear contact charts, one property per contact result type; each passes its
 * type to the inherited IKRT and returns the Func<FZV> it produces. Each property's SFL attribute
 * carries a label and, for some, a UVL category. The invalidReportableProperties override extends
 * the base list with the scuffing chart groups whose PLG.LYY flags are false, and always adds the
 * unloaded-flank gap chart.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CALLEMEX
{
    [Description("Cylindrical Gear LTCA Contact Charts")]
    public sealed class ZJU : HQU
    {
        /// <summary>
        /// Keeps no state of its own; P and TT go unchanged to the HQU constructor.
        /// </summary>
        public ZJU(RDU P, GDU TT)
                : base(P, TT)
        {
        }

        #region Pressure Velocity

        /// <summary>
        /// Expression-bodied, so IKRT is called again on every access instead of the Func being
        /// stored.
        /// </summary>
        [SFL("Pressure Velocity (PV)")]
        [CWV]
        public Func<FZV> UYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.MaxPressureTimesSlidingSpeed);

        #endregion

        #region Scuffing
        [SFL("Sliding Velocity")]
        [CWV]
        public Func<FZV> BZDT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.SlidingVelocity);

        [SFL("Minimum Film Thickness (ISO/TR 15144-1:2014)")]
        [CWV]
        public Func<FZV> TAB => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.MinimumFilmThickness);

        /// <summary>
        /// The micropitting entries carry UVL.Micropitting, while the film thickness and
        /// temperature charts give no category.
        /// </summary>
        [SFL("Specific Film Thickness (ISO/TR 15144-1:2014)", UVL.Micropitting)]
        [CWV]
        public Func<FZV> MYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.SpecificFilmThickness);

        [SFL("Micropitting Safety Factor (ISO/TR 15144-1:2014)", UVL.Micropitting)]
        [CWV]
        public Func<FZV> EYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.MicroPittingSafetyFactor);

        // flash temp
        [SFL("Micropitting Flash Temperature (ISO/TR 15144-1:2014)")]
        [CWV]
        public Func<FZV> JYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.MicropittingFlashTemperature);

        // contact temp
        [SFL("Micropitting Contact Temperature (ISO/TR 15144-1:2014)")]
        [CWV]
        public Func<FZV> HJV => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.ContactTemperature);

        [SFL("Coefficient of Friction (Benedict and Kelley)")]
        [CWV]
        public Func<FZV> IQB => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.CoefficientOfFriction);

        [SFL("Sliding Power Loss")]
        [CWV]
        public Func<FZV> QHZ => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.SlidingPowerLoss);

        /// <summary>
        /// ISO 13989 charts share UVL.Scuffing with the DIN 3990 ones, while AGMA 925 charts use
        /// UVL.AGMAScuffing. Which charts are listed as invalid is decided per standard below, not
        /// per category.
        /// </summary>
        [SFL("Scuffing Flash Temperature (ISO/TR 13989-1:2000)", UVL.Scuffing)]
        [CWV]
        public Func<FZV> QYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.ISO13989ScuffingFlashTemperature);

        [SFL("Scuffing Contact Temperature (ISO/TR 13989-1:2000)", UVL.Scuffing)]
        [CWV]
        public Func<FZV> RYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.ISO13989ScuffingContactTemperature);

        [SFL("Scuffing Safety Factor (ISO/TR 13989-1:2000)", UVL.Scuffing)]
        [CWV]
        public Func<FZV> KYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.ISO13989ScuffingSafetyFactor);

        [SFL("Scuffing Flash Temperature (AGMA 925-A03)", UVL.AGMAScuffing)]
        [CWV]
        public Func<FZV> CYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.AGMA925ScuffingFlashTemperature);

        [SFL("Scuffing Contact Temperature (AGMA 925-A03)", UVL.AGMAScuffing)]
        [CWV]
        public Func<FZV> FYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.AGMA925ScuffingContactTemperature);

        [SFL("Probability of Scuffing (AGMA 925-A03)", UVL.AGMAScuffing)]
        [CWV]
        public Func<FZV> XYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.AGMA925ProbabilityOfScuffing);

        [SFL("Scuffing Flash Temperature (DIN 3990-4:1987)", UVL.Scuffing)]
        [CWV]
        public Func<FZV> AYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.DIN3990ScuffingFlashTemperature);

        [SFL("Scuffing Contact Temperature (DIN 3990-4:1987)", UVL.Scuffing)]
        [CWV]
        public Func<FZV> IYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.DIN3990ScuffingContactTemperature);

        [SFL("Scuffing Safety Factor (DIN 3990-4:1987)", UVL.Scuffing)]
        [CWV]
        public Func<FZV> PYQT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.DIN3990ScuffingSafetyFactor);


        #endregion

        /// <summary>
        /// Gap between unloaded flanks
        /// </summary>
        [SFL("Gap Between Unloaded Flanks - Transverse")]
        [CWV]
        public Func<FZV> FKRT => IKRT(CALLEMEX.Gears.LTCA.ContactResultType.GapBetweenUnloadedFlanksTransverse);


        /// <summary>
        /// An iterator, so the PLG.LYY flags are read only as the caller enumerates, not when the
        /// object is built.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Base entries come first, so this override only adds to the inherited list.
                foreach (var expr in base.invalidReportableProperties)
                {
                    yield return expr;
                }


                // When GJUT is false the three ISO 13989 charts are listed. For example, with GJUT
                // false and DJUT and TJUT true, only QYQT, RYQT and KYQT follow the base entries,
                // then FKRT.
                if (!PLG.LYY.GJUT)
                {
                    yield return () => QYQT;
                    yield return () => RYQT;
                    yield return () => KYQT;
                }

                // DJUT governs the DIN 3990 trio the same way.
                if (!PLG.LYY.DJUT)
                {
                    yield return () => AYQT;
                    yield return () => IYQT;
                    yield return () => PYQT;
                }

                // TJUT governs the AGMA 925 trio the same way.
                if (!PLG.LYY.TJUT)
                {
                    yield return () => CYQT;
                    yield return () => FYQT;
                    yield return () => XYQT;
                }

                // Added whatever the flags say.
                yield return () => FKRT;
            }
        }

    }
}
