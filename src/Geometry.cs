/*
 * Derives root-section quantities for ISO 6336 tooth form factors and holds the settings that feed
 * them. GSU builds the shared DT state from the design, picks Method B or C in BG, caches values
 * in MT, and turns the abstract root section XT into HD and the form factor WG. HSU computes that
 * section in closed form from the rack data in KSU, solving the angle QG numerically, while DSU
 * reads it from a measured profile chosen by toleranced thickness. MSU keeps that thickness choice
 * and its manufacturing configuration selection, persisted through XML; ESU, JSU and QSU are
 * separate helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Materials;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using static System.Math;

namespace CALLEMEX
{
	#region ISO 6336 Geometry

	/// <summary>
	/// ISO 6336 Geometry class Object
	/// </summary>
	[Description("ISO 6336 Geometry")]
	public sealed class HSU : GSU
	{
		public const double TT = 0.05;

        /// <summary>
        /// Rack data source taken from the design's RSFT: PPFT supplies rack fields, PCL feeds
        /// RackTipRadius, and ICL and XCL feed RT and KT.
        /// </summary>
        private readonly KSU measurement;

		/// <summary>
		/// Inside this constructor TT names the rating method parameter, which hides the constant
		/// field of the same name.
		/// </summary>
		public HSU(DZU P, CylindricalGearRatingMethods TT)  : base(P, TT)
		{
			measurement = P.RSFT;
		}

		/// <summary>
		/// Root diameter at this measuring section.
		/// </summary>
		public override double CT
		{
			get
			{
				// The closed-form branch runs only when CGM.PG(DT) holds and the method is not
				// Iso6336_2019 or UT is set; every other case uses the QG-based formula below.
				if (CGM.PG(DT))
				{
					if (ZG != CylindricalGearRatingMethods.Iso6336_2019 || UT)
					{
						WSU sffa = measurement.PPFT;
						double jcla = sffa.JCL;
						double jcl = jcla;
						// Math.PI / 6 appears as an angle here and in XT, so the tip radius is
						// projected at that fixed angle.
						return 2 * (0.25 * Math.PI * DT.UBO +
						            (sffa.RMXT() - RackTipRadius) * Tan(DT.JBO) +
						            (RackTipRadius - jcl) / Cos(DT.JBO) - RackTipRadius * Cos(Math.PI / 6));
					}
				}

				// The factor is √3 unless CGM.PG(DT) holds. With CGM.PG true this line is reached
				// only for Iso6336_2019 with UT false, so that case uses 1.
				double sqrt_3 = Sqrt(3);
				double jg = RackTipRadius;
				if (CGM.PG(DT)) sqrt_3 = 1;
				double al_e_n_prime = YZU.QT(DT, ZG, UT);

				// Result is (PG·sin(α′ − QG) + f·(FG/cos QG − ρ/DT.UBO))·DT.UBO with f from above
				// and ρ = RackTipRadius. Reading QG here starts the cached root solve on first
				// use.
				return (PG * Sin(al_e_n_prime - QG) +
				        sqrt_3 * (FG / Cos(QG) - jg / DT.UBO)) * DT.UBO;
			}
		}

		/// <summary>
		/// tooth thickness at this measuring section.
		/// </summary>
		public override double FT
		{
			get
			{
				const double reducedFactor = 0.5;

				// For rack-shaper, forged or UT cases with CGM.PG(DT), the thickness is the rack
				// tip radius itself or half of it.
				if (CGM.PG(DT))
				{
					if (ZG == CylindricalGearRatingMethods.Iso6336_RackShaperProcess ||
					    ZG == CylindricalGearRatingMethods.Iso6336_ForgedStandard ||
					    UT)
					{
						// The full radius is used for the rack-shaper process or when PLG.LYY.BJUT
						// is set; otherwise reducedFactor halves it, e.g. a 0.4 radius gives 0.2
						// for a forged gear without that flag.
						bool rollingReducedTeethThickness = ZG == CylindricalGearRatingMethods.Iso6336_RackShaperProcess || PLG.LYY.BJUT;

						double kParameter = rollingReducedTeethThickness ? 1 : reducedFactor;
						double sThicknessFRS = kParameter * RackTipRadius;
						return sThicknessFRS;
					}
				}

				double sin_af = Cos(QG);
				// With c = Cos(QG), the value is (ρ/DT.UBO + 2·FG²/(c·(PG·c² − 2·FG)))·DT.UBO. If
				// PG·c² equals 2·FG the divisor is zero and the double result becomes infinite or
				// NaN.
				double s_en = (RackTipRadius / DT.UBO + 2 * FG * FG / (sin_af * (PG * sin_af * sin_af - 2 * FG))) * DT.UBO;
				return s_en;
			}
		}

		/// <summary>
		/// Recomputed on every read, and used by CT, FT, RG, FG and XT. Three cases: rack-shaper,
		/// forged or UT gears with CGM.PG(DT) derive it from the measured thickness; Iso6336_2019
		/// with CGM.PG(DT) uses a fitted expression; all others take the rack's KPV.
		/// </summary>
		private double RackTipRadius
		{
			get
			{
				if (CGM.PG(DT))
				{
					if (ZG == CylindricalGearRatingMethods.Iso6336_RackShaperProcess ||
					    ZG == CylindricalGearRatingMethods.Iso6336_ForgedStandard ||
					    UT)
					{
						double dThickness = measurement.PCL + YZU.UT(DT) - CGM.RT((EYM) DT);
						// Example: dThickness − IG = 2 gives dOverPins = 1; with DT.JBO at 20°
						// (sin ≈ 0.342) the radius is 1/0.658 ≈ 1.52. As DT.JBO nears 90° the
						// divisor nears zero.
						double dOverPins = (dThickness - IG) / 2;
						double s = dOverPins / (1 - Sin(DT.JBO));
						return s;
					}

					if (ZG == CylindricalGearRatingMethods.Iso6336_2019)
					{
						AUM ap = measurement.ZGXT;
						double ni = ap.SYO;
						double al_pr = ap.WNJT;
						double s_pr = al_pr + ap.MZXT - ap.ADXT;
						// Adds to the rack's KPV a term scaled by DT.UBO that grows with s_pr to
						// the power 1.95 and shrinks as SYO rises.
						double jgJ = ap.KPV + DT.UBO * Pow(s_pr, 1.95) / (3.156 * Pow(1.036, ni));
						return jgJ;
					}
				}

				return measurement.PPFT.KPV;
			}
		}

		/// <summary>
		/// Obtained through MT.LT under the key "IntermediateAngle", with
		/// CalculateIntermediateAngle supplying the value; it needs FG, PG and KG ready.
		/// </summary>
		internal double QG => MT.LT("IntermediateAngle", CalculateIntermediateAngle);

		internal double RG
		{
			get
			{
				double sin_al_n = Sin(DT.JBO);
				double cos_al_n = Cos(DT.JBO);
				WSU sNHFR = measurement.PPFT;
				double jg = RackTipRadius;
				// Example: RMXT = 1.2, DT.JBO = 20° (sin 0.342, cos 0.940) and ρ = 0.38 give r =
				// 1.2 − 0.658·0.38/0.940 ≈ 0.934.
				double r = sNHFR.RMXT() - (1 - sin_al_n) * jg / cos_al_n;
				return r;
			}
		}

		internal double KG
		{
			get
			{
				double al_e_n_2p = YZU.QT(DT, ZG, UT);
				// Constant term k of the equation solved in CalculateIntermediateAngle: (π −
				// 2·RG/DT.UBO)/PG minus the angle from YZU.QT.
				return (Math.PI - 2 * RG / DT.UBO) / PG - al_e_n_2p;
			}
		}

		/// <summary>
		/// Dimensionless offset ρ/DT.UBO − HBHT + NG; it appears in CT, FT, XT and, as 2·FG/PG, in
		/// the QG equation.
		/// </summary>
		internal double FG => RackTipRadius / DT.UBO - measurement.PPFT.HBHT + NG;

		/// <summary>
		/// RT and KT feed the base diameters AG and IG.
		/// </summary>
		protected override double RT => measurement.ICL;

		protected override double KT => measurement.XCL;

		protected override double XT(QYU P)
		{
			if (CGM.PG(DT))
			{
				// Same guard as in CT: closed form when CGM.PG(DT) holds and the method is not
				// Iso6336_2019 or UT is set.
				if (ZG != CylindricalGearRatingMethods.Iso6336_2019 || UT)
				{
					WSU SNHFR = measurement.PPFT;
					switch (BG)
					{
						case RatingMethod.MethodB:
							double hap = SNHFR.HBHT;
							// Method B uses the virtual tip diameter UD(P); Method C below is
							// identical except that it uses AG.
							double x = 0.5 * (UD(P) - IG) / DT.UBO - (0.25 * Math.PI + (hap - 0.5 * (UD(P) - IG) / DT.UBO) * Tan(DT.JBO)) * Tan(DT.JBO) - RackTipRadius / DT.UBO * (1 - Sin(Math.PI / 6));
							return x * DT.UBO;
						case RatingMethod.MethodC:
							double ha = SNHFR.HBHT;
							double xza = 0.5 * (AG - IG) / DT.UBO - (0.25 * Math.PI + (ha - 0.5 * (AG - IG) / DT.UBO) * Tan(DT.JBO)) * Tan(DT.JBO) - RackTipRadius / DT.UBO * (1 - Sin(Math.PI / 6));
							return xza * DT.UBO;
						// Any method other than B or C is rejected through JMV.EG.
						default: throw JMV.EG(BG);
					}
				}
			}

			// Rating methods other than 2019 and 2006, or UT set, get a Method C closed form; BG
			// is MethodC whenever UT is set.
			if ((ZG != CylindricalGearRatingMethods.Iso6336_2019 && ZG != CylindricalGearRatingMethods.Iso6336_2006) ||
			    UT)
			{
				switch (BG)
				{
					// Method B leaves the switch and falls through to the general formula below.
					case RatingMethod.MethodB: break;
					case RatingMethod.MethodC:
						{
							return 0.5 * ((Cos(VG) - Sin(VG) * Tan(YG(P))) * AG / DT.UBO -
							              PG * Cos(Math.PI / 3 - QG) - FG / Cos(QG) + RackTipRadius / DT.UBO) * DT.UBO;
						}
					default: throw JMV.EG(BG);
				}
			}

			// Factor is 1 unless CGM.PG(DT) holds, in which case √3.
			double sqrt_3 = 1;
			if (CGM.PG(DT))
			{
                sqrt_3 = Sqrt(3);
			}

			double cos_ae = Cos(GD(P));
			double sin_ae = Sin(GD(P));
			double tan_aea = Tan(YG(P));
			double d_aea = UD(P);
			double ha_P = PG;
			double mz_t = DT.UBO;
			double jg_x = RackTipRadius;

			double al_e_n_prime = YZU.QT(DT, ZG, UT);

			// x = 0.5·((cos γ − sin γ·tan α_y)·d_v/DT.UBO − PG·cos(α′ − QG) − f·(FG/cos QG −
			// ρ/DT.UBO))·DT.UBO, with γ from GD, α_y from YG and d_v from UD; HD clamps a negative
			// result to 0.
			double xz = 0.5 * ((cos_ae - sin_ae * tan_aea) * d_aea / mz_t - ha_P * Cos(al_e_n_prime - QG) -
			                   sqrt_3 * (FG / Cos(QG) - jg_x / mz_t)) * mz_t;

			return xz;
		}

		/// <summary>
		/// Solves x - (2*FG/PG)*tan(x) + KG = 0 for x, searching between 0 and Math.PI/2. The search
		/// starts at a quarter of Math.PI, with 1e-9 tolerance on both the step and the residual.
		/// </summary>
		private double CalculateIntermediateAngle()
		{
			double initialGuess = Math.PI / 4;
			const double tolerance = 0.000000001;

			// Coefficients are evaluated once, so each solver iteration only calls Tan.
			double p = 2 * FG / PG;
			double k = KG;

			// Local function for the solver; args is unused and p and k are captured.
			double S(double x, object[] args)
			{
				return x - p * Tan(x) + k;
			}

			var interval = new DoubleRange(0, Math.PI / 2);
			var function = new CRN(S);
			// The solver gets the function, the [0, π/2] interval and the same tolerance for step
			// and residual; QD starts it at initialGuess and FU, reached through FRN, yields the
			// root.
			var newtonFinder = new IRN(function, interval, tolerance, tolerance);
			newtonFinder.QD(initialGuess);

			return ((FRN)newtonFinder).FU();
		}
	}

	#endregion

	#region ISO 6336 Geometry Base

	/// <summary>
    /// ISO 6336 Geometry base class Object
    /// </summary>
	[Description("ISO 6336 Geometry Base")]
	public abstract class GSU
	{
		/// <summary>
		/// Built once from the design and its MNFT; every formula reads its DT.UBO, DT.JBO and
		/// other members, and lengths are divided by DT.UBO.
		/// </summary>
		protected readonly ZZU DT;
		/// <summary>
		/// Copied from the design's VHUT; when set, BG returns MethodC and the rack-based branches
		/// in YG and HSU are taken.
		/// </summary>
		protected readonly bool UT;

        /// <summary>
        /// Per-instance cache for QG and for UD values keyed by chord state.
        /// </summary>
        protected readonly HGV MT = new HGV();
		private readonly CylindricalGearRatingMethods ratingMethod;

        protected GSU(DZU P, CylindricalGearRatingMethods TT)
        {
            UT = P.VHUT;
            ratingMethod = TT;
            DT = new ZZU(P, P.MNFT);
        }

        protected abstract double RT { get; }

		protected abstract double KT { get; }

		/// <summary>
		/// Effective tip diameter from YZU.UT(DT) plus the subclass's RT minus CGM.RT;
		/// TipPressureAngle and UD depend on it.
		/// </summary>
		public double AG => YZU.UT(DT) + RT - CGM.RT((EYM)DT);

		/// <summary>
		/// Same base as AG but adds KT instead of RT; HSU subtracts it when deriving the rack tip
		/// radius.
		/// </summary>
		public double IG => YZU.UT(DT) - CGM.RT((EYM)DT) + KT;

		/// <summary>
		/// Common normal diameter at this measuring section.
		/// </summary>
		public double PG => YZU.GT(DT);

		/// <summary>
		/// Half thickness of the basic rack tooth.
		/// </summary>
		protected double NG => CGM.VT(DT, DT.XNV);

		/// <summary>
		/// Method C load angle used by YG.
		/// </summary>
		private double TipLoadAngle => TipPressureAngle - VG;

		/// <summary>
		/// Half angle of the tooth thickness in involute measured on the common normal diameter.
		/// </summary>
		protected double VG
		{
			get
			{
				// (π/2 + 2·NG·tan DT.JBO)/PG plus XBP.NU at DT.JBO minus XBP.NU at the tip
				// pressure angle; GD repeats this with the virtual tip angle.
				double al_wn =
					(0.5 * Math.PI + 2 * NG * Tan(DT.JBO)) / PG +
					XBP.NU(DT.JBO) - XBP.NU(TipPressureAngle);
				return al_wn;
			}
		}

		/// <summary>
		/// Pressure angle at the effective tip diameter.
		/// </summary>
		private double TipPressureAngle => Acos(YZU.DT(DT) / AG);

		/// <summary>
		/// Method for tooth form factors congruent with the description of Method B of ISO 6336-3:2019(E).
		/// </summary>
		/// <param name="P">Named tooth chord state.</param>
		/// <returns>Form factor.</returns>
		public double WG(QYU P)
		{
            // Iso6336_2006 is rejected here, so callers must use the rating's own form factor for
            // that method.
            if (ZG == CylindricalGearRatingMethods.Iso6336_2006)
            {
                throw new NotImplementedException("Form Factor not implemented for " + JMV.ZT(ZG) + ". Please use the method on rating.");
            }

			// 6·(HD/DT.UBO)·cos α_y divided by KWP.RT(CT/DT.UBO)·cos DT.JBO; since HD is clamped
			// at zero, a negative section gives a form factor of 0.
			double hf = 6 * (HD(P) / DT.UBO) * Cos(YG(P)) / (KWP.RT(CT / DT.UBO) * Cos(DT.JBO));
			return hf;
		}

		/// <summary>
		/// Pressure angle at the root.
		/// </summary>
		/// <param name="P">Named tooth chord state.</param>
		/// <returns>Pressure angle at the root</returns>
		public double YG(QYU P)
		{
			// Forged, rack-shaper or UT gears with CGM.PG(DT) use DT.JBO directly and skip the
			// Method B or C load angle.
			if (ZG == CylindricalGearRatingMethods.Iso6336_ForgedStandard ||
			    ZG == CylindricalGearRatingMethods.Iso6336_RackShaperProcess ||
			    UT)
			{
				if (CGM.PG(DT))
				{
					return DT.JBO;
				}
			}

			switch (BG)
			{
				case RatingMethod.MethodB: return VirtualTipLoadAngle(P);
				case RatingMethod.MethodC: return TipLoadAngle;
				default: throw JMV.EG(BG);
			}
		}

		/// <summary>
		/// UT forces Method C; otherwise the choice comes from PLG.LYY.QJUT.
		/// </summary>
		protected RatingMethod BG
		{
			get
			{
				if (UT)
				{
					return RatingMethod.MethodC;
				}

				return PLG.LYY.QJUT;
			}
		}

		protected CylindricalGearRatingMethods ZG => ratingMethod;

        /// <summary>
        /// Negative section values from XT are clamped to 0.
        /// </summary>
        public double HD(QYU P) => Max(XT(P), 0);

		protected abstract double XT(QYU P);

		private double VirtualTipLoadAngle(QYU P) => VirtualTipPressureAngle(P) - GD(P);

		/// <summary>
		/// Same expression as VG but evaluated at the virtual tip pressure angle for chord state P.
		/// </summary>
		protected double GD(QYU P)
		{
			double al_wa = (0.5 * Math.PI + 2 * NG * Tan(DT.JBO)) / PG + XBP.NU(DT.JBO) - XBP.NU(VirtualTipPressureAngle(P));
			return al_wa;
		}

		private double VirtualTipPressureAngle(QYU P) => Acos(YZU.DT(DT) / UD(P));

		/// <summary>
		/// Cached under a key built from P.XZRT, so chord states sharing XZRT reuse the first value
		/// computed.
		/// </summary>
		protected double UD(QYU P) =>
			MT.LT("VirtualEffectiveTipDiameter\\" + P.XZRT,
				() =>
				{
					double rem = AG / 2;
					double roBGM = YZU.DT(DT) / 2;
					// Example: AG = 100 and YZU.DT = 80 give rem = 50 and roBGM = 40, so the root
					// is 30; with SHDT = 1 the second term vanishes and the result is
					// 2·CGM.IG(DT)·50.
					double x = Sqrt(rem * rem - roBGM * roBGM) - CGM.IG(DT) * CGM.BT((EYM)DT) * (P.SHDT - 1);
					return 2 * CGM.IG(DT) * Sqrt(x * x + roBGM * roBGM);
				});

        /// <summary>
        /// Root diameter at this measuring section.
        /// </summary>
        public abstract double CT { get; }

        /// <summary>
        /// tooth thickness at this measuring section.
        /// </summary>
        public abstract double FT { get; }
    }

    #endregion

    #region ISO 6336 Geometry Manufactured

    /// <summary>
    /// ISO 6336 Geometry Manufactured class Object
    /// </summary>
    [Description("ISO 6336 Geometry Manufactured")]
	public sealed class DSU : GSU
	{
        /// <summary>
        /// Taken from the design's KSFT; profile is that object's XGXT, fixed at construction.
        /// </summary>
        private readonly BZU measurement;
        private readonly GZD profile;

        public DSU(DZU P, CylindricalGearRatingMethods TT) : base(P, TT)
		{
            measurement = P.KSFT;
            profile = P.KSFT.XGXT;
        }

        /// <summary>
        /// Root diameter and thickness come from the measured profile rather than any rack formula.
        /// </summary>
        public override double CT => profile.BTQT;

        public override double FT => profile.ZTQT;

        protected override double RT => measurement.ICL;

        protected override double KT => measurement.XCL;

        protected override double XT(QYU P)
		{
			// The section is read from the profile at the angle YG gives, so it follows the base
			// class's choice of Method B or C.
			double al_ey = YG(P);
			return profile.MGQT(al_ey);
		}
	}

    #endregion

    #region Measurement

    /// <summary>
    /// Measurement class Object
    /// </summary>
	public sealed class MSU : BZU, IUL, CUL, QUL, RUL, ZSO
    {
        private readonly DZU design;

        /// <summary>
        /// Created on first read of FORT or replaced from XML; null until then.
        /// </summary>
        private QBU configurationSelection;

        /// <summary>
        /// Defaults are average thickness and following the design's choice.
        /// </summary>
        [BJV("TolerancedMetalMeasurement")]
        private CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements tolerancedMetalMeasurement = CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.AverageThickness;

        [BJV("UseDesignDefaultTolerancedMetalMeasurement")]
        private bool useDesignDefault = true;

        public MSU(DZU P)
        {
            design = P;
        }

        public MSU(System.Xml.XmlElement P, DZU TT) : this(TT)
        {
            // Runs the plain constructor first so design is set before KUL.JT fills fields from
            // the element.
            KUL.JT(this, P, null);
        }

        /// <summary>
        /// View model for measured zero backlash spur rack
        /// </summary>
        public JKD KGXT => AGXT ? (JKD)FORT.LPFT.PCW(design, -1) : null;

        public bool OPFT
        {
            get => useDesignDefault;
            set
            {
                useDesignDefault = value;
                // Each setter here stores the value and then notifies the design through
                // OnChanged.
                OnChanged();
            }
        }

        public CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements VCL
        {
            get
            {
                // While OPFT is true the stored value is ignored and the design's VHGT, passed
                // through EffectiveMeasurement, is returned; setting VCL then has no visible
                // effect until OPFT is cleared.
                if (OPFT)
                {
                    CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements x = design.QTGT.CDGT.VHGT;
                    return EffectiveMeasurement(x);
                }

                return tolerancedMetalMeasurement;
            }
            set
            {
                tolerancedMetalMeasurement = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Explicit interface view converting the chosen measurement into tolerance extents through
        /// QQG.GT.
        /// </summary>
        CALLEMEX.Gears.GearDesigns.Cylindrical.ToleranceExtents BZU.VCL => QQG.GT(VCL);

        // The manufacturing configuration gives the thickness; the rack or cutter behind it is the
        // design's own.
        public WSU PPFT => design.RSFT.PPFT;

        private CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements EffectiveMeasurement(CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements P)
        {
            // The null-conditional check returns the input unchanged when there is no rack view
            // model or VJET is not true.
            if (KGXT?.VJET != true)
            {
                return P;
            }

            // When VJET is true minimum and maximum swap and average stays, e.g. MinimumThickness
            // becomes MaximumThickness.
            switch (P)
            {
                case CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.MinimumThickness: return CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.MaximumThickness;
                case CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.AverageThickness: return CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.AverageThickness;
                case CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.MaximumThickness: return CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.MinimumThickness;
                default: throw JMV.EG(P);
            }
        }

        public RSD FGXT
        {
            get
            {
                // Minimum maps to DKQT, average to UKQT and maximum to MKQT; XGXT uses JKQT, QKQT
                // and RKQT in the same order.
                NSD nsd = KGXT.BJET;
                switch (VCL)
                {
                    case CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.MinimumThickness: return nsd.DKQT;
                    case CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.AverageThickness: return nsd.UKQT;
                    case CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.MaximumThickness: return nsd.MKQT;
                    default: throw JMV.EG(VCL);
                }
            }
        }

        public GZD XGXT
        {
            get
            {
                NSD nsd = KGXT.BJET;
                switch (VCL)
                {
                    case CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.MinimumThickness: return nsd.JKQT;
                    case CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.AverageThickness: return nsd.QKQT;
                    case CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.MaximumThickness: return nsd.RKQT;
                    default: throw JMV.EG(VCL);
                }
            }
        }

        public bool ECL => KFL<bool>.ET(KGXT.WJET.UKQT.UMQT) || KFL<bool>.ET(FGXT.UMQT);
        
		public double JCL => FGXT.VMQT;

		/// <summary>
		/// Clamped to be non-positive: 0.3 gives 0 and −0.2 stays −0.2.
		/// </summary>
		public double QCL => Min(design.TVFT, 0);
        
		public bool RCL => design.DVFT;

        public void LGL()
        {
            // Only an existing selection is touched, so calling this does not force the lazy
            // creation in FORT.
            if (configurationSelection != null)
            {
                QBU z = FORT;
                z.Changed = BSO.DT(z.Changed, this);
            }
        }

        public Proflare KCL => FGXT.PEQT;

        /// <summary>
        /// Reads IUQT for the given measurement directly, ignoring VCL and the swap in
        /// EffectiveMeasurement.
        /// </summary>
        public double CCL(CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements P)
        {
            NSD nsd = KGXT.BJET;
            switch (P)
            {
                case CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.MaximumThickness: return nsd.MKQT.IUQT;
                case CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.AverageThickness: return nsd.UKQT.IUQT;
                case CALLEMEX.Gears.GearDesigns.Cylindrical.TolerancedMetalMeasurements.MinimumThickness: return nsd.DKQT.IUQT;
                default: throw JMV.EG(P);
            }
        }

        /// <summary>
        /// These four values double KCL fields; HSU takes ICL as RT, XCL as KT and PCL for the rack
        /// tip radius.
        /// </summary>
        public double FCL => KCL.JE * 2;

		public double XCL => KCL.EE * 2;

        public double ACL(CALLEMEX.Gears.GearDesigns.Cylindrical.ToleranceExtents P)
        {
            // The enum's default value is rejected before any rack is read.
            if (P == default(CALLEMEX.Gears.GearDesigns.Cylindrical.ToleranceExtents))
            {
                throw new NotSupportedException();
            }

            double ValueAt(NSD rack)
            {
                switch (P)
                {
                    case CALLEMEX.Gears.GearDesigns.Cylindrical.ToleranceExtents.Maximum: return rack.MKQT.OUQT;
                    case CALLEMEX.Gears.GearDesigns.Cylindrical.ToleranceExtents.Average: return rack.UKQT.OUQT;
                    case CALLEMEX.Gears.GearDesigns.Cylindrical.ToleranceExtents.Minimum: return rack.DKQT.OUQT;
                    default: throw JMV.EG(P);
                }
            }

            double accl = ValueAt(KGXT.WJET);
            if (!KGXT.VJET) return accl;

            // With VJET set the smaller of the two racks' values is returned, e.g. 1.2 and 1.0
            // give 1.0.
            return Min(accl, ValueAt(KGXT.ZJET));
        }

        public double ICL => KCL.KE * 2;

		public double PCL => KCL.QE * 2;

		public bool NCL => KCL.HasChamferProfile;

		public HAL OCL => ((CALLEMEXObjectBase)KGXT).Status;

        public QBU FORT
        {
            get
            {
                // Lazily creates the selection from the design's QTGT with HasRackViewModel as
                // filter; the private setter goes through SSO.P, which also receives this object.
                if (configurationSelection == null)
                {
                    FORT = new QBU(design.QTGT, HasRackViewModel);
                }

                return configurationSelection;
            }
            private set => SSO.P(value, ref configurationSelection, this);
        }

        #region ZSO

        public void IOO()
        { }

        public void CallBack(object sender)
        {
            OnChanged();
        }

        #endregion

        #region OCA

        /// <summary>
        /// Single notification path: setters and CallBack all end by calling AWRT on the design's
        /// QTGT.
        /// </summary>
        private void OnChanged()
        {
            design.QTGT.AWRT();
        }

        public void ReadAdditionalXml(System.Xml.XmlElement element, CALLEMEX.MastaAPIUtility.TaskProgress progress)
        {
            System.Xml.XmlElement e = element["ManufacturingConfigurationSelection"];
            // Without the element no selection is set here, and FORT builds a default on its next
            // read.
            if (e != null)
            {
                FORT = new QBU(e, design.QTGT, HasRackViewModel);
            }
        }

        public void AddExtraXmlTo(System.Xml.XmlElement newElement, CALLEMEX.MastaAPIUtility.TaskProgress progress, bool forComparison = false, bool isAutoSave = false)
        {
            // Only an already created selection is written.
            if (configurationSelection != null)
            {
                KUL.MT(FORT, newElement, "ManufacturingConfigurationSelection", null, false, false);
            }
        }

        #endregion

        private bool HasRackViewModel(KKD P)
        {
            // The explicit cast throws if PCW returns a non-null object of another type.
            JKD rack = (JKD)P.PCW(design, -1);
            return rack != null;
        }

        /// <summary>
        /// Requires the design's CXCT flag and a non-null LPFT on the selection; reading FORT here
        /// may create it.
        /// </summary>
        public bool AGXT => design.QTGT.CXCT && FORT.LPFT != null;
	}

	#endregion

	#region ISO 6336 Geometry Measurement

	public sealed class ESU
	{
        private readonly EYM gear;
        private readonly EYM otherGear;
		private readonly double centreDistance;

		public ESU(EYM P, EYM TT, double GT)
		{
			centreDistance = GT;
            gear = P;
            otherGear = TT;
        }

		public List<UZP> DT(double P, int TT, double GT)
		{
			List<UZP> l = new List<UZP>();
			// Uses the stored centre distance, P as the radius ro_a, TT as the sample count and GT
			// as the third argument to CGM.RG.
			double ro_bc = centreDistance;
			double ro_b1 = CGM.GT(otherGear);
			double ro_a = P;
			double xx_s = CGM.LG(otherGear) + CGM.LG(gear);
			// If the LG values sum to zero no split is possible and the empty list is returned.
			if (xx_s == 0)
				return l;
			// Splits the centre distance in the ratio of LG values, e.g. 90 with LG 40 for the
			// other gear and 20 for this one gives 60.
			double ro_c = ro_bc * CGM.LG(otherGear) / xx_s;
			double theta_c1 = Acos(ro_b1 / ro_a) - Acos(ro_b1 / ro_c);
			double phi_c = Atan(Abs(ro_a * Sin(theta_c1) / (ro_bc - ro_a * Cos(theta_c1))));
			double s1 = CGM.IG(gear) * ro_a * Sin(theta_c1) / Sin(phi_c);
			double delta_s = CGM.RG(gear, s1 * 2, GT);
			double gamma_s = phi_c + 0.5 * delta_s / Abs(s1);
			// When CGM.PG(gear) holds the angle is shifted by π/RBO and its sign flipped.
			if (CGM.PG(gear))
			{
				gamma_s -= PI / gear.RBO;
				gamma_s *= -1;
			}

			double gamma_c = gamma_s + theta_c1;
			UZP a = HZP.PT(new UZP(0, CGM.IG(gear) * ro_bc), -gamma_s);
			DoubleRange zb = new DoubleRange(-Math.PI / otherGear.RBO, Math.PI / otherGear.RBO);
			// TT sample rotations of the mating gear span plus or minus Math.PI/RBO of the other
			// gear, and each is mapped to this gear through the tooth ratio.
			foreach (double i in zb.GriddedValues(TT, false))
			{
				double s_i = i * otherGear.RBO / gear.RBO * CGM.IG(otherGear);
				// Each point starts from ro_a on the axis, is rotated by gamma_c plus the signed
				// sample angle, combined with the fixed point a through DJUG, then rotated back by
				// s_i.
				UZP b = HZP.PT(HZP.PT(new UZP(0, -CGM.IG(gear) * ro_a), -(gamma_c + CGM.IG(gear) * i)).DJUG(a), -s_i);
				l.Add(b);
			}

			return l;
		}
	}
	#endregion

    #region ISO 6336 Micropitting

    /// <summary>
    /// ISO 6336 Micropitting object
    /// </summary>
    [Description("Micropitting")]
    public sealed class JSU : EHV<JSU>
    {
        /// <summary>
        /// Use the estimated bulk temperature from ISO/TR 15144-1 equation 84.
        /// </summary>
        [BJV("UseEstimatedBulkTemperatureMicroPitting")]
        private bool useEstimatedBulkTemperature;

        /// <summary>
        /// Method used to calculate coefficient of friction in ISO/TR 15144-1:2014.
        /// </summary>
        [BJV("MicropittingCoefficientOfFrictionCalculationMethod")]
        private MicropittingCoefficientOfFrictionCalculationMethod coefficientOfFrictionMethod;

        public JSU()
        {
        }

        [Description("Estimate the bulk temperature using ISO/TR 15144-1:2014 equation 84?")]
        public bool PKUT
        {
            get => useEstimatedBulkTemperature;
            set
            {
                useEstimatedBulkTemperature = value;
                // Each setter stores the value before calling base.MSW.
                base.MSW();
            }
        }

        [Description("Method used to calculate coefficient of friction in ISO/TR 15144-1:2014 Method A")]
        public EnumWithSelectedValue<MicropittingCoefficientOfFrictionCalculationMethod> PGXT
        {
            get => new EnumWithSelectedValue<MicropittingCoefficientOfFrictionCalculationMethod>(NGXT);
            // The wrapper setter forwards to NGXT, so both properties share its notification.
            set => NGXT = value.SelectedItem;
        }

        public MicropittingCoefficientOfFrictionCalculationMethod NGXT
        {
            get => coefficientOfFrictionMethod;
            set
            {
                coefficientOfFrictionMethod = value;
                base.MSW();
            }
        }

    }
    #endregion

    #region Relative Measurement View Model
    /// <summary>
    /// View model of relative measurement. Provides accessors to clean up calculation or 
    /// rating code for readability.
    /// </summary>
    [Description("Relative Measurement View Model")]
    public abstract class QSU<P> : DynamicReportablePropertyCached
        where P : RSU<P>
    {
        private readonly MEM<P> values;

        protected QSU(MEM<P> measuredValues)
        {
            values = measuredValues;
        }

        /// <summary>
        /// Plain value of a relative measurement via KT, while the indexer below exposes the
        /// Overridable form for reading and writing.
        /// </summary>
        public double ROZ(RelativeMeasurements measurement) => measuredRelativeValues.KT(measurement);

        public Overridable<double> this[RelativeMeasurements measurement]
        {
            get => measuredRelativeValues[measurement];
            set => measuredRelativeValues[measurement] = value;
        }

        protected MEM<P> measuredRelativeValues => values;
    }
    #endregion
}
