using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears.Materials;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Class representing Bevel Gear Materials
    /// </summary>
    [Description("Bevel Gear Material")]
    public class THD : TTD
    {
        #region Editable properties
        /// <summary>
        /// Get/Set how the Material S/N Curve is defined. See <see cref="SNCurveDefinition"/> documentation for details.
        /// </summary>
        [SFL("S/N Curve Definition"), Category("S-N Curve"), Description("Specifies how the S/N Curves are defined. If 'Custom' the S/N Curves are specified directly. \n If 'Gleason' or 'AGMA' the S/N Curves are calculated by multiplying the input allowable stress values, by the life factor curve specified in the corresponding standards. ANSI/AGMA 2003-C10, \n or 'Bending and Contact Stresses in Hypoid Gear Teeth' by the Gleason Works.\n These curves assume the material is carburized case hardened steel.")]
        public SNCurveDefinition CCMT
        {
            // The getter returns the stored value even under 'Custom', so the setter can still
            // change it and the change survives switching back to 'AGMA' or 'Gleason'.
            get { return this.snCurveDefinition; }
            set
            {
                // Raises OnChanged only when the value actually changes, so setting the same
                // definition again does not notify listeners.
                if (snCurveDefinition != value)
                {
                    this.snCurveDefinition = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Allowable Bending Stress:
        /// Based on statistical probability of one failure in 100 at unity life factor
        /// </summary>
        [SFL("Allowable Bending Stress", "S<sub>at</sub>", MeasurementType.Stress), Category("S-N Curve"), Description("Based on a statistical probability of one failure in 100 at unity life factor. If S/N Curve Definition is set to 'Custom' these the value is calculated as the minimum stress value of the S/N Curve.")]
        public override double BBO
        {
            // Under 'Custom' the stored field is ignored and the value is read from the bending
            // S/N curve, so a set made while in 'Custom' takes effect only after switching to
            // 'AGMA' or 'Gleason'.
            get { return CCMT == SNCurveDefinition.Custom ? QXMT.KXMT : allowableBendingStress; }
            set
            {
                // Exact comparison is intended here: any different double, however small the
                // difference, counts as a change and raises OnChanged.
                if (allowableBendingStress != value)
                {
                    allowableBendingStress = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Allowable Contact Stress:
        /// Based on statistical probability of one failure in 100 at unity life factor
        /// </summary>
        [SFL("Allowable Contact Stress", "S<sub>ac</sub>", MeasurementType.Stress), Category("S-N Curve"), Description("Based on a statistical probability of one failure in 100 at unity life factor. If S/N Curve Definition is set to 'Custom' these the value is calculated as the minimum stress value of the S/N Curve.")]
        public override double NBO
        {
            // Under 'Custom' the value comes from the contact S/N curve rather than the stored
            // field, in the same way as the bending stress.
            get { return CCMT == SNCurveDefinition.Custom ? JXMT.KXMT : allowableContactStress; }
            set
            {
                if (allowableContactStress != value)
                {
                    allowableContactStress = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Thermal Contact Coefficient:
        /// </summary>
        [SFL("Thermal Constant", "C<sub>1</sub>", MeasurementType.ThermalContactCoefficient)]
        public double FWGT => UnitConversions.ThermalContactCoefficientImperialToMetric(XWGT);
        /// <summary>
        /// Thermal contact coefficent in imperial units
        /// </summary>
        public double XWGT => 41.0;
        #endregion
        #region Constructors



        /// <summary>
        /// WARNING WARNING WARNING WARNING - Use <see cref="NamedDatabase{T}.Create"/> instead. <para/>
        /// This constructor is used by the editor to create a default object when adding a <i>new</i> menu item.
        /// <para/>
        /// Do not calls this constructor directly
        /// use <see cref="NamedDatabase{THD}.Create"/> instead - See <see cref="NamedDatabase{THD}.DefaultItem"/> for
        /// details of how NewItemName is automatically populated.
        /// <para/>
        /// DOC: Do not call this constructor directly. Use <see cref="NamedDatabase{THD}.Create"/>
        /// </summary>
        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        public THD()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public THD(THD P) : base(P)
        {
        }
        #endregion
        #region Overriden properties
        /// <inheritdoc/>
        public override bool YCV => CCMT == SNCurveDefinition.Custom;

        /// <inheritdoc/>
        public override bool BCV => CCMT == SNCurveDefinition.Custom;

        /// <summary>
        /// Derivied classes are expected to create the SN curve based on the other material properties.
        /// For example, SN curves for Gears will have a predefined shape but be scaled by the AllowableBendingStress
        /// </summary>
        public override XIP DCV => XCMT(CCMT);

        /// <summary>
        /// SN Curve of Hertzian/Contact Stress (Brinell Durability in Imperial) vs Number of Cycles
        /// </summary>
        public override XIP GCV => FCMT(CCMT);
        #endregion

        /// <summary>
        /// Creates the contact S/N curve for the given definition, scaled by the allowable contact stress
        /// </summary>
        /// <param name="P">The S/N curve definition</param>
        /// <returns>The contact S/N curve</returns>
        public XIP FCMT(SNCurveDefinition P)
        {
            var points = new List<UZP>();
            switch (P)
            {
                case SNCurveDefinition.AGMA:
                    // The first point uses the life factor's low-cycle plateau. At 1e4 the AGMA
                    // formula also gives 3.4822 * 1e4^-0.0602 ≈ 2.0, so the curve starts exactly
                    // where the plateau ends.
                    points.Add(new UZP(1e4, 2.0 * allowableContactStress));
                    // The end point sits at 1e10, where the AGMA factor stops falling: 3.4822 *
                    // 0.25 ≈ 0.87 times the allowable contact stress.
                    points.Add(new UZP(1e10, ACMT(1e10, SNCurveDefinition.AGMA) * allowableContactStress));
                    break;
                case SNCurveDefinition.Gleason:
                // 'Custom' falls through to the Gleason shape. This curve is built from the stored
                // field, not from the custom curve.
                case SNCurveDefinition.Custom:
                    // 1.9307 equals 10^((9 - 4) / 17.5), the Gleason formula at 1e4, so the
                    // plateau joins the sloped part without a step.
                    points.Add(new UZP(1e4, 1.9307 * allowableContactStress));
                    // At 1e9 the Gleason factor reaches 1.0, so this point is the allowable
                    // contact stress itself.
                    points.Add(new UZP(1e9, ACMT(1e9, SNCurveDefinition.Gleason) * allowableContactStress));
                    break;
            }
            // A definition outside the listed cases adds no points, and the curve is then built
            // from an empty array.
            return new XIP(points.ToArray());
        }

        /// <summary>
        /// Creates the bending S/N curve for the given definition, scaled by the allowable bending stress
        /// </summary>
        /// <param name="P">The S/N curve definition</param>
        /// <returns>The bending S/N curve</returns>
        public XIP XCMT(SNCurveDefinition P)
        {
            var points = new List<UZP>();
            switch (P)
            {
                case SNCurveDefinition.AGMA:
                    // 2.7 at 1e3 matches 6.1514 * 1e3^-0.1192 ≈ 2.70, so the low-cycle plateau and
                    // the first slope meet here.
                    points.Add(new UZP(1e3, ICMT(1e3, P) * allowableBendingStress));
                    // 3e6 is the knee where the two AGMA bending slopes meet. Both give about 1.04
                    // here, so the curve is continuous.
                    points.Add(new UZP(3e6, ICMT(3e6, P) * allowableBendingStress));
                    // At 1e10 the factor is 1.683 * 1e10^-0.0323 ≈ 0.80, the same as the constant
                    // used beyond that.
                    points.Add(new UZP(1e10, ICMT(1e10, P) * allowableBendingStress));
                    break;
                case SNCurveDefinition.Gleason:
                case SNCurveDefinition.Custom:
                    // Only two points are needed because the Gleason bending factor is a single
                    // straight line on a log-log plot between 1e3 and 6e6.
                    points.Add(new UZP(1e3, ICMT(1e3, SNCurveDefinition.Gleason) * allowableBendingStress));
                    // At 6e6 the Gleason bending factor reaches 1.0, so this point equals the
                    // allowable bending stress.
                    points.Add(new UZP(6e6, ICMT(6e6, SNCurveDefinition.Gleason) * allowableBendingStress));
                    break;
            }
            return new XIP(points.ToArray());
        }

        /// <inheritdoc/>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);

            // Once a blocking status has been set, the range checks on the allowable stresses are
            // skipped.
            if (status.EHGT)
                return;

            // The contact stress is checked only when the bending stress check returns false, so
            // at most one of these two messages is added.
            if (PXL.P<THD, double>(status, this, x => x.BBO).VT<int>(0, 0.0))
                return;
            PXL.P<THD, double>(status, this, x => x.NBO).VT<int>(0, 0.0);
        }
        /// <inheritdoc/>
        public override bool AOO(XTW<YGW> P)
        {
            // The two extra comparisons run only when the other object is a THD and the base
            // properties match, so the cast is always valid.
            return P is THD && base.AOO(P) && EXMT.AOO(((THD)P).EXMT) && MXMT.AOO(((THD)P).MXMT);
        }
        /// <summary>
        /// Calculates the fatigue life factor, see 11.3.2.2 of ANSI/AGMA 2003-C10, the Gleason manual, see <see cref="SNCurveDefinition.Gleason"/> and <see cref="SNCurveDefinition.AGMA"/>
        /// </summary>
        /// <param name="P">Number of load cycles</param>
        /// <param name="TT">The rating standard for the material</param>
        /// <returns>The raw dimensionless life factor</returns>
        public double ACMT(double P, SNCurveDefinition TT)
        {
            switch (TT)
            {
                case SNCurveDefinition.AGMA:
                    // Below 1e4 cycles the factor is held at 2.0. Above 1e10 the cycle count is
                    // clamped, so the factor never drops below about 0.87.
                    if (P < 10000)
                        return 2.0;
                    else
                        return 3.4822 * Math.Pow(Math.Min(1e10, P), -0.0602);
                case SNCurveDefinition.Gleason:
                    // Between 1e4 and 1e9 this is a straight line on a log-log plot through 1.9307
                    // at 1e4 and 1.0 at 1e9. Beyond 1e9 the factor stays at 1.0.
                    if (P < 10000)
                        return 1.9307;
                    else if (P > 1e9)
                        return 1.0;
                    else
                        return Math.Pow(10, (9 - Math.Log10(P)) / 17.5);
                default:
                    // 'Custom' has no formula, so callers must map it to a standard before
                    // calling, as the curve builders do.
                    throw new InvalidOperationException("This method is used when creating Gleason and AGMA SN curves. Should not be called from any other SNCurveDefinition Type");
            }
        }

        /// <summary>
        /// Ratio of the S/N curve stress at <paramref name="P"/> to the allowable contact stress
        /// </summary>
        public double BWGT(double P)
        {
            return IXMT(P, FailureModes.ContactStrength) / NBO;
        }


        /// <summary>
        /// Calculates the fatigue life factor , see 11.3.2.4 of ANSI/AGMA 2003-C10, the Gleason manual, see <see cref="SNCurveDefinition.Gleason"/> and <see cref="SNCurveDefinition.AGMA"/>
        /// </summary>
        /// <param name="P">Number of load cycles</param>
        /// <param name="TT">The rating standard for the material</param>
        /// <returns>The raw dimensionless life factor</returns>
        public double ICMT(double P, SNCurveDefinition TT)
        {
            switch (TT)
            {
                case SNCurveDefinition.AGMA:
                    // AGMA bending has four ranges: 2.7 below 1e3, two power-law slopes meeting at
                    // 3e6, and 0.80 from 1e10 onward. Each boundary is continuous to about two
                    // decimal places.
                    if (P < 1e3) return 2.7;
                    else if (P < 3e6) return 6.1514 * Math.Pow(P, -.1192);
                    else if (P < 1e10) return 1.683 * Math.Pow(P, -0.0323);
                    else return 0.80;
                case SNCurveDefinition.Gleason:
                    // 4.62559 is the sloped formula evaluated at 1e3: 10^(log10(6000) / 5.68).
                    if (P < 1e3)
                        return 4.62559;
                    else if (P > 6e6)
                        return 1.0;
                    else
                        return Math.Pow(10, Math.Log10(6e6 / P) / 5.68);
                default:
                    throw new InvalidOperationException("This method is used when creating Gleason and AGMA SN curves. Should not be called from any other SNCurveDefinition Type");
            }
        }

        /// <summary>
        /// Ratio of the S/N curve stress at <paramref name="P"/> to the allowable bending stress
        /// </summary>
        public double ZWGT(double P)
        {
            return IXMT(P, FailureModes.BendingStrength) / BBO;
        }



        /// <inheritdoc/>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var e in base.invalidReportableProperties)
                    yield return e;
                yield return () => NCV;
                yield return () => OCV;
                // The allowable stresses appear in this list only under 'Custom', where their
                // values are derived from the curves.
                if (CCMT == SNCurveDefinition.Custom)
                {
                    yield return () => BBO;
                    yield return () => NBO;
                }
                yield return () => DXMT;
                yield return () => UXMT;
            }
        }

        #region Internals
        /// <summary>
        /// Private backing field for BBO
        /// </summary>
        [BJV("AllowableBendingStress")]
        double allowableBendingStress = 206.846e6;
        /// <summary>
        /// Private backing field for NBO
        /// </summary>
        [BJV("AllowableContactStress")]
        double allowableContactStress = 1.723718e9;
        /// <summary>
        /// Private backing field for <see cref="CCMT"/>
        /// </summary>
        [BJV("MaterialRatingType")]
        SNCurveDefinition snCurveDefinition = SNCurveDefinition.Gleason;
        #endregion
    }
}
