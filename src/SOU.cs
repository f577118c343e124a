/*
 * Computes geometry, tooth thickness, bending and durability factors, drawing points and
 * cutter-setup tables for one gear of a bevel mesh, reading its inputs from RIV, CMUT, QTGT and
 * the mate EPGT. When VRL is false, the section positions come from the mate's values through
 * CMUT.TICT, so both gears of a mesh are evaluated together. Costly results are written to Cache
 * under string keys and recomputed only when Cache.FT returns false. Rack points from QYCT are
 * rolled by MMKT into 2-D drawings and 3-D grids, and numbered equation arrays chain across this
 * gear, CMUT.EIGT and CMUT.QIGT.
 */
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CALLEMEX
{
    /// <summary> 
    /// AGMA 2005-D03, Design Manual for Bevel Gears
    /// </summary>
    [Description("Bevel Meshed Gear Design")]
    public abstract class SOU : WVU
    {
        /// <summary>
        /// Hands both designs to the base class. SOU declares no fields of its own, and the typed
        /// properties below recast what the base already holds.
        /// </summary>
        protected SOU(
          XOU meshDesign,
          YOU gearDesign)
          : base(meshDesign, gearDesign)
        {
        }

        /// <summary>
        /// A constant 8 that does not depend on any design data.
        /// </summary>
        public int SVCT
        {
            get
            {
                return 8;
            }
        }

        /// <summary>
        /// Re-exposes base.RIV as YOU. The cast throws InvalidCastException if the base holds some
        /// other type, and the same applies to CMUT, QTGT and EPGT below.
        /// </summary>
        public YOU RIV
        {
            get
            {
                return (YOU)base.RIV;
            }
        }

        public XOU CMUT
        {
            get
            {
                return (XOU)base.CMUT;
            }
        }

        public AGMAGleasonConicalGearSetDesign QTGT
        {
            get
            {
                return (AGMAGleasonConicalGearSetDesign)base.QTGT;
            }
        }

        /// <summary>
        /// The mate gear. Many properties below (RLCT, WDKT, KLCT, TYDT, MYCT) read from it, so
        /// both gears must be built before any of these values are requested.
        /// </summary>
        public SOU EPGT
        {
            get
            {
                return (SOU)base.EPGT;
            }
        }

        /// <summary>
        /// Takes the gap between RIV.TOCT and WDKT and scales it by cos(RIV.GQL). With TOCT 0.06,
        /// WDKT 0.05 and GQL 30°, this gives 0.01·0.866 = 0.00866.
        /// </summary>
        public override double AKL
        {
            get
            {
                return (this.RIV.TOCT - this.WDKT) * Math.Cos(this.RIV.GQL);
            }
        }

        /// <summary>
        /// Validation runs in a fixed order: the base check comes first, then the PT test on FVKT.
        /// Only when both pass is the TT/NT chain on FVKT run.
        /// </summary>
        protected override bool LUL(FXL context)
        {
            if (!base.LUL(context))
                return false;
            // A true result from this chained test rejects the design before the second chain on
            // FVKT is reached.
            if (PXL.P<SOU, double>(context, this, x => x.FVKT).PT<double>(x => x.IGFT, 1.0))
                return false;
            PXL.TT<SOU, double>(context, this, x => x.FVKT).NT<double>(x => x.IGFT, 0.0);
            return true;
        }

        /// <summary>
        /// NAGT gears map CMUT.WACT through CMUT.TICT first; other gears pass WACT unchanged.
        /// Either value then goes to RIV.EUL.
        /// </summary>
        public override double PQL
        {
            get
            {
                double diameter = this.NAGT ? this.CMUT.TICT(this.CMUT.WACT) : this.CMUT.WACT;
                return this.RIV.EUL(diameter);
            }
        }

        /// <summary>
        /// Scales the Mean-section position WDKT by sin(GQL). For example, WDKT 0.05 with GQL 30°
        /// gives 0.025.
        /// </summary>
        public override double VJL
        {
            get
            {
                return this.WDKT * Math.Sin(this.GQL);
            }
        }


        #region Section Specific Values

        /// <summary>
        /// The getter and setter are inverses through RIV.GOCT. Setting v stores FACT − v, so
        /// reading back returns v as long as FACT has not changed. For example, with FACT 0.01,
        /// setting 0.004 stores 0.006.
        /// </summary>
        public double HLCT
        {
            get
            {
                double value = this.FACT - this.RIV.GOCT;
                return value;
            }
            set
            {
                this.RIV.GOCT = this.FACT - value;
            }
        }

        /// <summary>
        /// Selects the RIV.LOCT value for a section: Mean uses MLCT, Outer uses DLCT and Inner uses
        /// QLCT. Any other enum value throws, and AMKT and RMKT depend on this.
        /// </summary>
        private double SectionAddendum(
          Sections section)
        {
            if (section == Sections.Mean)
                return this.MLCT;
            if (section == Sections.Outer)
                return this.DLCT;
            if (section == Sections.Inner)
                return this.QLCT;
            throw new InvalidOperationException("Can't calculate. ");
        }

        /// <summary>
        /// The RIV.WOCT counterpart of SectionAddendum. It follows the same section mapping (ELCT,
        /// ULCT, JLCT) and throws for any other value. FormPoint reads it for the fillet depth.
        /// </summary>
        private double SectionDedendum(
          Sections section)
        {
            if (section == Sections.Mean)
                return this.ELCT;
            if (section == Sections.Outer)
                return this.ULCT;
            if (section == Sections.Inner)
                return this.JLCT;
            throw new InvalidOperationException("Bad. ");
        }

        /// <summary>
        /// The six properties below apply the two functions RIV.LOCT and RIV.WOCT at three
        /// positions: RLCT (Outer), WDKT (Mean) and KLCT (Inner). ProjectPoint picks the LOCT or
        /// WOCT pair by the sign of a point's ROA.
        /// </summary>
        public double DLCT
        {
            get
            {
                return this.RIV.LOCT(this.RLCT);
            }
        }

        public double ULCT
        {
            get
            {
                return this.RIV.WOCT(this.RLCT);
            }
        }

        public double MLCT
        {
            get
            {
                return this.RIV.LOCT(this.WDKT);
            }
        }

        public double ELCT
        {
            get
            {
                return this.RIV.WOCT(this.WDKT);
            }
        }

        public double JLCT
        {
            get
            {
                return this.RIV.WOCT(this.KLCT);
            }
        }

        public double QLCT
        {
            get
            {
                return this.RIV.LOCT(this.KLCT);
            }
        }


        /// <summary>
        /// When VRL is set, the value comes straight from CMUT.YACT. Otherwise the mate's own RLCT
        /// is passed through CMUT.TICT, so this gear's Outer, Mean and Inner positions follow its
        /// mate's.
        /// </summary>
        public double RLCT
        {
            get
            {
                if (this.VRL)
                    return this.CMUT.YACT;
                return this.CMUT.TICT(this.EPGT.RLCT);
            }
        }


        /// <summary>
        /// The Mean position. It uses the same VRL rule as RLCT, with CMUT.WACT, and feeds MLCT,
        /// ELCT, VJL, OLCT, VLCT and the Mean branch of OMKT.
        /// </summary>
        public double WDKT
        {
            get
            {
                if (this.VRL)
                    return this.CMUT.WACT;
                return this.CMUT.TICT(this.EPGT.WDKT);
            }
        }

        /// <summary>
        /// The Inner position. It uses the same VRL rule, with CMUT.BACT, and is read only by the
        /// Inner addendum and dedendum.
        /// </summary>
        public double KLCT
        {
            get
            {
                if (this.VRL)
                    return this.CMUT.BACT;
                return this.CMUT.TICT(this.EPGT.KLCT);
            }
        }
        #endregion
        #region Masta Base Methods
        /// <summary>
        /// A virtual hook that returns CLCT by default. GWCT and ProfileOffset read thickness
        /// through VUL, so an override shifts the theta range and every J and Q value built on it.
        /// </summary>
        public virtual double VUL
        {
            get
            {
                return this.CLCT;
            }
        }
        #endregion
        #region Tooth thickness specifc

        /// <summary>
        /// RIV.KOCT evaluated at CMUT.WACT. The thickness properties that follow use RIV functions
        /// at either WACT (Mean) or YACT.
        /// </summary>
        public double CLCT
        {
            get
            {
                double thickness = this.RIV.KOCT(this.CMUT.WACT);
                return thickness;
            }
        }

        public double FLCT
        {
            get
            {
                double thickness = this.RIV.QOCT(this.CMUT.YACT);
                return thickness;
            }
        }

        public double XLCT
        {
            get
            {
                double thickness = this.RIV.COCT(this.CMUT.WACT);
                return thickness;
            }
        }

        /// <summary>
        /// Transverse Chordal tooth thickness at the mean.
        /// </summary>
        public double ALCT
        {
            // Converts ILCT by dividing it by cos(QTGT.KDL). For example, 0.008 at 35° becomes
            // 0.008/0.819 ≈ 0.00977. TransverseThickness uses this for the Mean section.
            get
            {
                return this.ILCT / Math.Cos(this.QTGT.KDL);
            }
        }

        /// <summary>
        /// Normal chordal thickness at the Mean of Contact. Backlash already included. 
        /// </summary>
        [SFL("Normal Chordal Thickness at Mean of Contact", "t<sub>nc</sub> | T<sub>nc</sub>", MeasurementType.LengthShort, new UVL[] { })]
        [Description("Includes backlash. See e.g. AGMA 2005-D03 p26.")]
        public double ILCT
        {
            // RIV.OOCT at CMUT.WACT. NLCT applies the same function at CMUT.YACT.
            get
            {
                double thickness = this.RIV.OOCT(this.CMUT.WACT);
                return thickness;
            }
        }

        /// <summary>
        /// NLCT divided by cos(CMUT.EICT). TransverseThickness uses this for the Outer section, so
        /// RMKT and FormPoint for Outer depend on it.
        /// </summary>
        public double PLCT
        {
            get
            {
                return this.NLCT / Math.Cos(this.CMUT.EICT);
            }
        }

        public double NLCT
        {
            get
            {
                double thickness = this.RIV.OOCT(this.CMUT.YACT);
                return thickness;
            }
        }

        /// <summary>
        /// Both correction terms scale with |FPCT|. For zero FPCT, with nonzero WDKT and tan(GQL),
        /// the result reduces to QPCT·tan(KDL): QPCT 0.01 at 35° gives 0.0070. NAGT gears add
        /// offsetTerm and other gears subtract it, while cosineTerm is always subtracted.
        /// </summary>
        public double OLCT
        {
            get
            {
                double offsetTerm = Math.Abs(this.CMUT.FPCT) * Math.Sin(this.CMUT.QTGT.PressureAngle) * Math.Tan(this.CMUT.QTGT.KDL) / (this.WDKT * Math.Tan(this.GQL));
                double cosineTerm = Math.Abs(this.CMUT.FPCT) * Math.Cos(this.CMUT.QTGT.PressureAngle) / (this.WDKT * Math.Cos(this.CMUT.QTGT.KDL));
                if (this.NAGT)
                    return this.CMUT.QPCT * (Math.Tan(this.CMUT.QTGT.KDL) + offsetTerm - cosineTerm);
                return this.CMUT.QPCT * (Math.Tan(this.CMUT.QTGT.KDL) - offsetTerm - cosineTerm);
            }
        }

        /// <summary>
        /// Follows the same NAGT sign rule as OLCT. Unlike OLCT, the FPCT term keeps its sign here.
        /// With FPCT 0 and a 20° pressure angle, QPCT 0.01 gives 0.00342.
        /// </summary>
        public double VLCT
        {
            get
            {
                double offsetTerm = this.CMUT.FPCT / (this.WDKT * Math.Tan(this.GQL));
                if (this.NAGT)
                    return this.CMUT.QPCT * (Math.Sin(this.CMUT.QTGT.PressureAngle) + offsetTerm);
                return this.CMUT.QPCT * (Math.Sin(this.CMUT.QTGT.PressureAngle) - offsetTerm);
            }
        }

        public double LLCT
        {
            get
            {
                return this.VLCT;
            }
        }

        /// <summary>
        /// The length of the vector (OLCT, VLCT). For example, components 3 and 4 give 5.
        /// </summary>
        public double AWGT
        {
            get
            {
                return Math.Sqrt(this.OLCT * this.OLCT + this.VLCT * this.VLCT);
            }
        }

        public double WLCT
        {
            get
            {
                return this.AWGT;
            }
        }
        #endregion
        #region Built-in Pinion

        /// <summary>
        /// Math.Atan of VLCT/OLCT, so the result stays in (−π/2, π/2) and the quadrant is lost. A
        /// zero OLCT gives ±π/2 through an infinite ratio, and both components zero give NaN.
        /// </summary>
        public double XLGT
        {
            get
            {
                return Math.Atan(this.VLCT / this.OLCT);
            }
        }

        /// <summary>
        /// Math.Abs keeps the factor positive whatever the sign of sin(XLGT + ZLGT). A zero sine
        /// gives infinity.
        /// </summary>
        public double IWGT
        {
            get
            {
                return Math.Abs(6.0 * this.CMUT.LLGT * this.CMUT.BLGT / (Math.PI * GBO * Math.Sin(this.XLGT + this.CMUT.ZLGT)));
            }
        }

        /// <summary>
        /// Returns IWGT. MDL adds it to the reported properties only when QTGT.GTL is true.
        /// </summary>
        [SFL("Distance Factor", "C10", MeasurementType.Number, new UVL[] { })]
        public double PWGT
        {
            get
            {
                return this.IWGT;
            }
        }
        #endregion


        #region Geometry Factors
        /// <summary>
        /// meters
        /// </summary>
        public double YLCT
        {
            get
            {
                // Half of RIV.JEL times CMUT.QIGT.WDKT, over cos(GQL)·QTGT.GXCT. For example, JEL
                // 0.1, QIGT.WDKT 0.05, GQL 30° and GXCT 0.1 give 0.0025/0.0866 ≈ 0.0289.
                return 0.5 * this.RIV.JEL * this.CMUT.QIGT.WDKT / (Math.Cos(this.GQL) * this.QTGT.GXCT);
            }
        }
        
        /// <summary>
        /// Divides YLCT by cos²(KDL). At KDL 35°, cos² is 0.671, so 0.0289 becomes about 0.0431.
        /// BLCT is also the divisor that turns a position into an angle in the profile functions.
        /// </summary>
        public double BLCT
        {
            get
            {
                return this.YLCT / (Math.Cos(this.QTGT.KDL) * Math.Cos(this.QTGT.KDL));
            }
        }
        
        /// <summary>
        /// meters
        /// </summary>
        public double ZLCT
        {
            // BLCT times cos(pressure angle). At 20°, 0.0431 becomes about 0.0405.
            get
            {
                return this.BLCT * Math.Cos(this.QTGT.PressureAngle);
            }
        }
        
        /// <summary>
        /// Get  cone distance from apex to the point where the tangent plane touches the cutter
        /// This is used to calculate DeltaRho which is used to calculate zones
        /// Center point till Rack meters
        /// Xsi
        /// </summary>
        public double SLCT
        {
            // NWGT and TYDT take sqrt(SLCT² − ZLCT²), which is NaN whenever |SLCT| < |ZLCT|.
            get { return this.BLCT + this.MLCT; }
        }

        /// <summary>
        /// meters
        /// </summary>
        public double NWGT
        {
            // Stored under "DeltaRho" and computed only when Cache.FT returns false. The class
            // writes this entry but never removes it.
            get
            {
                double deltaRho;
                if (!this.Cache.FT("DeltaRho", out deltaRho))
                {
                    deltaRho = Math.Sqrt(this.SLCT * this.SLCT - this.ZLCT * this.ZLCT) - this.BLCT * Math.Sin(this.QTGT.PressureAngle);
                    this.Cache["DeltaRho"] = deltaRho;
                }
                return deltaRho;
            }
        }

        /// <summary>
        /// Concave selects CMUT.BICT. Every other flank, including Worst, selects CMUT.ZICT.
        /// </summary>
        public double HWCT(
          ConicalFlanks flank)
        {
            double value = flank == ConicalFlanks.Concave ? this.CMUT.BICT : this.CMUT.ZICT;
            return value;
        }

        /// <summary>
        /// Uses the same split as HWCT: Concave takes CMUT.TPCT, and anything else takes CMUT.GPCT.
        /// </summary>
        public double TWCT(
          ConicalFlanks flank)
        {
            double value = flank == ConicalFlanks.Concave ? this.CMUT.TPCT : this.CMUT.GPCT;
            return value;
        }

        /// <summary>
        /// The square root uses the mate's SLCT and ZLCT. By NWGT's formula, it equals the mate's
        /// NWGT plus the mate's BLCT times the sine of the mate's pressure angle.
        /// </summary>
        public double TYDT(
          ConicalFlanks flank)
        {
            return Math.Atan((this.HWCT(flank) + this.CMUT.SPCT * Math.Sin(this.QTGT.PressureAngle) - Math.Sqrt(this.EPGT.SLCT * this.EPGT.SLCT - this.EPGT.ZLCT * this.EPGT.ZLCT)) / this.ZLCT);
        }

        /// <summary>
        /// Combines half of VUL over BLCT with XBP.NU of TYDT and XBP.NU of the pressure angle.
        /// DWCT subtracts this from TYDT.
        /// </summary>
        public double GWCT(
          ConicalFlanks flank)
        {
            return 0.5 * this.VUL / this.BLCT - XBP.NU(this.TYDT(flank)) + XBP.NU(this.QTGT.PressureAngle);
        }

        public double DWCT(
          ConicalFlanks flank)
        {
            return this.TYDT(flank) - this.GWCT(flank);
        }

        /// <summary>
        /// ZLCT divided by cos(DWCT). A DWCT of 0 returns ZLCT itself, and MWCT then subtracts
        /// BLCT.
        /// </summary>
        public double UWCT(
          ConicalFlanks flank)
        {
            return this.ZLCT / Math.Cos(this.DWCT(flank));
        }

        /// <summary>
        /// Feeds both ProfileOrdinate and QXDT, so the flank chain TYDT → GWCT → DWCT → UWCT
        /// reaches every J factor.
        /// </summary>
        public double MWCT(
          ConicalFlanks flank)
        {
            return this.UWCT(flank) - this.BLCT;
        }

        /// <summary>
        /// The edge radius RIV.MBGT is subtracted from ELCT before the division and added back
        /// afterwards. OWCT divides by this value.
        /// </summary>
        [SFL("Minimum Root Fillet Radius", MeasurementType.LengthShort, new UVL[] { })]
        public double EWCT
        {
            get
            {
                double edgeRadius = this.RIV.MBGT;
                return KWP.RT(this.ELCT - edgeRadius) / (this.BLCT + this.ELCT - edgeRadius) + edgeRadius;
            }
        }

        /// <summary>
        /// ELCT less RIV.MBGT. The theta search range extends ReducedDedendum/tan(pressure angle)
        /// past ProfileOffset, and the profile functions rotate a segment of this length.
        /// </summary>
        private double ReducedDedendum
        {
            get
            {
                return this.ELCT - this.RIV.MBGT;
            }
        }

        /// <summary>
        /// For example, VUL 0.01, ELCT 0.005, pressure angle 20° and OUL 0.001 give 0.005 + 0.00182
        /// + 0.001·(1.0642 − 0.3640) ≈ 0.00752. This is the lower end of the theta range.
        /// </summary>
        private double ProfileOffset(
          ConicalFlanks flank)
        {
            return 0.5 * this.VUL + this.ELCT * Math.Tan(this.QTGT.PressureAngle) + this.RIV.OUL(flank) * (1.0 / Math.Cos(this.QTGT.PressureAngle) - Math.Tan(this.QTGT.PressureAngle));
        }

        /// <summary>
        /// minimum theta, meters
        /// </summary>
        public double OWGT(
          ConicalFlanks flank)
        {
            // Concave and Convex return the cached values RWCT and KWCT. Worst throws
            // InvalidEnumArgumentException. Any other value falls through to default and returns
            // 0.
            switch (flank)
            {
                case ConicalFlanks.Concave:
                    return this.RWCT;
                case ConicalFlanks.Convex:
                    return this.KWCT;
                case ConicalFlanks.Worst:
                    throw new InvalidEnumArgumentException("the worst flank is not a valid flank for this method");
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Passes ThetaResidual, wrapped in a CRN, to CWCT for the Concave flank. The range runs
        /// from ProfileOffset(Concave) to that value plus ReducedDedendum/tan(pressure angle). The
        /// result is stored under "x Theta Concave Cache".
        /// </summary>
        public double RWCT
        {
            get
            {
                double theta;
                if (!this.Cache.FT("x Theta Concave Cache", out theta))
                    this.Cache["x Theta Concave Cache"] = theta = this.CWCT(new CRN(this.ThetaResidual), ConicalFlanks.Concave, new DoubleRange(this.ProfileOffset(ConicalFlanks.Concave), this.ProfileOffset(ConicalFlanks.Concave) + this.ReducedDedendum / Math.Tan(this.QTGT.PressureAngle)));
                return theta;
            }
        }

        /// <summary>
        /// The Convex twin of RWCT. It uses the same range rule with ProfileOffset(Convex) and its
        /// own cache key, so the two flanks never share a stored value.
        /// </summary>
        public double KWCT
        {
            get
            {
                double theta;
                if (!this.Cache.FT("x Theta Convex Cache", out theta))
                    this.Cache["x Theta Convex Cache"] = theta = this.CWCT(new CRN(this.ThetaResidual), ConicalFlanks.Convex, new DoubleRange(this.ProfileOffset(ConicalFlanks.Convex), this.ProfileOffset(ConicalFlanks.Convex) + this.ReducedDedendum / Math.Tan(this.QTGT.PressureAngle)));
                return theta;
            }
        }

        /// <summary>
        /// Forwards to XBP.ED with InterpolationMethods.Combi, the given range and the constants
        /// 1E-07 and 1E-07. The flank is boxed into the argument array that ThetaResidual unpacks
        /// as args[0], so any function passed here must accept that layout.
        /// </summary>
        public double CWCT(
          CRN function,
          ConicalFlanks flank,
          DoubleRange range)
        {
            return XBP.ED(function, InterpolationMethods.Combi, range, 1E-07, 1E-07, new object[] { flank });
        }

        /// <summary>
        /// Theta angle of the profile 
        /// </summary>
        private double ThetaResidual(
          double position,
          params object[] args)
        {
            // Casts args[0] to ConicalFlanks, so a call without that argument throws. The position
            // becomes an angle through division by BLCT, exactly as in ProfileAbscissa and
            // ProfileOrdinate. The return value is zero where the abscissa equals 2·ratio times
            // the ordinate.
            ConicalFlanks flank = (ConicalFlanks)args[0];
            double angle = position / this.BLCT;
            double offset = position - this.ProfileOffset(flank);
            double numerator = this.ReducedDedendum * Math.Cos(angle) - offset * Math.Sin(angle);
            double denominator = this.ReducedDedendum * Math.Sin(angle) + offset * Math.Cos(angle);
            double ratio = numerator / denominator;
            return this.ProfileAbscissa(flank, position) / (ratio * this.ProfileOrdinate(flank, position)) - 2.0;
        }

        /// <summary>
        /// Rotates the pair (ReducedDedendum, position − ProfileOffset) by the angle position/BLCT.
        /// At position = ProfileOffset the offset is 0, so the ratio is cot(angle) and normalAngle
        /// is π/2 − angle for angles between 0 and π/2.
        /// </summary>
        private double ProfileAbscissa(
          ConicalFlanks flank,
          double position)
        {
            double angle = position / this.BLCT;
            double offset = position - this.ProfileOffset(flank);
            double horizontal = this.ReducedDedendum * Math.Cos(angle) - offset * Math.Sin(angle);
            double vertical = this.ReducedDedendum * Math.Sin(angle) + offset * Math.Cos(angle);
            double ratio = horizontal / vertical;
            double normalAngle = Math.Atan(ratio);
            // Subtracts three terms from the position: BLCT·(angle − sin angle), the OUL component
            // along cos(normalAngle), and the rotated vertical component.
            double result = position - this.BLCT * (angle - Math.Sin(angle)) - this.RIV.OUL(flank) * Math.Cos(normalAngle) - vertical;
            return result;
        }

        /// <summary>
        /// Repeats ProfileAbscissa's rotation. It then builds the ordinate from MWCT, BLCT·(1 − cos
        /// angle), OUL along sin(normalAngle) and the rotated horizontal component.
        /// </summary>
        private double ProfileOrdinate(
          ConicalFlanks flank,
          double position)
        {
            double angle = position / this.BLCT;
            double offset = position - this.ProfileOffset(flank);
            double horizontal = this.ReducedDedendum * Math.Cos(angle) - offset * Math.Sin(angle);
            double vertical = this.ReducedDedendum * Math.Sin(angle) + offset * Math.Cos(angle);
            double ratio = horizontal / vertical;
            double normalAngle = Math.Atan(ratio);
            double result = this.MWCT(flank) + this.BLCT * (1.0 - Math.Cos(angle)) + this.RIV.OUL(flank) * Math.Sin(normalAngle) + horizontal;
            return result;
        }

        /// <summary>
        /// Squared abscissa over ordinate at the OWGT point. A Worst flank throws through OWGT.
        /// </summary>
        public double UADT(
          ConicalFlanks flank)
        {
            return this.ProfileAbscissa(flank, this.OWGT(flank)) * this.ProfileAbscissa(flank, this.OWGT(flank)) / this.ProfileOrdinate(flank, this.OWGT(flank));
        }

        /// <summary>
        /// The three coefficients below are linear in the pressure angle in degrees. At 20° they
        /// come to 0.18, 0.15 and 0.45, and the two exponents always sum to 0.6.
        /// </summary>
        private double StressConstant
        {
            get
            {
                return 0.3254545 - 0.0072727 * UnitConversions.ToDegrees(this.QTGT.PressureAngle);
            }
        }

        private double StressExponentL
        {
            get
            {
                return 0.3318182 - 0.0090909 * UnitConversions.ToDegrees(this.QTGT.PressureAngle);
            }
        }

        private double StressExponentM
        {
            get
            {
                return 0.2681818 + 0.0090909 * UnitConversions.ToDegrees(this.QTGT.PressureAngle);
            }
        }

        /// <summary>
        /// Adds StressConstant to the product of two powers taken at the OWGT point. Math.Pow
        /// returns NaN for a negative base with these fractional exponents.
        /// </summary>
        public double OWCT(
          ConicalFlanks flank)
        {
            return this.StressConstant + Math.Pow(2.0 * this.ProfileAbscissa(flank, this.OWGT(flank)) / this.EWCT, this.StressExponentL) * Math.Pow(2.0 * this.ProfileAbscissa(flank, this.OWGT(flank)) / this.ProfileOrdinate(flank, this.OWGT(flank)), this.StressExponentM);
        }

        /// <summary>
        /// Inverts 3·OWCT·(1/UADT − tan(DWCT)/(3·abscissa))·GBO and doubles it. If the bracket is
        /// zero, the result is infinite.
        /// </summary>
        public double PPGT(
          ConicalFlanks flank)
        {
            double result = 2.0 / (3.0 * this.OWCT(flank) * (1.0 / this.UADT(flank) - Math.Tan(this.DWCT(flank)) / (3.0 * this.ProfileAbscissa(flank, this.OWGT(flank)))) * GBO);
            return result;
        }

        /// <summary>
        /// Scales YLCT by (QIGT.WDKT + TWCT)/QIGT.WDKT and adds MWCT. When TWCT is 0, this reduces
        /// to YLCT + MWCT.
        /// </summary>
        public double QXDT(
          ConicalFlanks flank)
        {
            return this.YLCT * (this.CMUT.QIGT.WDKT + this.TWCT(flank)) / this.CMUT.QIGT.WDKT + this.MWCT(flank);
        }

        /// <summary>
        /// VWCT and LWCT share the half-width term (JRV − HNCT)/(2·cos KDL) and add or subtract
        /// TWCT/cos KDL, so their sum is always (JRV − HNCT)/cos KDL. For example, JRV 0.03, HNCT
        /// 0.002, TWCT 0.004 and KDL 0 give 0.018 and 0.010.
        /// </summary>
        public double VWCT(
          ConicalFlanks flank)
        {
            return 0.5 * (this.JRV - this.CMUT.HNCT) / Math.Cos(this.QTGT.KDL) + this.TWCT(flank) / Math.Cos(this.QTGT.KDL);
        }

        public double LWCT(
          ConicalFlanks flank)
        {
            return 0.5 * (this.JRV - this.CMUT.HNCT) / Math.Cos(this.QTGT.KDL) - this.TWCT(flank) / Math.Cos(this.QTGT.KDL);
        }

        /// <summary>
        /// If both widths are positive, it returns VWCT (0.018 in the example above). If only VWCT
        /// is positive, it returns the full width. If only LWCT is positive, it returns 0. If
        /// neither is positive, including exactly zero, it throws.
        /// </summary>
        public double AYDT(
          ConicalFlanks flank)
        {
            if (this.VWCT(flank) > 0.0)
            {
                if (this.LWCT(flank) > 0.0)
                    return this.VWCT(flank);
                return (this.JRV - this.CMUT.HNCT) / Math.Cos(this.QTGT.KDL);
            }
            if (this.LWCT(flank) > 0.0)
                return 0.0;
            throw new InvalidOperationException("Not all possible conditions covered. ");
        }

        /// <summary>
        /// The mirror of AYDT with the roles of LWCT and VWCT swapped. For the same example it
        /// returns 0.010.
        /// </summary>
        public double PYDT(
          ConicalFlanks flank)
        {
            if (this.LWCT(flank) > 0.0)
            {
                if (this.VWCT(flank) > 0.0)
                    return this.LWCT(flank);
                return (this.JRV - this.CMUT.HNCT) / Math.Cos(this.QTGT.KDL);
            }
            if (this.VWCT(flank) > 0.0)
                return 0.0;
            throw new InvalidOperationException("Not all possible conditions covered. ");
        }

        /// <summary>
        /// Distance in the meshing direction to a point.
        /// </summary>
        public double UVGT(
          ConicalFlanks flank)
        {
            // Adds the two arctangents of the widths over the OWGT ordinate, scales the sum by the
            // ordinate and cos(KDL), and then adds CMUT.HNCT.
            return this.ProfileOrdinate(flank, this.OWGT(flank)) * Math.Cos(this.QTGT.KDL) * (Math.Atan(this.VWCT(flank) / this.ProfileOrdinate(flank, this.OWGT(flank))) + Math.Atan(this.LWCT(flank) / this.ProfileOrdinate(flank, this.OWGT(flank)))) + this.CMUT.HNCT;
        }

        /// <summary>
        /// Combines PPGT, QXDT, UVGT and CMUT.QIGT.WDKT over the CMUT and QTGT terms. CUL and YWCT
        /// use it only when QTGT.GTL is false.
        /// </summary>
        public double WWCT(
          ConicalFlanks flank)
        {
            return this.PPGT(flank) * this.QXDT(flank) * this.UVGT(flank) * this.CMUT.QIGT.WDKT / (this.CMUT.TNCT * this.CMUT.KIGT * this.YLCT * this.JRV * this.QTGT.GXCT);
        }

        /// <summary>
        /// When QTGT.GTL is true, the value is NaN if QTGT.SHL.EHGT holds and RIV.ACCT.YT
        /// otherwise; WWCT(Concave) runs only for GTL false. Either result, NaN included, is stored
        /// under "GeometryFactorJConcave". Because CUL is virtual, BWCT and KUL follow any
        /// override.
        /// </summary>
        [SFL("Geometry Factor J (Concave)", "J<sub>concave</sub>", MeasurementType.Number, new UVL[] { })]
        public virtual double CUL
        {
            get
            {
                double factor;
                if (!this.Cache.FT("GeometryFactorJConcave", out factor))
                {
                    if (this.QTGT.GTL)
                        factor = this.QTGT.SHL.EHGT ? double.NaN : this.RIV.ACCT.YT;
                    else
                        factor = this.WWCT(ConicalFlanks.Concave);
                    this.Cache["GeometryFactorJConcave"] = factor;
                }
                return factor;
            }
        }

        /// <summary>
        /// The Convex twin of CUL. It uses RIV.ACCT.BT or WWCT(Convex) and caches under
        /// "GeometryFactorJConvex". It is not virtual.
        /// </summary>
        [SFL("Geometry Factor J (Convex)", "J<sub>convex</sub>", MeasurementType.Number, new UVL[] { })]
        public double YWCT
        {
            get
            {
                double factor;
                if (!this.Cache.FT("GeometryFactorJConvex", out factor))
                {
                    if (this.QTGT.GTL)
                        factor = this.QTGT.SHL.EHGT ? double.NaN : this.RIV.ACCT.BT;
                    else
                        factor = this.WWCT(ConicalFlanks.Convex);
                    this.Cache["GeometryFactorJConvex"] = factor;
                }
                return factor;
            }
        }

        /// <summary>
        /// AGMA 2003-B97 Table 10
        /// </summary>
        [SFL("Bending Strength Geometry Factor (Concave)", "Y<sub>J concave</sub>", MeasurementType.Number, new UVL[] { })]
        public double BWCT
        {
            // Returns CUL, so a subclass override of CUL flows through here too.
            get
            {
                return this.CUL;
            }
        }

        [SFL("Bending Strength Geometry Factor (Convex)", "Y<sub>J convex</sub>", MeasurementType.Number, new UVL[] { })]
        public double ZWCT
        {
            get
            {
                return this.YWCT;
            }
        }

        /// <summary>
        /// For example, a diametral pitch of 4 (4^0.75 ≈ 2.828), JRV 0.03, JEL 0.1 and a factor of
        /// 0.25 give 0.0036496/0.00075 ≈ 4.87. A zero factor gives infinity, and a NaN factor gives
        /// NaN.
        /// </summary>
        public double SWCT(
          double geometryFactor)
        {
            return 0.00129032 * Math.Pow(this.CMUT.QTGT.DiametralPitch, 0.75) / (this.JRV * this.RIV.JEL * geometryFactor);
        }


        /// <summary>
        /// Not cached. With GTL set, it follows the same NaN or RIV.ACCT rule as CUL, here using
        /// LT. Otherwise it feeds CUL into SWCT.
        /// </summary>
        [SFL("Strength Factor (Concave)", "Q<sub>concave</sub>", MeasurementType.Number, new UVL[] { })]
        public virtual double KUL
        {
            get
            {
                if (this.QTGT.GTL)
                    return this.QTGT.SHL.EHGT ? double.NaN : this.RIV.ACCT.LT;
                return this.SWCT(this.CUL);
            }
        }

        /// <summary>
        /// Convex counterpart of KUL. It uses RIV.ACCT.WT when GTL is set, or SWCT(YWCT) otherwise.
        /// </summary>
        [SFL("Strength Factor (Convex)", "Q<sub>convex</sub>", MeasurementType.Number, new UVL[] { })]
        public double HYCT
        {
            get
            {
                if (this.QTGT.GTL)
                    return this.QTGT.SHL.EHGT ? double.NaN : this.RIV.ACCT.WT;
                return this.SWCT(this.YWCT);
            }
        }

        /// <summary>
        /// With GTL set, it returns GYCT. Otherwise the load is TGUG of CMUT.TLGT when that is
        /// overridden and CMUT.EPCT otherwise, paired with CMUT.ITFT. GYCT makes the same choice
        /// with MPCT and PTFT.
        /// </summary>
        [SFL("Durability Factor AGMA", "Z", MeasurementType.Number, new UVL[] { }, Shorthand = "Durability Factor")]
        public double TYCT
        {
            get
            {
                if (this.QTGT.GTL)
                    return this.GYCT;
                double load = this.CMUT.TLGT.Overridden ? OverridableBase<double>.TGUG(this.CMUT.TLGT) : this.CMUT.EPCT;
                return this.DYCT(this.CMUT.ITFT, load);
            }
        }

        [SFL("Durability Factor Gleason", "Z", MeasurementType.Number, new UVL[] { }, Shorthand = "Durability Factor")]
        public double GYCT
        {
            get
            {
                if (this.QTGT.GTL)
                    return this.QTGT.SHL.EHGT ? double.NaN : this.RIV.NCCT.UT;
                double load = this.CMUT.TLGT.Overridden ? OverridableBase<double>.TGUG(this.CMUT.TLGT) : this.CMUT.MPCT;
                return this.DYCT(this.CMUT.PTFT, load);
            }
        }

        /// <summary>
        /// Converts units inline: the squared coefficient goes through PascalToPSI before the root,
        /// and CMUT.EIGT's JEL and CMUT.TQL go through MetresToInches. Both gears therefore use
        /// CMUT.EIGT's JEL. Non-NAGT gears divide by sqrt(CMUT.LBZ).
        /// </summary>
        public double DYCT(
          double elasticCoefficient,
          double load)
        {
            double factor = Math.Sqrt(UnitConversions.PascalToPSI(elasticCoefficient * elasticCoefficient)) / UnitConversions.MetresToInches(this.CMUT.EIGT.RIV.JEL) * Math.Sqrt(2.0 * load / (UnitConversions.MetresToInches(this.CMUT.TQL) * this.CMUT.OYGT));
            if (this.NAGT)
                return factor;
            return factor / Math.Sqrt(this.CMUT.LBZ);
        }

        /// <summary>
        /// Uses the same load choice as GYCT but goes through MYCT, which applies no unit
        /// conversion.
        /// </summary>
        public double UYCT
        {
            get
            {
                double load = this.CMUT.TLGT.Overridden ? OverridableBase<double>.TGUG(this.CMUT.TLGT) : this.CMUT.MPCT;
                return this.MYCT(this.CMUT.PTFT, load);
            }
        }

        /// <summary>
        /// NAGT gears compute from their own JEL. Other gears take EPGT.MYCT for the same inputs
        /// and divide it by sqrt(CMUT.LBZ).
        /// </summary>
        public double MYCT(
          double elasticCoefficient,
          double load)
        {
            if (this.NAGT)
                return elasticCoefficient / this.RIV.JEL * Math.Sqrt(2.0 * load / (this.CMUT.TQL * this.CMUT.OYGT));
            return this.EPGT.MYCT(elasticCoefficient, load) / Math.Sqrt(this.CMUT.LBZ);
        }

        /// <summary>
        /// YLCT·sin(pressure angle) over cos²(CMUT.JNCT). At a JNCT of 0, this is YLCT·sin(pressure
        /// angle).
        /// </summary>
        public double EYCT
        {
            get
            {
                double cosine = Math.Cos(this.CMUT.JNCT);
                return this.YLCT * Math.Sin(this.QTGT.PressureAngle) / (cosine * cosine);
            }
        }
        #endregion

        /// <summary>
        /// Masta Reportable Properties
        /// </summary>
        protected override IEnumerable<Expression<GXL>> MDL
        {
            // The iterator is lazy, so QTGT.GTL is read only when enumeration passes the base
            // entries. PWGT is appended only when GTL is true.
            get
            {
                foreach (Expression<GXL> expression in base.MDL)
                    yield return expression;
                if (this.QTGT.GTL)
                    yield return () => this.PWGT;
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // HYCT is yielded twice when YQL is false and QTGT is DFU or StraightBevelDiffGearSet.
                foreach (Expression<GXL> expression in base.invalidReportableProperties)
                    yield return expression;
                // The three conditions are checked independently, so several groups can be yielded
                // for one design.
                if (!this.QTGT.YQL)
                {
                    yield return () => this.KUL;
                    yield return () => this.HYCT;
                    yield return () => this.GYCT;
                }
                if (!this.QTGT.ZQL)
                    yield return () => this.TYCT;
                if (this.QTGT is DFU || this.QTGT is StraightBevelDiffGearSet)
                {
                    yield return () => this.YWCT;
                    yield return () => this.HYCT;
                }
            }
        }

        /// <summary>
        /// Indices 1 to 4 are tip-side rack points and 5 to 9 (DMKT) are fillet points. Index 5 is
        /// the first fillet point, and UMKT also uses it to close the tip curves.
        /// </summary>
        private int TipPointCount
        {
            get
            {
                return 5;
            }
        }
        protected int DMKT
        {
            get
            {
                return this.TipPointCount + 4;
            }
        }
        #region Excel Axis and Points

        /// <summary>
        /// The tip lists take indices 1 to 5 and the fillet lists take 5 to 9, so each tip curve
        /// joins its fillet curve at index 5. TRCT points are mirrored through GJUG. Four curves
        /// are added, then three lines.
        /// </summary>
        public TBM UMKT
        {
            get
            {
                CEN firstTipPoints = new CEN();
                CEN secondTipPoints = new CEN();
                CEN firstFilletPoints = new CEN();
                CEN secondFilletPoints = new CEN();
                for (int i = 1; i <= this.TipPointCount; ++i)
                {
                    firstTipPoints.FGO(this.MMKT(Sections.Mean, i, this.RIV.GRCT));
                    secondTipPoints.FGO(this.MMKT(Sections.Mean, i, this.RIV.TRCT).GJUG());
                }
                for (int i = this.TipPointCount; i <= this.DMKT; ++i)
                {
                    firstFilletPoints.FGO(this.MMKT(Sections.Mean, i, this.RIV.GRCT));
                    secondFilletPoints.FGO(this.MMKT(Sections.Mean, i, this.RIV.TRCT).GJUG());
                }
                TBM drawing = new TBM();
                WBM firstTipCurve = new WBM(firstTipPoints);
                WBM secondTipCurve = new WBM(secondTipPoints);
                WBM firstFilletCurve = new WBM(firstFilletPoints);
                WBM secondFilletCurve = new WBM(secondFilletPoints);
                drawing.EM((WYM)firstTipCurve);
                drawing.EM((WYM)secondTipCurve);
                drawing.EM((WYM)firstFilletCurve);
                drawing.EM((WYM)secondFilletCurve);
                // The root points lie at radius RootDistance, at an angle of π/NSGT to either side
                // of the second axis. secondRootPoint negates only the first coordinate.
                UZP firstRootPoint = new UZP(this.RootDistance * Math.Sin(Math.PI / this.NSGT), this.RootDistance * Math.Cos(Math.PI / this.NSGT));
                UZP secondRootPoint = new UZP(-firstRootPoint.QOA, firstRootPoint.ROA);
                NBM tipLine = new NBM(new UZP[2]
                {
          firstTipPoints[0],
          secondTipPoints[0]
                });
                // Each fillet list holds five entries, so [4] is index 9, the point whose fillet
                // angle is 0. The root lines join that point to the root points.
                NBM firstRootLine = new NBM(new UZP[2]
                {
          firstFilletPoints[4],
          firstRootPoint
                });
                NBM secondRootLine = new NBM(new UZP[2]
                {
          secondFilletPoints[4],
          secondRootPoint
                });
                drawing.EM((WYM)tipLine);
                drawing.EM((WYM)firstRootLine);
                drawing.EM((WYM)secondRootLine);
                return drawing;
            }
        }

        /// <summary>
        /// Divides the roll distance by OMKT(section), so only Mean and Outer work; Inner throws
        /// inside OMKT.
        /// </summary>
        private double RollAngle(
          Sections section,
          int index,
          ActiveConicalFlank activeFlank)
        {
            return this.RollDistance(section, index, activeFlank) / this.OMKT(section);
        }

        /// <summary>
        /// Tip indices 1 to 4 use ROA/tan(DVGT), and fillet indices 5 to 9 use
        /// ROA·tan(FilletAngle); anything else throws. At index 9 the angle is 0, so the distance
        /// is just QOA.
        /// </summary>
        private double RollDistance(
          Sections section,
          int index,
          ActiveConicalFlank activeFlank)
        {
            if (index >= 1 && index < this.TipPointCount)
                return this.QYCT(section, index, activeFlank).QOA - this.QYCT(section, index, activeFlank).ROA / Math.Tan(this.QTGT.DVGT);
            if (index >= this.TipPointCount && index <= this.DMKT)
                return this.QYCT(section, index, activeFlank).QOA - this.QYCT(section, index, activeFlank).ROA * Math.Tan(this.FilletAngle(index));
            throw new InvalidOperationException("Invalid index. Index should be between 1 and " + this.DMKT + ". ");
        }

        /// <summary>
        /// Rotates the rack point by the roll angle and adds the OMKT terms. At a roll angle of 0,
        /// the result is (QOA, ROA + OMKT).
        /// </summary>
        public UZP MMKT(
          Sections section,
          int index,
          ActiveConicalFlank activeFlank)
        {
            UZP rackPoint = this.QYCT(section, index, activeFlank);
            double rollAngle = this.RollAngle(section, index, activeFlank);
            double x = rackPoint.QOA * Math.Cos(rollAngle) + rackPoint.ROA * Math.Sin(rollAngle) + this.OMKT(section) * (Math.Sin(rollAngle) - rollAngle * Math.Cos(rollAngle));
            double y = -rackPoint.QOA * Math.Sin(rollAngle) + rackPoint.ROA * Math.Cos(rollAngle) + this.OMKT(section) * (Math.Cos(rollAngle) + rollAngle * Math.Sin(rollAngle));
            return new UZP(x, y);
        }

        /// <summary>
        /// Index 1 is the cached tip point. Indices 2 to 4 interpolate linearly toward the index-5
        /// point in quarter steps (TipPointCount − 1 = 4), so index 3 lies halfway. Indices 5 to 9
        /// come from FormPoint. Any index outside 1 to 9 returns (0, 0) without throwing.
        /// </summary>
        public UZP QYCT(
          Sections section,
          int index,
          ActiveConicalFlank activeFlank)
        {
            double x = 0.0;
            double y = 0.0;
            if (index == 1)
                return this.RMKT(section);
            if (index >= 2 && index < this.TipPointCount)
            {
                UZP tipPoint = this.RMKT(section);
                UZP filletStart = this.QYCT(section, this.TipPointCount, activeFlank);
                x = tipPoint.QOA + (filletStart.QOA - tipPoint.QOA) / (this.TipPointCount - 1) * (index - 1);
                y = tipPoint.ROA + (filletStart.ROA - tipPoint.ROA) / (this.TipPointCount - 1) * (index - 1);
            }
            if (index >= this.TipPointCount && index <= this.DMKT)
            {
                // These points lie on a circle of radius OUL around FormPoint. At index 9 the
                // angle is 0, which gives y = −SectionDedendum.
                UZP formPoint = this.FormPoint(section, activeFlank);
                x = formPoint.QOA - this.RIV.OUL(activeFlank) * Math.Sin(this.FilletAngle(index));
                y = formPoint.ROA - this.RIV.OUL(activeFlank) * Math.Cos(this.FilletAngle(index));
            }
            return new UZP(x, y);
        }

        /// <summary>
        /// For example, a DVGT of 20° gives 70°, 60°, 45° and 25° for indices 5 to 8, and 0 for
        /// index 9.
        /// </summary>
        private double FilletAngle(int index)
        {
            // Index 5 starts at 0.5·Math.PI − DVGT; 6, 7 and 8 step down from it by 10°, 25° and
            // 45°; index 9 (DMKT) is 0. Any other index throws.
            if (index == this.TipPointCount)
                return 0.5 * Math.PI - this.QTGT.DVGT;
            if (index == this.TipPointCount + 1)
                return this.FilletAngle(this.TipPointCount) - UnitConversions.ToRadians(10.0);
            if (index == this.TipPointCount + 2)
                return this.FilletAngle(this.TipPointCount) - UnitConversions.ToRadians(25.0);
            if (index == this.TipPointCount + 3)
                return this.FilletAngle(this.TipPointCount) - UnitConversions.ToRadians(45.0);
            if (index == this.DMKT)
                return 0.0;
            throw new InvalidOperationException("Index has to be between n and n+4. ");
        }

        /// <summary>
        /// Tip of the blade in the radial and tangential direction relative to
        /// the apex.
        ///</summary>
        /// <param name="section">As the calculation is different for the inner and outer and mean sections this is used to pick one.</param>
        protected UZP RMKT(
          Sections section)
        {
            // Cached per section under "TipPoint" plus the section name. y is AMKT·cos(TipAngle −
            // DVGT) − OMKT, and x is half the transverse thickness minus y·tan(DVGT). Inner
            // throws, and a NaN TipAngle produces a NaN point that is cached.
            string key = "TipPoint" + section.ToString();
            UZP tipPoint;
            if (!this.Cache.FT<UZP>(key, out tipPoint))
            {
                double thickness = this.TransverseThickness(section);
                double x = 0.5 * thickness - (this.AMKT(section) * Math.Cos(this.TipAngle(section) - this.QTGT.DVGT) - this.OMKT(section)) * Math.Tan(this.QTGT.DVGT);
                double y = this.AMKT(section) * Math.Cos(this.TipAngle(section) - this.QTGT.DVGT) - this.OMKT(section);
                tipPoint = new UZP(x, y);
                this.Cache[key] = tipPoint;
            }
            return tipPoint;
        }

        /// <summary>
        /// Point of the working involute of the concave or convex flank
        /// in the radial and tangential direction relative to
        /// the apex.
        ///</summary>
        /// <param name="section">As the calculation is different for the inner and outer and mean sections this is used to pick one.</param>
        /// <param name="activeFlank">whether you want the concave or convex flank</param>
        private UZP FormPoint(
          Sections section,
          ActiveConicalFlank activeFlank)
        {
            // The cache key combines section and flank. x adds half the thickness, the dedendum
            // times tan(DVGT) and OUL·tan of half the index-5 fillet angle. y places the point OUL
            // above −dedendum, so the fillet arc ends at the root depth.
            string key = "FormPoint" + section.ToString() + activeFlank.ToString();
            UZP formPoint;
            if (!this.Cache.FT<UZP>(key, out formPoint))
            {
                double thickness = this.TransverseThickness(section);
                double dedendum = this.SectionDedendum(section);
                double x = 0.5 * thickness + dedendum * Math.Tan(this.QTGT.DVGT) + this.RIV.OUL(activeFlank) * Math.Tan(0.5 * this.FilletAngle(this.TipPointCount));
                double y = -this.SectionDedendum(section) + this.RIV.OUL(activeFlank);
                formPoint = new UZP(x, y);
                this.Cache[key] = formPoint;
            }
            return formPoint;
        }

        /// <summary>
        /// For example, OMKT 0.05, AMKT 0.055 and DVGT 20° give a cosine of 0.8543, or about 31.3°.
        /// A cosine outside [−1, 1] returns NaN.
        /// </summary>
        private double TipAngle(
          Sections section)
        {
            double cosine = this.OMKT(section) * Math.Cos(this.QTGT.DVGT) / this.AMKT(section);
            if (Math.Abs(cosine) > 1.0)
                return double.NaN;
            return Math.Acos(cosine);
        }

        /// <summary>
        /// Mean gives WDKT·tan(GQL). Outer gives half of RIV.JEL over cos(GQL): JEL 0.1 at 30°
        /// gives 0.0577. Inner and any other value throw.
        /// </summary>
        public double OMKT(
          Sections section)
        {
            if (section == Sections.Mean)
            {
                double distance = this.WDKT * Math.Tan(this.GQL);
                return distance;
            }
            if (section == Sections.Outer)
                return 0.5 * this.RIV.JEL / Math.Cos(this.GQL);
            throw new InvalidOperationException("No idea how to calculate it. ");
        }

        /// <summary>
        /// Outer and mean cone distance
        /// </summary>
        public double AMKT(
          Sections section)
        {
            // Rejects Inner before OMKT is called, then adds the section addendum. For Outer this
            // is OMKT(Outer) + DLCT.
            if (section == Sections.Inner)
                throw new InvalidOperationException("Do not know how to calculate. ");
            double distance = this.OMKT(section) + this.SectionAddendum(section);
            return distance;
        }

        /// <summary>
        /// Reference rack transverse tooth thickness at the mean
        /// related to the rack tooth thickness at either the inner or outer
        /// (not just the mean) section.
        /// </summary>
        private double TransverseThickness(
          Sections section)
        {
            // Mean uses ALCT and Outer uses PLCT, each cached under its own key. Any other section
            // throws before anything is stored.
            string key = "TransverseThickness" + section.ToString();
            double thickness;
            if (!this.Cache.FT(key, out thickness))
            {
                if (section == Sections.Mean)
                    this.Cache[key] = thickness = this.ALCT;
                else if (section == Sections.Outer)
                    this.Cache[key] = thickness = this.PLCT;
                else
                    throw new InvalidOperationException("Bad. ");
            }
            return thickness;
        }

        /// <summary>
        /// Always Mean-based: OMKT(Mean) less ELCT. UMKT places its two root points at this radius.
        /// </summary>
        private double RootDistance
        {
            get
            {
                return this.OMKT(Sections.Mean) - this.ELCT;
            }
        }

        /// <summary>
        /// For NAGT gears, the outer value is first reduced by CMUT.PinionFaceWidthOffset·tan(GQL).
        /// Both branches double the value and divide by GBO, and UMKT takes π/NSGT as the angle to
        /// its root points.
        /// </summary>
        public double NSGT
        {
            get
            {
                if (this.NAGT)
                    return 2.0 * (this.OMKT(Sections.Outer) - this.CMUT.PinionFaceWidthOffset * Math.Tan(this.GQL)) / GBO;
                return 2.0 * this.OMKT(Sections.Outer) / GBO;
            }
        }
        #endregion
        #region Spread blade Method

        /// <summary>
        /// Equations 1-39 
        /// </summary>
        public double[] KYCT(
          double cutterRadius)
        {
            // Array slots match the equation numbers, so slot 0 stays 0 and slots 1 to 39 are
            // filled. Each cutter radius gets its own cache entry because the radius is appended
            // to the key.
            string key = "SpreadBladeMethodEquations1To39" + cutterRadius;
            double[] results;
            if (!this.Cache.FT<double[]>(key, out results))
            {
                results = new double[40];
                results[1] = this.SYO;
                // NAGT picks between SYO/JEL and Math.PI·JEL/SYO.
                results[2] = this.NAGT ? this.SYO / this.RIV.JEL : Math.PI * this.RIV.JEL / this.SYO;
                results[3] = this.RIV.JEL;
                results[4] = this.NAGT ? this.JRV : this.JRV / 2.0;
                results[5] = this.QTGT.GXCT;
                results[6] = this.QTGT.UXCT;
                results[7] = this.QTGT.CRL;
                results[8] = cutterRadius;
                results[9] = this.QTGT.PressureAngle;
                results[10] = Math.Sin(results[9]);
                results[11] = Math.Cos(results[9]);
                results[12] = Math.Tan(results[9]);
                results[13] = this.RIV.KDL;
                results[14] = Math.Sin(results[13]);
                results[15] = Math.Cos(results[13]);
                results[16] = Math.Tan(results[13]);
                // Slots 17 and 21 to 23 come from CMUT.GAGT for NAGT gears and from CMUT.DAGT
                // otherwise. Slots 18 to 20 and 24 to 25 hold the matching trigonometric values.
                results[17] = this.NAGT ? this.CMUT.GAGT.GQL : this.CMUT.DAGT.GQL;
                results[18] = Math.Sin(results[17]);
                results[19] = Math.Cos(results[17]);
                results[20] = Math.Tan(results[17]);
                results[21] = this.NAGT ? this.CMUT.GAGT.SDL : this.CMUT.DAGT.SDL;
                results[22] = this.NAGT ? this.CMUT.GAGT.HUL : this.CMUT.DAGT.HUL;
                results[23] = this.NAGT ? this.CMUT.GAGT.YEL : this.CMUT.DAGT.YEL;
                results[24] = Math.Cos(results[23]);
                results[25] = Math.Tan(results[23]);
                results[26] = this.RIV.FOCT;
                // Slots 30 and 33 are half of slots 28 and 29 over the cutter radius and feed
                // Math.Asin, so a ratio beyond ±1 makes slots 31 to 32 or 34 to 35 NaN. For
                // example, slot 28 = 0.2 with a radius of 0.15 gives 0.667, or about 41.8°.
                results[27] = 2.0 * results[8] * results[14] - results[6];
                results[28] = results[6] * results[27] / results[5] + results[5];
                results[29] = results[6] * results[27] / results[7] + results[7];
                results[30] = 0.5 * results[28] / results[8];
                results[31] = Math.Asin(results[30]);
                results[32] = Math.Cos(results[31]);
                results[33] = 0.5 * results[29] / results[8];
                results[34] = Math.Asin(results[33]);
                results[35] = Math.Cos(results[34]);
                results[36] = this.NAGT ? this.CMUT.XTCT : this.CMUT.FTCT;
                // Slots 37 and 38 subtract half of DAGT.JRV times tan(YEL) from slot 22 once and
                // twice.
                results[37] = results[22] - this.CMUT.DAGT.JRV / 2.0 * results[25];
                results[38] = results[37] - this.CMUT.DAGT.JRV / 2.0 * results[25];
                results[39] = this.CMUT.GAGT.HUL + this.CMUT.DAGT.HUL;
                this.Cache[key] = results;
            }
            return results;
        }

        public double[] CYCT(
          double cutterRadius)
        {
            string key = "SpreadBladeMethodEquations40To61" + cutterRadius;
            double[] results;
            if (!this.Cache.FT<double[]>(key, out results))
            {
                // Reads the 1 to 39 tables of this gear, CMUT.EIGT and CMUT.QIGT, which fill their
                // own caches. This block then fills only slots 40 to 61.
                double[] own1To39 = this.KYCT(cutterRadius);
                double[] pinion1To39 = this.CMUT.EIGT.KYCT(cutterRadius);
                double[] wheel1To39 = this.CMUT.QIGT.KYCT(cutterRadius);
                results = new double[62];
                results[40] = pinion1To39[38] + wheel1To39[38];
                results[41] = own1To39[6] * pinion1To39[26] / own1To39[5];
                results[42] = own1To39[7] * wheel1To39[2] / own1To39[5];
                results[43] = own1To39[15] * results[41] - 2.0 * own1To39[12] * wheel1To39[37];
                results[44] = this.NAGT ? this.CMUT.QTGT.GRL : this.CMUT.QTGT.GRL;
                results[45] = wheel1To39[2] * own1To39[32] - 2.0 * own1To39[12] * own1To39[39] - results[44];
                results[46] = results[42] * own1To39[35] - 2.0 * own1To39[12] * results[40] - results[44];
                // Slots 47 and 49 are the smaller and larger of slots 45 and 46. Slot 48 subtracts
                // RIV.WDET from the smaller one.
                results[47] = Math.Min(results[45], results[46]);
                results[48] = results[47] - this.RIV.WDET;
                results[49] = Math.Max(results[45], results[46]);
                results[50] = double.NaN;
                results[51] = own1To39[35] * own1To39[35];
                results[52] = 1.0 - own1To39[10];
                // For example, at a 20° pressure angle slot 53 is (1 − 0.342)/0.940 ≈ 0.700. Slot
                // 55 halves slot 54 and divides it by tan(pressure angle).
                results[53] = results[52] / own1To39[11];
                results[54] = own1To39[7] * this.CMUT.FTCT / own1To39[5];
                results[55] = 0.5 * results[54] / own1To39[12];
                results[56] = this.QTGT.OQL;
                results[57] = own1To39[7] * own1To39[20] / results[51];
                results[58] = own1To39[38] - results[56];
                results[59] = own1To39[1] / own1To39[19];
                // Sums SYO/cos(GQL) over CMUT.GAGT and CMUT.DAGT. Slot 61 then scales slot 55 by
                // slot 59 over this sum.
                results[60] = this.CMUT.GAGT.SYO / Math.Cos(this.CMUT.GAGT.GQL) + this.CMUT.DAGT.SYO / Math.Cos(this.CMUT.DAGT.GQL);
                results[61] = results[55] * results[59] / results[60];
                this.Cache[key] = results;
            }
            return results;
        }

        /// <summary>
        /// Equations 62-93
        /// </summary>
        public double[] FYCT(
          double cutterRadius)
        {
            string key = "SpreadBladeMethodEquations62To93" + cutterRadius;
            double[] results;
            if (!this.Cache.FT<double[]>(key, out results))
            {
                results = new double[94];
                // The mate table is CMUT.QIGT's for NAGT gears and CMUT.EIGT's otherwise. Slots 62
                // and 63 copy its slots 57 and 61.
                double[] own1To39 = this.KYCT(cutterRadius);
                double[] own40To61 = this.CYCT(cutterRadius);
                double[] mate40To61 = this.NAGT ? this.CMUT.QIGT.CYCT(cutterRadius) : this.CMUT.EIGT.CYCT(cutterRadius);
                double[] pinion1To39 = this.CMUT.EIGT.KYCT(cutterRadius);
                double[] pinion40To61 = this.CMUT.EIGT.CYCT(cutterRadius);
                double[] wheel40To61 = this.CMUT.QIGT.CYCT(cutterRadius);
                results[62] = mate40To61[57];
                results[63] = mate40To61[61];
                results[64] = own40To61[58] + results[63];
                results[65] = results[62] - results[63];
                results[66] = results[65] / results[64];
                results[67] = double.NaN;
                results[68] = results[64] * results[67];
                results[69] = (own40To61[56] - own40To61[55]) / own40To61[52];
                results[70] = results[68] + results[69];
                // The inch constants 0.015, 0.001, 0.002 and 0.063 are converted to metres before
                // use, so every slot in this block stays in SI units.
                results[71] = (own40To61[50] - UnitConversions.InchesToMetres(0.015)) / own40To61[53];
                results[72] = own40To61[47] - pinion40To61[50];
                results[73] = own40To61[53] * results[72] + UnitConversions.InchesToMetres(0.001);
                results[74] = Math.Sqrt(results[73]);
                results[75] = results[73] + UnitConversions.InchesToMetres(0.002);
                results[76] = own40To61[53] * own40To61[53];
                results[77] = (Math.Sqrt(UnitConversions.InchesToMetres(0.063)) * results[74] + results[75]) / results[76];
                results[78] = results[70] + results[71] + results[77];
                // Slot 79 is sin(KDL)·YEL·6°, and slots 80 and 81 copy it.
                results[79] = own1To39[14] * own1To39[23] * UnitConversions.ToRadians(6.0);
                results[80] = results[79];
                results[81] = results[79];
                // Slots 83 and 84 are the two components built from the cutter radius, and slot 86
                // is their length, the square root of slot 85.
                results[82] = this.QTGT.TJL;
                results[83] = own1To39[8] * own1To39[15];
                results[84] = own1To39[6] - own1To39[8] * own1To39[14];
                results[85] = results[83] * results[83] + results[84] * results[84];
                results[86] = Math.Sqrt(results[85]);
                results[87] = this.NAGT ? pinion1To39[38] + wheel40To61[58] : results[82];
                results[88] = 0.5 * pinion40To61[44] + own1To39[12] * results[87];
                results[89] = this.NAGT ? own1To39[8] + results[88] : own1To39[8] - results[88];
                // Dividing by 0.5 doubles the product. Slot 92 is therefore (90² − 89² −
                // 86²)/(2·86·89), the negative of the law-of-cosines cosine between sides 86 and
                // 89. Math.Acos in slot 93 returns NaN if that value lies outside [−1, 1].
                results[90] = this.NAGT ? own1To39[7] : own1To39[5];
                results[91] = results[86] * results[89] / 0.5;
                results[92] = (results[90] * results[90] - results[89] * results[89] - results[85]) / results[91];
                results[93] = Math.Acos(results[92]);
                this.Cache[key] = results;
            }
            return results;
        }

        /// <summary>
        /// Equations 94-112
        /// </summary>
        public double[] XYCT(
          double cutterRadius)
        {
            string key = "SpreadBladeMethodEquations94To112" + cutterRadius;
            double[] results;
            if (!this.Cache.FT<double[]>(key, out results))
            {
                results = new double[113];
                // Reads this gear's first table, CMUT.QIGT's first table, CMUT.EIGT's 40 to 61
                // table and the 62 to 93 tables of both CMUT.EIGT and CMUT.QIGT. The mate table is
                // chosen by NAGT as in FYCT.
                double[] own1To39 = this.KYCT(cutterRadius);
                double[] wheel1To39 = this.CMUT.QIGT.KYCT(cutterRadius);
                double[] pinion40To61 = this.CMUT.EIGT.CYCT(cutterRadius);
                double[] pinion62To93 = this.CMUT.EIGT.FYCT(cutterRadius);
                double[] wheel62To93 = this.CMUT.QIGT.FYCT(cutterRadius);
                double[] mate1To39 = this.NAGT ? this.CMUT.QIGT.KYCT(cutterRadius) : this.CMUT.EIGT.KYCT(cutterRadius);
                // Slot 94 is the difference of the two slot-93 angles less 1°, and slot 95 divides
                // 360° (in radians) by it. A difference of exactly 1° gives infinity.
                results[94] = pinion62To93[93] - wheel62To93[93] - UnitConversions.ToRadians(1.0);
                results[95] = UnitConversions.ToRadians(360.0) / results[94];
                results[96] = results[95];
                results[97] = own1To39[12] * wheel1To39[22] / 0.5 + pinion40To61[44];
                results[98] = wheel1To39[2] * own1To39[32] - results[97];
                // NAGT gears scale slot 97 and other gears scale slot 98. Because slot 100 is 0,
                // slot 101 clamps a negative value to zero.
                results[99] = this.NAGT ? own1To39[30] * results[97] / 2.0 : own1To39[30] * results[98] / 2.0;
                results[100] = 0.0;
                results[101] = Math.Max(results[99], results[100]);
                results[102] = own1To39[5] - results[101];
                results[103] = results[101] * wheel1To39[25];
                results[104] = results[101] * mate1To39[25];
                results[105] = wheel1To39[22] - results[103];
                results[106] = own1To39[12] * results[105] / 0.5 + pinion40To61[44];
                results[107] = this.NAGT ? results[97] : results[98];
                results[108] = own1To39[21] - results[104];
                // Slots 109 to 112 repeat the pattern of slots 28 and 30 to 32 in KYCT, with slot
                // 102 in place of slot 5.
                results[109] = own1To39[6] * own1To39[27] / results[102] + results[102];
                results[110] = results[109] / (2.0 * own1To39[8]);
                results[111] = Math.Asin(results[110]);
                results[112] = Math.Cos(results[111]);
                this.Cache[key] = results;
            }
            return results;
        }

        public double[] AYCT(
          double cutterRadius)
        {
            string key = "SpreadBladeMethodEquations113To144" + cutterRadius;
            double[] results;
            if (!this.Cache.FT<double[]>(key, out results))
            {
                // Pulls the 94 to 112 tables of all three gears as well as the first tables. Slot
                // 115 uses CMUT.EIGT's slots 106 and 36 for NAGT gears and the wheel-based slot
                // 114 otherwise.
                results = new double[145];
                double[] own1To39 = this.KYCT(cutterRadius);
                double[] own94To112 = this.XYCT(cutterRadius);
                double[] pinion1To39 = this.CMUT.EIGT.KYCT(cutterRadius);
                double[] wheel1To39 = this.CMUT.QIGT.KYCT(cutterRadius);
                double[] pinion94To112 = this.CMUT.EIGT.XYCT(cutterRadius);
                double[] wheel94To112 = this.CMUT.QIGT.XYCT(cutterRadius);
                results[113] = wheel1To39[2] * wheel94To112[112];
                results[114] = results[113] * wheel94To112[102] / own1To39[5];
                results[115] = this.NAGT ? pinion94To112[106] - pinion1To39[36] : results[114] - wheel94To112[106];
                results[116] = own94To112[112] * own94To112[112] / 4.0;
                results[117] = own1To39[3] * own94To112[102] / own1To39[5];
                results[118] = results[115] * results[115] / results[117];
                results[119] = own1To39[19] * results[118];
                results[120] = own94To112[108] + results[116] * results[119];
                results[121] = pinion1To39[2] * pinion1To39[4];
                results[122] = double.NaN;
                results[123] = own1To39[5] * own1To39[25] - own1To39[22];
                // Slots 124 and 125 repeat slots 83 and 84 of FYCT. Slot 127 is atan(124/125), and
                // slot 128 is its sine.
                results[124] = own1To39[8] * own1To39[15];
                results[125] = own1To39[6] - own1To39[8] * own1To39[14];
                results[126] = results[125] / results[124];
                results[127] = Math.Atan(1.0 / results[126]);
                results[128] = Math.Sin(results[127]);
                results[129] = own1To39[24] / own1To39[18];
                // Slot 130 scales slot 1 by slot 129 over 150, and slots 131 and 133 are double
                // and triple that value.
                results[130] = own1To39[1] * results[129] / 150.0;
                results[131] = 2.0 * results[130];
                results[132] = double.NaN;
                results[133] = 3.0 * results[130];
                results[134] = double.NaN;
                // Uses 20° times slot 129 for NAGT gears and 30° times slot 129 otherwise,
                // replaced by 10° above 120°. For example, with NAGT, 5 gives 100°, which is kept,
                // and 7 gives 140°, which becomes 10°.
                results[135] = this.NAGT ? UnitConversions.ToRadians(20.0) * results[129] : UnitConversions.ToRadians(30.0) * results[129];
                if (results[135] > UnitConversions.ToRadians(120.0))
                    results[135] = UnitConversions.ToRadians(10.0);
                results[136] = results[124] / results[128];
                // When RIV.YSRT is DirectionRotation.CK, slot 137 is 360° less slot 127 and slot
                // 142 subtracts slot 127; otherwise both use slot 127 directly.
                results[137] = this.RIV.YSRT == DirectionRotation.CK ? UnitConversions.ToRadians(360.0) - results[127] : results[127];
                results[138] = double.NaN;
                results[139] = results[136] / results[138];
                results[140] = Math.Asin(results[139]);
                results[141] = 2.0 * results[140];
                results[142] = this.RIV.YSRT == DirectionRotation.CK ? UnitConversions.ToRadians(270.0) + results[140] - results[127] : UnitConversions.ToRadians(270.0) + results[140] + results[127];
                results[143] = Math.Sqrt(results[138] * results[138] - results[136] * results[136]);
                results[144] = UnitConversions.ToRadians(360.0) - results[142];
                this.Cache[key] = results;
            }
            return results;
        }

        public double[] IYCT(
          double cutterRadius)
        {
            // Calls XBP.QM once per block with that block's slot range. The merged array is not
            // cached, but every block call is.
            double[] allEquations = new double[145];
            XBP.QM(allEquations, this.KYCT(cutterRadius), allEquations, 1.0, 0.0, 1, 39);
            XBP.QM(allEquations, this.CYCT(cutterRadius), allEquations, 1.0, 0.0, 40, 61);
            XBP.QM(allEquations, this.FYCT(cutterRadius), allEquations, 1.0, 0.0, 62, 93);
            XBP.QM(allEquations, this.XYCT(cutterRadius), allEquations, 1.0, 0.0, 94, 112);
            XBP.QM(allEquations, this.AYCT(cutterRadius), allEquations, 1.0, 0.0, 113, 144);
            return allEquations;
        }

        /// <summary>
        /// Calculates the reference rack of the bevel gear
        /// </summary>
        public virtual QZP[,] FUL
        {
            // The base version always throws; only a subclass override supplies the grid.
            get
            {
                throw new InvalidOperationException("This should not be asked for if not straight bevel (or diff)");
            }
        }


        public QZP[,] PYCT(
          double[] faceDistances,
          bool secondFlank)
        {
            // Any RIV.KDL other than exactly 0.0 throws, as in NYCT and TZKT.
            if (this.RIV.KDL != 0.0)
                throw new InvalidOperationException("This method should only be used for straight bevel teeth");
            int count = this.TipPointCount;
            QZP[,] points = new QZP[count, faceDistances.Length];
            // Columns are reversed: face distance i lands in column Length − 1 − i. An empty array
            // returns a grid with zero columns.
            for (int i = 0; i < faceDistances.Length; i++)
            {
                double faceDistance = faceDistances[i];
                int row = 0;
                if (!secondFlank)
                {
                    // The first flank walks indices 5 down to 1, mirrored, with GRCT. The second
                    // walks 1 up to 5, unmirrored, with TRCT, so rows run in opposite index order
                    // for the two flanks.
                    for (int index = count; index >= 1; --index)
                    {
                        QZP point = this.ProjectPoint(faceDistance, index, true, this.RIV.GRCT);
                        points[row++, faceDistances.Length - i - 1] = point;
                    }
                }
                else
                {
                    for (int index = 1; index <= count; ++index)
                    {
                        QZP point = this.ProjectPoint(faceDistance, index, false, this.RIV.TRCT);
                        points[row++, faceDistances.Length - i - 1] = point;
                    }
                }
            }
            return points;
        }

        public QZP[,] NYCT(
          double[] faceDistances,
          bool secondFlank)
        {
            if (this.RIV.KDL != 0.0)
                throw new InvalidOperationException("This method should only be used for straight bevel teeth");
            // The count is 4, and DMKT − index maps rows to indices 5 to 8, so the index-9 point
            // is not part of this grid.
            int count = this.DMKT - this.TipPointCount;
            QZP[,] points = new QZP[count, faceDistances.Length];
            for (int i = 0; i < faceDistances.Length; i++)
            {
                double faceDistance = faceDistances[i];
                int row = 0;
                if (!secondFlank)
                {
                    for (int index = count; index >= 1; --index)
                    {
                        QZP point = this.ProjectPoint(faceDistance, this.DMKT - index, true, this.RIV.GRCT);
                        points[row++, faceDistances.Length - i - 1] = point;
                    }
                }
                else
                {
                    for (int index = 1; index <= count; ++index)
                    {
                        QZP point = this.ProjectPoint(faceDistance, this.DMKT - index, false, this.RIV.TRCT);
                        points[row++, faceDistances.Length - i - 1] = point;
                    }
                }
            }
            return points;
        }

        protected QZP[,] TZKT(
          params double[] faceDistances)
        {
            if (this.RIV.KDL != 0.0)
                throw new InvalidOperationException("This method should only be used for straight bevel teeth");
            int count = this.DMKT;
            // 2·DMKT rows for both flanks plus one, 19 with DMKT = 9. The last row starts as a
            // copy of row 0 and is passed through JZP.JT with −2·Math.PI/SYO.
            QZP[,] points = new QZP[count * 2 + 1, faceDistances.Length];
            for (int i = 0; i < faceDistances.Length; i++)
            {
                double faceDistance = faceDistances[i];
                int row = 0;
                // Rows 0 to 8 hold first-flank indices 9 down to 1, mirrored; rows 9 to 17 hold
                // second-flank indices 1 to 9. Unlike PYCT and NYCT, this grid covers all nine
                // indices.
                for (int index = count; index >= 1; --index)
                {
                    QZP point = this.ProjectPoint(faceDistance, index, true, this.RIV.GRCT);
                    points[row++, faceDistances.Length - i - 1] = point;
                }
                for (int index = 1; index <= count; ++index)
                {
                    QZP point = this.ProjectPoint(faceDistance, index, false, this.RIV.TRCT);
                    points[row++, faceDistances.Length - i - 1] = point;
                }
                points[row, faceDistances.Length - i - 1] = points[0, faceDistances.Length - i - 1];
                points[row, faceDistances.Length - i - 1] = JZP.JT(ref points[row, faceDistances.Length - i - 1], -2.0 * Math.PI / this.SYO);
            }
            return points;
        }

        private QZP ProjectPoint(
          double faceDistance,
          int index,
          bool mirror,
          ActiveConicalFlank activeFlank)
        {
            // Always uses the Outer section. The shift by OMKT(Outer) makes ROA relative to that
            // radius before any mirroring.
            UZP point = this.MMKT(Sections.Outer, index, activeFlank);
            point = new UZP(point.QOA, point.ROA - this.OMKT(Sections.Outer));
            if (mirror)
                point = point.GJUG();
            // A Conical RIV.DQL fixes the angle at 0. Otherwise the angle grows with face distance
            // as GQL·faceDistance/JRV.
            double angle = this.RIV.DQL == FrontEndTypes.Conical ? 0.0 : this.GQL * faceDistance / this.JRV;
            // A point with ROA ≥ 0 uses the LOCT pair (QLCT, DLCT), and a negative one uses the
            // WOCT pair (JLCT, ULCT). The factor 1 − inner/outer shrinks the radial coordinate
            // along the face.
            double inner = point.ROA >= 0.0 ? this.QLCT : this.JLCT;
            double outer = point.ROA >= 0.0 ? this.DLCT : this.ULCT;
            double distance = (faceDistance + (this.DLCT - point.ROA) * Math.Tan(angle)) / (1.0 + (this.DLCT - point.ROA) / this.JRV * (1.0 - inner / outer) * Math.Tan(angle));
            // For example, with an angle of 0 and a face distance of 0, the distance is 0, x =
            // QOA, radial = ROA, y = 0.5·JEL + ROA·cos(GQL) and z = ROA·sin(GQL) − 0.5·RIV.KRCT.
            double x = point.QOA * (1.0 - 2.0 * distance * Math.Sin(this.GQL) / this.RIV.JEL);
            double radial = point.ROA * (1.0 - distance * (1.0 - inner / outer) / this.JRV);
            double y = 0.5 * this.RIV.JEL - distance * Math.Sin(this.GQL) + radial * Math.Cos(this.GQL);
            double z = distance * Math.Cos(this.GQL) + radial * Math.Sin(this.GQL) - 0.5 * this.RIV.KRCT;
            return new QZP(x, y, z);
        }

        /// <summary>
        /// Takes the points of the MMKT UZP class (x and z) and converts it to the 3 dimensional coordinates. 
        /// </summary>
        public EZP VYCT(
          Sections section,
          int index,
          ActiveConicalFlank activeFlank)
        {
            double x;
            double y;
            double z;
            // Mean and Outer map the rolled point directly. y is ROA·cos(GQL), and z offsets ROA
            // by the same section's OMKT times sin(GQL); Outer also subtracts JGFT·cos(GQL).
            if (section == Sections.Mean || section == Sections.Outer)
            {
                UZP point = this.MMKT(section, index, activeFlank);
                x = point.QOA;
                y = point.ROA * Math.Cos(this.GQL);
                if (section == Sections.Mean)
                    z = (point.ROA - this.OMKT(Sections.Mean)) * Math.Sin(this.GQL);
                else
                    z = (point.ROA - this.OMKT(Sections.Outer)) * Math.Sin(this.GQL) - this.JGFT * Math.Cos(this.GQL);
            }
            else
            {
                // Inner is not computed directly. It extends the line from the outer point through
                // the mean point until z reaches (JRV − JGFT)·cos(GQL). Equal mean and outer z
                // values give an infinite or NaN extension.
                EZP outerPoint = this.VYCT(Sections.Outer, index, activeFlank);
                EZP meanPoint = this.VYCT(Sections.Mean, index, activeFlank);
                double length = Math.Sqrt((outerPoint.QOA - meanPoint.QOA) * (outerPoint.QOA - meanPoint.QOA) + (outerPoint.ROA - meanPoint.ROA) * (outerPoint.ROA - meanPoint.ROA) + (outerPoint.IOA - meanPoint.IOA) * (outerPoint.IOA - meanPoint.IOA));
                double extension = ((this.JRV - this.JGFT) * Math.Cos(this.GQL) - meanPoint.IOA) * length / (meanPoint.IOA - outerPoint.IOA);
                x = meanPoint.QOA + extension * (meanPoint.QOA - outerPoint.QOA) / length;
                y = meanPoint.ROA + extension * (meanPoint.ROA - outerPoint.ROA) / length;
                z = (this.JRV - this.JGFT) * Math.Cos(this.GQL);
            }
            return new EZP(x, y, z);
        }
        #endregion


    }
}
