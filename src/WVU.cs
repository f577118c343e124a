/*
 * Exposes topland and face-width results for one gear in an AGMA Gleason conical mesh, reading
 * them from the mesh design CMUT and the set design QTGT. The flag NAGT chooses which point array
 * in CMUT.VCKT (VD or JU) becomes QGFT, and which sufficiency flag (WU or AU) backs AGFT. The toe,
 * heel, mean, minimum and maximum values are all read from that one array. Getters that read IOA
 * values return NaN when AGFT is false, and that NaN carries into LGFT and WGFT.
 */
namespace CALLEMEX {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;

    using CALLEMEX.GleasonCALLEMEXLink;

    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

    using CALLEMEX.Utility.Translation;

    [Description("AGMA Gleason Conical Meshed Gear Design")]
    public abstract class WVU : BNU {
        protected WVU(WIU parent, RNU source) : base(parent, source) { }

        /// <summary>
        /// GBO is the divisor in LGFT and the multiplier in IGFT, so both the measured and the
        /// required factor scale with it.
        /// </summary>
        public double GBO => base.QTGT.GBO;

        /// <summary>
        /// Both messages are built once, shared by every instance, and added to the message list by
        /// LUL.
        /// </summary>
        private static readonly TranslatableString0Parameters InvertedProfileMessage = (TranslatableString0Parameters)"The tooth profile is inverted.";

        private static readonly TranslatableString0Parameters ToplandNotCalculableMessage = (TranslatableString0Parameters)"The topland cannot be calculated.";

        /// <summary>
        /// Returns the associated calculation object.
        /// </summary>
        public new XVU RIV { get { return (XVU)base.RIV; } }
        /// <summary>
        /// Returns the associated calculation object.
        /// </summary>
        public new AGMAGleasonConicalGearMeshDesign CMUT { get { return (AGMAGleasonConicalGearMeshDesign)base.CMUT; } }

        /// <summary>
        /// Half of TQL, with the pinion face width offset added to one side only. For TQL 20 and
        /// offset 3, the NAGT side gets 13 and the other side 10. For offset -3, the NAGT side gets
        /// 10 and the other side gets 10 - (-3) = 13.
        /// </summary>
        public double JGFT {
            get {
                if (CMUT.PinionFaceWidthOffset > 0) {
                    if (NAGT)
                        return 0.5 * CMUT.TQL + CMUT.PinionFaceWidthOffset;
                    else
                        return 0.5 * CMUT.TQL;
                }
                else {
                    if (NAGT)
                        return 0.5 * CMUT.TQL;
                    else
                        return 0.5 * CMUT.TQL - CMUT.PinionFaceWidthOffset;
                }
            }
        }

        /// <summary> Returns the mean cone distance.</summary>
        public override double XKL { get {
                double distance = base.XKL;

                // Only the NAGT side is shifted. With offset 2 and GQL of π/3 radians, the
                // distance drops by 2 × 0.5 = 1.
                if (NAGT)
                    distance -= (CMUT.PinionFaceWidthOffset * Math.Cos(GQL));

                return distance;
            }
        }

        public QZP[] QGFT {
            get {
                // AGFT reads its flag through the same NAGT choice, so its answer applies to
                // exactly these points.
                var points = NAGT ? CMUT.VCKT.VD : CMUT.VCKT.JU;
                return points;
            }
        }

        /// <summary>
        /// The first and last points of QGFT; the toplands at the toe and heel are NaN, as the mean
        /// one (FVKT) is, where the topland cannot be worked out (QGFT is null).
        /// </summary>
        public double RGFT {
            get {
                // Index 0 is read without an AGFT check, so a null or empty array throws instead
                // of yielding NaN; CGFT does the same with the last index.
                return QGFT[0].ROA;
            }
        }

        public double KGFT {
            get {
                if (!AGFT) return double.NaN;
                return QGFT[0].IOA;
            }
        }

        public double CGFT {
            get {
                return QGFT[QGFT.Length - 1].ROA;
            }
        }

        public double FGFT {
            get {
                if (!AGFT) return double.NaN;
                return QGFT[QGFT.Length - 1].IOA;
            }
        }

        public double XGFT {
            get {
                // When XBP.OT holds for the count, the single central element is used, for example
                // index 2 of 5. Otherwise, indices Length/2 and Length/2 - 1 (2 and 1 of 4) are
                // combined through XBP.EM.
                if (XBP.OT(QGFT.Length))
                    return QGFT[(QGFT.Length - 1) / 2].ROA;
                else {
                    var upper = QGFT[QGFT.Length / 2].ROA;
                    var lower = QGFT[QGFT.Length / 2 - 1].ROA;

                    return XBP.EM(upper, lower);
                }
            }
        }

        /// <summary>
        /// Returns whether there is a sufficient number of topland values.
        /// </summary>
        public bool AGFT {
            get {
                // Without DSKT on the calculation object, false is returned before either VCKT
                // flag is read.
                if (!RIV.DSKT) return false;

                if (NAGT)
                    return CMUT.VCKT.WU;
                else
                    return CMUT.VCKT.AU;
            }
        }

        /// <summary>
        /// Returns the mean normal topland.
        /// </summary>
        [Description("Without Backlash and Crowning")]
        [SFL("Mean Normal Topland", MeasurementType.LengthWidthLineFaceWidth)]
        public double FVKT {
            get {
                // When GTL is set, the mean topland comes from RIV.OCCT.HG rather than the point
                // array, or is NaN if SHL.EHGT is set.
                if (QTGT.GTL) {
                    if (QTGT.SHL.EHGT) return double.NaN;
                    return RIV.OCCT.HG;
                }

                if (!AGFT) return double.NaN;

                // Uses the same central-element choice as XGFT, but on IOA values.
                if (XBP.OT(QGFT.Length))
                    return QGFT[(QGFT.Length - 1) / 2].IOA;
                else {
                    var upper = QGFT[QGFT.Length / 2].IOA;
                    var lower = QGFT[QGFT.Length / 2 - 1].IOA;

                    upper = XBP.EM(upper, lower);

                    return upper;
                }
            }
        }

        /// <inheritdoc />
        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus) {
            // LSRG receives the stop flags together with the FWKT and LUL checks; the base checks
            // run only after these.
            status.LSRG(
                stopOnFirstError, stopOnFirstErrorOrWarning
              , FWKT
              , LUL
            );

            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
        }

        /// <summary> Test for validity of topland object. </summary>
        protected virtual bool LUL(FXL messages) {
            // DTL, GTL, a missing DSKT and the variable profile angle method each end the check
            // with false and add no message.
            if (QTGT.DTL || QTGT.GTL) return false;
            if (!RIV.DSKT) return false;
            if (RIV.QTGT.ManufacturingMethod == CutterMethod.VariableProfileAngle) return false;

            // The inverted profile message is only recorded; the method continues and can still
            // return true.
            if (QTGT.LDL() && CMUT.VCKT.YU && CMUT.VCKT.HM) {
                PXL.ET(messages, InvertedProfileMessage);
            }

            // This is the one path where a message is added and the result is false.
            if (QTGT.LDL() && !AGFT) {
                PXL.ET(messages, ToplandNotCalculableMessage);
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public new AGMAGleasonConicalGearSetDesign QTGT { get { return (AGMAGleasonConicalGearSetDesign)base.QTGT; } }

        /// <summary>
        /// Returns the minimum required mean normal topland width.
        /// </summary>
        [SFL("Required Mean Normal Topland", MeasurementType.LengthWidthLineFaceWidth)]
        public double IGFT { get { return QTGT.RequiredMinToplandToModuleFactor * GBO; } }

        /// <summary>
        /// LINQ Max and Min throw on an empty sequence. PGFT, NGFT and OGFT also lack the AGFT
        /// guard that VGFT applies.
        /// </summary>
        public double PGFT { get { return QGFT.Max(point => point.ROA); } }

        public double NGFT { get { return QGFT.Max(point => point.IOA); } }

        public double OGFT { get { return QGFT.Min(point => point.ROA); } }

        public double VGFT {
            get {
                if (!AGFT) return double.NaN;
                return QGFT.Min(point => point.IOA);
            }
        }

        protected override IEnumerable<Expression<GXL>> MDL {
            get {
                foreach (var expression in base.MDL) yield return expression;
                // LGFT is yielded after every base expression.
                yield return () => LGFT;
            }
        }

        /// <summary>
        /// The smallest IOA divided by GBO; NaN from VGFT stays NaN, and a zero GBO gives an
        /// infinite or NaN result. WGFT compares this with the required factor, and since any
        /// comparison with NaN is false, an incalculable topland reports as not meeting it.
        /// </summary>
        [SFL("Minimum Topland To Module Factor", MeasurementType.Unitless)]
        public double LGFT { get { return VGFT / GBO; } }

        /// <summary>
        /// If the minimum topland to module factor exceeds the required factor the outcome is true, else false.
        /// </summary>
        public bool WGFT { get { return LGFT > QTGT.RequiredMinToplandToModuleFactor; } }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties {
            get {
                foreach (var expression in base.invalidReportableProperties) yield return expression;
                // LGFT is listed when AGFT is false. For any method other than variable profile
                // angle the list then ends; for that method, FVKT, LGFT and IGFT follow.
                if (!AGFT)
                    yield return () => LGFT;
                if (QTGT.ManufacturingMethod != CutterMethod.VariableProfileAngle) yield break;
                yield return () => FVKT;
                yield return () => LGFT;
                yield return () => IGFT;
            }
        }

    }
}
