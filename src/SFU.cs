/*
 * Holds the spiral bevel gear design under a WFU parent, and it can be built new or loaded from
 * XML. When the parent's GTL or DTL flag is set, the mean spiral angle is taken from the parent
 * and the face-width check is skipped. Otherwise the angle is computed locally, and each validity
 * update compares JRV with a recommended maximum. A failed comparison attaches advice and a fix
 * that sets JRV to that maximum.
 */
using CALLEMEX.MastaAPIUtility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CALLEMEX
{
    using System.Xml;
    using System.Linq.Expressions;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Translation;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

    [Description("Spiral Bevel Gear Design"), YEL]
    public sealed class SFU : YOU
    {
        public SFU(WFU P, bool TT) : base(P, TT)
        {
            // Only new designs get this default SDV; the XML constructor leaves SDV to whatever
            // loading sets.
            SDV = EEL.QFV;
        }
        public SFU(WFU P, XmlElement TT) : base(P, TT)
        {

        }

        private static readonly TranslatableString0Parameters maximumFaceWidthAdvice = "AGMA 2005-D03 and Gleason both recommend a face width no greater than 30 percent of the cone distance or 10 * module, whichever is less";
        public override void NTL(XmlElement P)
        {
            XmlElement cutterElement = P.WT("Cutter");
            // The cutter element goes to MQL before the base class loads the rest of the element.
            MQL.ZHV(cutterElement);
            base.NTL(P);
        }

        public new WFU QTGT => (WFU)base.QTGT;

        [Description("This is the spiral angle at the geometric mean cone distance of the gear blank"), SFL("Mean Spiral Angle", "&psi;", MeasurementType.UGM)]
        public override double KDL
        {
            get
            {
                // Both parent flags give the parent's angle, so only a standalone design computes
                // it from TOCT.
                if (QTGT.GTL)
                {
                    return QTGT.KDL;
                }
                if (QTGT.DTL)
                {
                    return QTGT.KDL;
                }
                return EUL(TOCT);
            }
        }

        public double XVJT
        {
            get
            {
                // The minimum starts at positive infinity, so a design with no teeth returns
                // infinity. Radii of 2.5 and 3.0 give 2.5.
                double minimum = double.PositiveInfinity;
                foreach (TXU tooth in JIGT.Cast<TXU>())
                {
                    // NAGT picks which radius of each tooth's CMUT is compared.
                    minimum = Math.Min(NAGT ? tooth.CMUT.MaximumCutterEdgeRadius : tooth.CMUT.YTKT, minimum);
                }
                return minimum;
            }
        }

        /// <summary>
        /// Normal toplands of the tooth at the toe (inner end), the mean point and the heel (outer
        /// end), as the meshed gear works them out.
        /// </summary>
        public double BVCT => ((WVU)CQCT).KGFT;

        public double YVCT => ((WVU)CQCT).FVKT;

        public double ZVCT => ((WVU)CQCT).FGFT;

        [SFL("Recommended Maximum Face Width", MeasurementType.GJS), Description("AGMA 2005-D03 and Gleason both recommend a face width no greater than 30 percent of the cone distance or 10 * module, whichever is less")]
        public double MGKT => Math.Min(0.3 * OuterConeDistance, 10 * QTGT.GBO);

        public void EGKT(HAL P)
        {
            if (QTGT.DTL || QTGT.GTL) return;
            // A NaN limit is never checked.
            if (VRL && !double.IsNaN(MGKT))
            {
                ISV<SFU, double> validator = PXL.GT<SFU, double>(P, this, x => x.JRV);
                // If AT returns true, the resulting message gets the fix list and the advice text.
                if (validator.AT(x => x.MGKT, 0d))
                {
                    validator.QT.YBRG = MaximumFaceWidthLimits;
                    validator.QT.WBRG = maximumFaceWidthAdvice;
                }
            }
        }

        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            // TVCT runs only when the parent's YQL is set, while the face-width check runs every
            // time, and both run before the base class's checks.
            if (QTGT.YQL)
            {
                TVCT(status);
            }
            EGKT(status);
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
        }


        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (Expression<GXL> expression in base.readOnlyProperties)
                {
                    yield return expression;
                }
                // DQL becomes read-only only while VRL holds.
                if (VRL)
                {
                    yield return () => DQL;

                }
            }
        }

        private IEnumerable<SPV> MaximumFaceWidthLimits()
        {
            // The fix reads MGKT when the list is built, so it uses the current limit.
            return new AOV[] { PropertyFixes.Create<SFU, double, double>(this, x => x.JRV, MGKT) };
        }

    }
}
