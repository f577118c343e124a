/*
 * Holds the case-hardening inputs for a finite element analysis and derives through-depth profiles
 * from them: hardness, residual strain, residual stress, critical stress and fatigue sensitivity.
 * Depth is handled as a ratio of the active hardness calculator's WT, and RXXT and ToDepth convert
 * between ratio and depth. AXXT picks one of four hardness calculators from PFXT. The hardness it
 * gives drives LFXT, CalculateResidualStress and VXXT. Every public setter stores its value and
 * then calls MSW, as do the handlers wired to the two material objects. The three UI overrides
 * hide, invalidate or lock properties according to the chosen methods and switches.
 */
using CALLEMEX.MathUtility;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// The defaults below are the values a new instance starts with; getters may override them
    /// depending on the chosen methods and switches.
    /// </summary>
    [Description("Case Hardening Properties For FE Analysis")]
    public sealed class ETM : DYO<ETM>
    {
        #region Fields

        [BJV("HardnessProfileCalculationMethod")]
        private HardnessProfileCalculationMethod hardnessProfileCalculationMethod;

        [BJV("CaseDepth")]
        private double caseDepth = 0.0012;

        [BJV("EffectiveCaseDepth")]
        private double effectiveCaseDepth = 0.00068;

        /// <summary>
        /// The default equals the 550 threshold that LFXT and HardnessDifferenceFromThreshold test
        /// against, so by default LFXT takes its shortcut.
        /// </summary>
        [BJV("HardnessAtEffectiveCaseDepth")]
        private double hardnessAtEffectiveCaseDepth = 550.0;

        [BJV("ResidualStressCalculationMethod")]
        private ResidualStressCalculationMethod residualStressCalculationMethod;

        [BJV("ShotPeeningDepth")]
        private double shotPeeningDepth = 0.0002;

        [BJV("ShotPeeningFactor")]
        private double shotPeeningFactor = 1.36;

        [BJV("IncludeResidualStresses")]
        private bool includeResidualStresses = true;

        [BJV("IncludeShotPeening")]
        private bool includeShotPeening = false;

        [BJV("IncludeFindleyAnalysis")]
        private bool includeFindleyAnalysis = true;

        [BJV("IgnoreResidualStressesBelowEffectiveCaseDepth")]
        private bool ignoreResidualStressesBelowEffectiveCaseDepth = true;

        [BJV("HeatTreatmentType")]
        private HeatTreatmentType heatTreatmentType;

        /// <summary>
        /// Stored strains are read back through GXXT and DXXT, which return 0 while residual
        /// stresses are excluded.
        /// </summary>
        [BJV("StrainAtSurface")]
        private double strainAtSurface = 0.000833;

        [BJV("StrainAtMidCaseDepth")]
        private double strainAtMidCaseDepth = 0.00114;

        /// <summary>
        /// Assigned only through the private UXXT and MXXT setters, which also attach the change
        /// handlers and point each material back to this instance.
        /// </summary>
        private QTM surfaceMaterialProperties;

        private QTM coreMaterialProperties;
        #endregion

        #region Constructors

        /// <summary>
        /// Goes through the property setters rather than the fields, so both materials get their
        /// change handlers and their ResidualStressInputMethod link from the start.
        /// </summary>
        public ETM()
        {
            this.UXXT = new QTM(1.09e9, 1, 720);
            this.MXXT = new QTM(4.9e8, 0.3, 445);
        }
        #endregion

        #region Properties

        public HardnessProfileCalculationMethod PFXT
        {
            get
            {
                return this.hardnessProfileCalculationMethod;
            }

            set
            {
                this.hardnessProfileCalculationMethod = value;
                MSW();
            }
        }

        public ResidualStressCalculationMethod NFXT {
            get
            {
                return this.residualStressCalculationMethod;
            }

            set
            {
                this.residualStressCalculationMethod = value;
                MSW();
            }
        }
        
        /// <summary>
        /// With the MackAldener hardness method the getter always reports Carburizing, whatever was
        /// stored. readOnlyProperties locks it in that case.
        /// </summary>
        public HeatTreatmentType QDTT
        {
            get
            {
                if (PFXT == HardnessProfileCalculationMethod.MackAldener) return HeatTreatmentType.Carburizing;
                return heatTreatmentType;
            }

            set
            {
                this.heatTreatmentType = value;
                MSW();
            }
        }

        [Description("The total case depth is the normal distance below the surface where the hardness " +
            "becomes equal to the hardness of the core material.")]
        public double OFXT
        {
            get
            {
                return caseDepth;
            }

            set
            {
                // Zero counts as invalid as well as negative values. The message appends the name
                // taken from SCV.SD.
                if (value <= 0) throw new ArgumentException("Total Case Depth must be greater than 0 " +
                    ((GFV)SCV.SD).QMQG.Name);
                caseDepth = value;
                MSW();
            }
        }

        [Description("The effective case depth is the normal distance below the surface " +
            "where a specified level of hardness is maintained.")]
        public double HZUT
        {
            get
            {
                return effectiveCaseDepth;
            }

            set
            {
                if (value <= 0) throw new ArgumentException("Effective Case Depth must be greater than 0 " +
                    ((GFV)SCV.SD).QMQG.Name);
                effectiveCaseDepth = value;
                MSW();
            }
        }

        /// <summary>
        /// With the Lang hardness method this always reads 550, ignoring the stored value.
        /// readOnlyProperties marks it read-only then.
        /// </summary>
        public double VFXT
        {
            get
            {
                if (this.PFXT == HardnessProfileCalculationMethod.Lang)
                    return 550.0;

                return this.hardnessAtEffectiveCaseDepth;
            }

            set
            {
                this.hardnessAtEffectiveCaseDepth = value;
                MSW();
            }
        }

        /// <summary>
        /// Finds the depth where the profile hardness equals 550. If the hardness at effective case
        /// depth is already 550 (always true for Lang) and the method isn't MackAldener, that depth
        /// is HZUT by definition and no solve is done.
        /// </summary>
        public double LFXT
        {
            get {
                if (this.VFXT == 550.0 && PFXT != HardnessProfileCalculationMethod.MackAldener)
                    return this.HZUT;

                // Searches depth ratios in [0, 1] for a zero of 550 minus profile hardness, with
                // tolerances of 1e-9. A crossing beyond the WT depth can't be found.
                IRN solver = new IRN(new CRN(HardnessDifferenceFromThreshold), new DoubleRange(0, 1), 1E-9, 1E-9);
                double root = solver.FU();
                // A NaN root, meaning no crossing was found, is reported as depth 0 rather than
                // propagated.
                if (double.IsNaN(root)) return 0;
                else return this.ToDepth(root);
            }
        }

        /// <summary>
        /// Positive where the profile is softer than 550 and negative where it is harder; the extra
        /// args are unused.
        /// </summary>
        private double HardnessDifferenceFromThreshold(double depthRatio, params object[] args)
        { return (550.0 - this.AXXT.OT(depthRatio)); }

        [Description("Currently, shot peening factor is applied to the whole surface. This option should not be " +
            "used if only gear fillets are shot peened.")]
        public bool YFXT
        {
            get
            {
                return this.includeShotPeening;
            }

            set
            {
                this.includeShotPeening = value;
                this.MSW();
            }
        }

        /// <summary>
        /// Reads 0 while shot peening is off. ShotPeeningScale then never applies the factor,
        /// because a depth must be below this value to be scaled.
        /// </summary>
        [Description("This should be the average shot peening depth on gear flanks.")]
        public double BFXT
        {
            get
            {
                if (!this.YFXT)
                    return 0;

                return this.shotPeeningDepth;
            }

            set
            {
                if (value <= 0) throw new ArgumentException("Shot Peening Depth must be greater than 0 " +
                    ((GFV)SCV.SD).QMQG.Name);
                this.shotPeeningDepth = value;
                MSW();
            }
        }

        /// <summary>
        /// Reads 1 while shot peening is off, so the scale stays neutral even if it were applied.
        /// </summary>
        [Description("This factor is used to scale calculated residual stress in surface volume " +
            "affected by the shot peening.")]
        public double ZFXT
        {
            get
            {
                if (!this.YFXT)
                    return 1;

                return this.shotPeeningFactor;
            }

            set
            {
                this.shotPeeningFactor = value;
                this.MSW();
            }
        }

        public bool SFXT
        {
            get
            {
                return this.includeResidualStresses;
            }

            set
            {
                this.includeResidualStresses = value;
                this.MSW();
            }
        }

        public bool HXXT
        {
            get
            {
                return this.includeFindleyAnalysis;
            }

            set
            {
                this.includeFindleyAnalysis = value;
                this.MSW();
            }
        }

        public bool TXXT
        {
            get
            {
                return this.ignoreResidualStressesBelowEffectiveCaseDepth;
            }

            set
            {
                this.ignoreResidualStressesBelowEffectiveCaseDepth = value;
                this.MSW();
            }
        }

        public double GXXT
        {
            get
            {
                if (!this.SFXT)
                    return 0;

                return this.strainAtSurface;
            } set
            {
                this.strainAtSurface = value;
                MSW();
            }
        }

        public double DXXT
        {
            get
            {
                if (!this.SFXT)
                    return 0;

                return this.strainAtMidCaseDepth;
            }

            set
            {
                this.strainAtMidCaseDepth = value;
                MSW();
            }
        }

        /// <summary>
        /// The setter hands the old and new values and the change handler to SSO.P. It then sets
        /// the material's ResidualStressInputMethod to this instance, so the new object must not be
        /// null.
        /// </summary>
        [BJV("SurfaceMaterialProperties")]
        public QTM UXXT
        {
            get
            {
                return this.surfaceMaterialProperties;
            }

            private set
            {
                SSO.P<QTM>(value, ref this.surfaceMaterialProperties, this.OnSurfaceMaterialPropertiesChanged);
                this.surfaceMaterialProperties.ResidualStressInputMethod = this;
            }
        }

        [BJV("CoreMaterialProperties")]
        public QTM MXXT
        {
            get
            {
                return this.coreMaterialProperties;
            }

            private set
            {
                SSO.P<QTM>(value, ref this.coreMaterialProperties, this.OnCoreMaterialPropertiesChanged);
                this.coreMaterialProperties.ResidualStressInputMethod = this;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Residual strain at depth ratio P. It is 0 past ratio 1 and uses two polynomial branches
        /// split at 0.5. With pSquared equal to P·P, P = 0 gives GXXT, and both branches give DXXT
        /// at P = 0.5. The second branch gives 1 − 6 + 9 − 4 = 0 at P = 1, so the curve meets the
        /// zero used past 1.
        /// </summary>
        public double EXXT(double P)
        {
            if (P > 1)
                return 0;

            double pSquared = KWP.RT(P);
            if (P < 0.5)
                return GXXT + 4 * (DXXT - GXXT) * (P - pSquared);
            else
                return -4 * DXXT * (1 - 6 * P + 9 * pSquared - 4 * pSquared * P);
        }

        /// <summary>
        /// Residual stress at depth ratio P, passed through the converter from SCV.MU before it is
        /// returned.
        /// </summary>
        public double JXXT(double P)
        {
            KFV converter = SCV.MU.TPQG;
            return converter.RXY(this.CalculateResidualStress(P));
        }

        /// <summary>
        /// Estimates residual stress from how much harder the profile is than the core at this
        /// depth ratio, using one rule per heat treatment type from QDTT.
        /// </summary>
        private double CalculateResidualStress(double depthRatio)
        {
            double hardness = this.AXXT.OT(depthRatio);
            double hardnessDifference;
            switch (QDTT)
            {
                case HeatTreatmentType.Carburizing:
                    // Below the effective case depth, stress is cut to zero only when the ignore
                    // option is on.
                    if (this.TXXT && depthRatio > 1)
                        return 0;

                    // Example: a difference of 200 gives −250. A difference of 400 takes the next
                    // line: 0.2857·400 − 460 ≈ −345.7. At 300 the branches give −375 and ≈ −374.3,
                    // so the switch is nearly continuous.
                    hardnessDifference = hardness - this.MXXT.Hardness;
                    if (hardnessDifference <= 300)
                        return -1.25 * hardnessDifference;

                    return 0.2857 * hardnessDifference - 460.0;
                // Nitriding has no ignore option. Above a 300 difference the stress is a flat −500
                // inside the effective case and 0 beyond it. Example: a difference of 300 gives
                // about −500.1.
                case HeatTreatmentType.Nitriding:
                    hardnessDifference = hardness - this.MXXT.Hardness;
                    if (hardnessDifference <= 300)
                        return -1.667 * hardnessDifference;

                    if (depthRatio < 1)
                        return -500;

                    return 0;
                // Zero from the effective case depth on. Inside it, a difference of 0 gives −3.94,
                // and each extra hardness unit multiplies the magnitude by 1.01.
                case HeatTreatmentType.InductionOrFlame:
                    if (depthRatio >= 1)
                        return 0;

                    return -3.94 * System.Math.Pow(1.01, hardness - this.MXXT.Hardness);
                default:
                    // Any other type reaches the exception built by JMV.EG rather than a default
                    // stress.
                    throw JMV.EG<HeatTreatmentType>(this.QDTT);
            }
        }

        /// <summary>
        /// Converts a depth to a ratio of the active calculator's WT; ToDepth below is its inverse.
        /// </summary>
        public double RXXT(double P)
        {
            return P / this.AXXT.WT;
        }

        private double ToDepth(double depthRatio)
        {
            return depthRatio * this.AXXT.WT;
        }

        /// <summary>
        /// Multiplies by ZFXT only for depths strictly shallower than BFXT. With both at their
        /// defaults, 0.0001 gives 1.36 and 0.0002 gives 1.
        /// </summary>
        private double ShotPeeningScale(double depth)
        {
            if (depth < BFXT)
                return ZFXT;
            else
                return 1;
        }

        /// <summary>
        /// Blends core and surface critical stress linearly by P, so 0 gives core and 1 gives
        /// surface, then applies the shot peening scale for depth TT.
        /// </summary>
        public double FXXT(double P, double TT)
        {
            return ((MXXT.CriticalStress * (1 - P) + P * UXXT.CriticalStress) * ShotPeeningScale(TT));
        }

        /// <summary>
        /// The same linear core-to-surface blend as FXXT, for fatigue sensitivity to normal stress,
        /// without shot peening scaling.
        /// </summary>
        public double XXXT(double P)
        {
            return (MXXT.FatigueSensitivityToNormalStress * (1 - P) + P * UXXT.FatigueSensitivityToNormalStress);
        }

        /// <summary>
        /// The calculator used by every hardness lookup in this class. An unrecognised method
        /// reaches the exception from JMV.EG.
        /// </summary>
        public VHM AXXT
        {
            get
            {
                switch (PFXT)
                {
                    case HardnessProfileCalculationMethod.MackAldener:
                        return this.MackAldenerCalculator;
                    case HardnessProfileCalculationMethod.Tobe:
                        return this.TobeCalculator;
                    case HardnessProfileCalculationMethod.Lang:
                        return this.LangCalculator;
                    case HardnessProfileCalculationMethod.Thomas:
                        return this.ThomasCalculator;
                    default:
                        throw JMV.EG<HardnessProfileCalculationMethod>(this.PFXT);
                }
            }
        }

        /// <summary>
        /// Each calculator is requested from base.CMG under a fixed key, with a factory method from
        /// the end of this class passed in.
        /// </summary>
        private YHM MackAldenerCalculator => base.CMG.LT<YHM>("MackAldenerHardnessProfileCalculator", 
            new Func<YHM>(CreateMackAldenerCalculator));

        private HTM TobeCalculator => base.CMG.LT<HTM>("TobeHardnessProfileCalculator",
            new Func<HTM>(this.CreateTobeCalculator));

        private LHM LangCalculator => base.CMG.LT<LHM>("LangHardnessProfileCalculator",
            new Func<LHM>(this.CreateLangCalculator));

        private ZHM ThomasCalculator => base.CMG.LT<ZHM>("ThomasHardnessProfileCalculator",
            new Func<ZHM>(this.CreateThomasCalculator));

        public double VXXT(double P)
        {
            return this.AXXT.NT(P);
        }
        #endregion

        #region Methods For Describing What And How Properties Are Visible On The UI

        /// <summary>
        /// Each nested VUV.AT call takes the list built so far, a condition and property selectors.
        /// Shot peening depth and factor are listed when shot peening is off, and both strains when
        /// residual stresses are off.
        /// </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> hiddenReportableProperties
        {
            get
            {
                return VUV.AT<System.Linq.Expressions.Expression<GXL>>(
                    VUV.AT<System.Linq.Expressions.Expression<GXL>>(base.hiddenReportableProperties,
                    !this.YFXT, () => this.BFXT, () => this.ZFXT),
                    !this.SFXT, () => this.GXXT, () => this.DXXT);
            }
        }

        /// <summary>
        /// Built innermost out. The residual-stress method, ignore option and shot-peening switch
        /// depend on SFXT. VFXT and HZUT go with MackAldener, OFXT with other methods, and TXXT
        /// unless the Lang residual method is used on carburizing. The strains go with the Lang
        /// residual method, and QDTT when neither method is Lang. All hardness and material inputs
        /// go when neither Findley analysis nor residual stresses are on.
        /// </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                return VUV.AT<System.Linq.Expressions.Expression<GXL>>(
                    VUV.AT<System.Linq.Expressions.Expression<GXL>>(
                        VUV.AT<System.Linq.Expressions.Expression<GXL>>(
                            VUV.AT<System.Linq.Expressions.Expression<GXL>>(
                                VUV.AT<System.Linq.Expressions.Expression<GXL>>(
                                    VUV.AT<System.Linq.Expressions.Expression<GXL>>(
                                        VUV.AT<System.Linq.Expressions.Expression<GXL>>(base.invalidReportableProperties,
                                        !this.SFXT, () => this.NFXT, () => this.TXXT, () => this.YFXT), this.PFXT == HardnessProfileCalculationMethod.MackAldener,
                                        () => this.VFXT, () => this.HZUT), this.PFXT != HardnessProfileCalculationMethod.MackAldener,
                                        () => this.OFXT), this.NFXT != ResidualStressCalculationMethod.Lang || this.QDTT != HeatTreatmentType.Carburizing,
                                        () => this.TXXT),
                                    this.NFXT == ResidualStressCalculationMethod.Lang,
                                     () => this.DXXT, () => this.GXXT), 
                                 this.NFXT != ResidualStressCalculationMethod.Lang && this.PFXT != HardnessProfileCalculationMethod.Lang,
                                 () => this.QDTT), 
                            !this.HXXT && !this.SFXT,
                            () => this.PFXT, () => this.OFXT, () => this.HZUT, () => this.VFXT, () => this.QDTT, () => this.MXXT, () => this.UXXT);
            }
        }

        /// <summary>
        /// Lists the two properties whose getters ignore their stored values: VFXT under Lang and
        /// QDTT under MackAldener.
        /// </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> readOnlyProperties
        {
            get
            {
                return VUV.AT<System.Linq.Expressions.Expression<GXL>>(
                    VUV.AT<System.Linq.Expressions.Expression<GXL>>(base.readOnlyProperties,
                    this.PFXT == HardnessProfileCalculationMethod.Lang, () => this.VFXT), 
                    this.PFXT == HardnessProfileCalculationMethod.MackAldener, 
                    () => this.QDTT);
            }
        }

        #endregion

        #region Implementing INotifyPropertyChanged
        /// <summary>
        /// Registered through SSO.P in the UXXT setter, so edits inside the surface material reach
        /// MSW like edits to this object.
        /// </summary>
        private void OnSurfaceMaterialPropertiesChanged(object sender, EventArgs e)
        {
            this.MSW();
        }

        private void OnCoreMaterialPropertiesChanged(object sender, EventArgs e)
        {
            MSW();
        }

        /// <summary>
        /// Each factory reads current surface and core hardness plus the depth inputs its method
        /// uses: total case depth for MackAldener, effective case depth for the others, and VFXT or
        /// QDTT as shown.
        /// </summary>
        private YHM CreateMackAldenerCalculator()
        {
            return new YHM(UXXT.Hardness, MXXT.Hardness, OFXT);
        }

        private HTM CreateTobeCalculator()
        {
            return new HTM(UXXT.Hardness, MXXT.Hardness, HZUT, VFXT);
        }

        private LHM CreateLangCalculator()
        {
            return new LHM(UXXT.Hardness, MXXT.Hardness, HZUT, QDTT);
        }

        private ZHM CreateThomasCalculator()
        {
            return new ZHM(UXXT.Hardness, MXXT.Hardness, HZUT, VFXT);
        }
        #endregion
    }
}
