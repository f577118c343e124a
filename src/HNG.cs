/*
 * Computes ISO 10300-3 tooth-root bending quantities for a hypoid gear pair. Each public property
 * carries an LHV equation tag and builds on the ones before it. Inputs come from the hypoid
 * virtual cylindrical pair WEDT (cast from RWDT) and from JADT (cast from FUV). Every property is
 * recomputed on each access, so a late value such as GODT re-evaluates its whole chain. ZIDT,
 * DPDT, RPDT and DNDT, plus the internal wheel angles QIDT, RIDT and YPDT, come from
 * one-dimensional root solves bounded to ±π. The DNDT residual starts a further solve through WPDT
 * on every evaluation. The protected overrides at the end pass either the pinion or the wheel
 * results to the base class, chosen by CCDT.
 */
using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	[Description("ISO 10300 Single Flank Rating Hypoid Method B2")]
	public sealed class HNG : ENG
	{
		/// <summary>
		/// When RWDT is not a HypoidVirtualCylindricalGearPair this is null, and every member that
		/// reads WEDT throws NullReferenceException, so this method needs that pair type.
		/// </summary>
		private HypoidVirtualCylindricalGearPair WEDT => RWDT as HypoidVirtualCylindricalGearPair;

		/// <summary>
		/// Likewise null unless FUV is an APG; BIDT, JODT, QODT, RODT and ZEV all read it.
		/// </summary>
		private APG JADT => FUV as APG;

		private double NBGT => PKGT.JRL;

		private double QADT => WEDT.BBGT;

		private double RADT => WEDT.ZBGT;

		private double KADT => WEDT.SBGT;

		private double YEDT => WEDT.HSGT;

		private double BEDT => WEDT.HTDT;

		[SFL("Intermediate Value η<sub>D</sub>", "η<sub>D</sub>", MeasurementType.Spatial, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "89")]
		public double CADT => FADT(QADT);

		private double FADT(double P)
		{
			// Computes tan P · (WEDT.UZGT / sin P − WWDT). CADT passes the drive angle QADT and
			// XADT the coast angle RADT. At P = 0 the division gives infinity, and multiplying by
			// tan 0 makes the result NaN.
			double num = Math.Tan(P) * (WEDT.UZGT / Math.Sin(P) - WWDT);
			return num;
		}

		[LHV("ISO 10300-3:2014", "90")]
		[SFL("Intermediate Value η<sub>C</sub>", "η<sub>C</sub>", MeasurementType.Spatial, new UVL[] { })]
		public double XADT => FADT(RADT);

		[LHV("ISO 10300-3:2014", "91")]
		[SFL("Intermediate Angle β<sub>a</sub>", "β<sub>a</sub>", MeasurementType.Angle, new UVL[] { })]
		public double AADT
		{
			get
			{
				// The numerator is GZGT/(2·AWDT) minus VWDT·(sec DZGT − tan DZGT), and the
				// denominator is WWDT − VWDT, so equal WWDT and VWDT divide by zero. Example: DZGT
				// = 0 makes sec − tan equal 1, so the numerator becomes GZGT/(2·AWDT) − VWDT.
				double num = (WEDT.GZGT / 2.0 / AWDT - VWDT * (1.0 / Math.Cos(DZGT) - Math.Tan(DZGT))) / (WWDT - VWDT);
				return Math.Atan(num);
			}
		}

		/// <summary>
		/// Mean of the two PKGT angles JRL (also NBGT) and ERL.
		/// </summary>
		private double DZGT => (NBGT + PKGT.ERL) / 2.0;

		[SFL("Intermediate Angle Different Between β<sub>D</sub> And Δα", "β<sub>D</sub>-Δα", MeasurementType.Angle, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "92")]
		public double IADT => AADT - KADT;

		[LHV("ISO 10300-3:2014", "93")]
		[SFL("Intermediate Angle Different Between β<sub>C</sub> And Δα", "β<sub>C</sub>-Δα", MeasurementType.Angle, new UVL[] { })]
		public double PADT => 0.0 - AADT - KADT;

		[SFL("Intermediate Value g<sub>1</sub>", "g<sub>1</sub>", MeasurementType.Spatial, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "94")]
		public double NADT => (WWDT - VWDT) / Math.Cos(AADT);

		[LHV("ISO 10300-3:2014", "95")]
		[SFL("Wheel Angle Between Centreline And Fillet Point On Drive Side", "Δθ<sub>D</sub>", MeasurementType.Angle, new UVL[] { })]
		public double OADT => LADT(IADT);

		[LHV("ISO 10300-3:2014", "96")]
		[SFL("Wheel Angle Between Centreline And Fillet Point On Coast Side", "Δθ<sub>C</sub>", MeasurementType.Angle, new UVL[] { })]
		public double VADT => LADT(PADT);

		private double LADT(double P)
		{
			// Takes the point at distance NADT, at angle P from a radius of length WBGT, and
			// returns the angle it subtends at the centre. P = 0 gives 0; a denominator of zero
			// gives ±π/2.
			double num = NADT * Math.Sin(P) / (WBGT - NADT * Math.Cos(P));
			return Math.Atan(num);
		}

		[LHV("ISO 10300-3:2014", "97")]
		[SFL("Wheel Angle Between Fillet Point", "Δθ<sub>2</sub>", MeasurementType.Angle, new UVL[] { })]
		public double WADT => 0.5 * (KIDT + OADT + VADT);

		[SFL("Vertical Distance From Pitch Circle To Fillet Point", "y<sub>1</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "98")]
		public double YADT
		{
			get
			{
				double num = OADT;
				// YADT and BADT share the radius (WBGT − NADT·cos IADT)/cos OADT, turned through
				// WADT − OADT. YADT takes WBGT minus its cosine part and BADT takes its sine part,
				// so BADT is 0 when WADT equals OADT.
				double num2 = WBGT - (WBGT - NADT * Math.Cos(IADT)) * Math.Cos(WADT - num) / Math.Cos(num);
				return num2;
			}
		}

		[LHV("ISO 10300-3:2014", "99")]
		[SFL("Horizontal Distance From Centreline To Fillet Point", "x<sub>1</sub>", MeasurementType.Length, new UVL[] { })]
		public double BADT
		{
			get
			{
				double num = OADT;
				double num2 = (WBGT - NADT * Math.Cos(IADT)) * Math.Sin(WADT - num) / Math.Cos(num);
				return num2;
			}
		}

		[SFL("Generated Pressure Angle Of Wheel At Fillet Point", "α<sub>LN2</sub>", MeasurementType.Angle, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "100")]
		public double ZADT => QADT - WADT;

		[SFL("Distance From Centreline To Tool Critical Drive Side Fillet Point", "μ<sub>1D</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "101")]
		public double SADT => TIDT(true);

		[LHV("ISO 10300-3:2014", "102")]
		[SFL("Distance From Centreline To Tool Critical Coast Side Fillet Point", "μ<sub>1C</sub>", MeasurementType.Length, new UVL[] { })]
		public double HIDT => TIDT(false);

		private double TIDT(bool P)
		{
			double num = (P ? CADT : XADT);
			double num2 = (P ? QADT : RADT);
			double num3 = (P ? 1.0 : (-1.0));
			// The sign flips the LWDT term: +LWDT·(sec − tan) on the drive side, −LWDT·(sec − tan)
			// on the coast side.
			double num4 = num + Math.Tan(num2) * (YWDT + WWDT) + num3 * LWDT * (1.0 / Math.Cos(num2) - Math.Tan(num2));
			return num4;
		}

		[LHV("ISO 10300-3:2014", "103")]
		[SFL("Wheel Angle Between Centreline And Critical Point Drive Side Fillet Point", "θ<sub>DLS</sub>", MeasurementType.Angle, new UVL[] { })]
		public double GIDT => DIDT(true);

		private double DIDT(bool P)
		{
			double num = (P ? SADT : HIDT);
			// Angle whose tangent is the tool distance μ over WBGT + YWDT; SADT feeds GIDT and
			// HIDT feeds UIDT.
			double num2 = num / (WBGT + YWDT);
			return Math.Atan(num2);
		}

		[LHV("ISO 10300-3:2014", "104")]
		[SFL("Wheel Angle Between Centreline And Critical Point Coast Side Fillet Point", "θ<sub>CLS</sub>", MeasurementType.Angle, new UVL[] { })]
		public double UIDT => DIDT(false);

		[LHV("ISO 10300-3:2014", "105")]
		[SFL("Radius From Tool Centre To Critical Pinion Drive Side Fillet Point", "R<sub>DL2</sub>", MeasurementType.Length, new UVL[] { })]
		public double MIDT => EIDT(true);

		private double EIDT(bool P)
		{
			double num = (P ? GIDT : UIDT);
			// Hypotenuse that matches DIDT, equal to √((WBGT+YWDT)² + μ²). Example: WBGT+YWDT = 4
			// and μ = 3 give θ = atan 0.75 and a result of 5.
			double num2 = (WBGT + YWDT) / Math.Cos(num);
			return num2;
		}

		[LHV("ISO 10300-3:2014", "106")]
		[SFL("Radius From Tool Centre To Critical Pinion Coast Side Fillet Point", "R<sub>CL2</sub>", MeasurementType.Length, new UVL[] { })]
		public double JIDT => EIDT(false);

		[LHV("ISO 10300-3:2014", "110")]
		[SFL("Wheel Angle From Centreline To Tooth Surface At Critical Fillet Point On Drive Side", "θ<sub>D2o</sub>", MeasurementType.Angle, new UVL[] { })]
		public double QIDT => CIDT(true);

		[LHV("ISO 10300-3:2014", "111")]
		[SFL("Wheel Angle From Centreline To Tooth Surface At Critical Fillet Point On Coast Side", "θ<sub>C2o</sub>", MeasurementType.Angle, new UVL[] { })]
		public double RIDT => CIDT(false);

		/// <summary>
		/// Growth rate of the exponential curve WBGT·exp(θ·TZGT) in BPDT, CIDT and the log
		/// inverses. A zero value divides by zero in AIDT, WIDT, OPDT and MNDT.
		/// </summary>
		private double TZGT => Math.Tan(WEDT.HZGT);

		/// <summary>
		/// Half and a third of KIDT serve as solver starting guesses, and WADT adds it in.
		/// </summary>
		private double KIDT => WEDT.PGDT;

		/// <summary>
		/// Solves WBGT·exp(θ·TZGT)·sin θ = target for θ. P picks the target, SADT for the drive
		/// side and HIDT for the coast side, and the sign of the starting guess ±KIDT/2.
		/// </summary>
		private double CIDT(bool P)
		{
			double startingGuess = 0.5 * KIDT;
			startingGuess *= (P ? 1.0 : (-1.0));
			double target = (P ? SADT : HIDT);
			DoubleRange xBPBound = new DoubleRange(0.0 - Math.PI, Math.PI);
			Func<double, object[], double> function = (angle, args) => WBGT * Math.Exp(angle * TZGT) * Math.Sin(angle) - target;
			// Every solver in this class works inside the symmetric interval ±Math.PI with the same
			// two tolerances. A root outside that interval is not reported.
			IRN solver = new IRN(new CRN(function.Invoke), xBPBound, 1E-09, 1E-08, Array.Empty<object>());
			// Each solver here is built, then called through QD with its starting guess, and only
			// then read through FU; the value FU returns is passed back unchanged.
			solver.QD(startingGuess);
			double result = solver.FU();
			if (!double.IsNaN(result))
			{
				return result;
			}
			return double.NaN;
		}

		[SFL("Pinion Angle From Centreline To Tooth Surface At Critical Drive Side Fillet Point", "θ<sub>D1o</sub>", MeasurementType.Angle, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "112")]
		public double FIDT => AIDT(true);

		[SFL("Pinion Angle From Centreline To Tooth Surface At Critical Coast Side Fillet Point", "θ<sub>C1o</sub>", MeasurementType.Angle, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "113")]
		public double XIDT => AIDT(false);

		private double AIDT(bool P)
		{
			double num = (P ? QIDT : RIDT);
			// Inverts x = LBGT·(1 − exp(θ·TZGT)) for θ. The log argument must be positive: JZGT
			// equal to LBGT gives negative infinity, and a larger JZGT gives NaN.
			double num2 = Math.Log(1.0 - WEDT.JZGT(num) / LBGT) / TZGT;
			return num2;
		}

		[LHV("ISO 10300-3:2014", "114")]
		[SFL("Wheel Difference Angle Between Tool And Surface At Drive Side Fillet Point", "Δθ<sub>D2o</sub>", MeasurementType.Angle, new UVL[] { })]
		public double IIDT => GIDT - QIDT;

		[LHV("ISO 10300-3:2014", "115")]
		[SFL("Wheel Difference Angle Between Tool And Surface At Coast Side Fillet Point", "Δθ<sub>C2o</sub>", MeasurementType.Angle, new UVL[] { })]
		public double PIDT => UIDT - RIDT;

		[LHV("ISO 10300-3:2014", "116")]
		[SFL("Pinion Difference Angle Between Tool And Surface At Drive Side Fillet Point", "Δθ<sub>D1o</sub>", MeasurementType.Angle, new UVL[] { })]
		public double NIDT => VIDT(true);

		[SFL("Pinion Difference Angle Between Tool And Surface At Coast Side Fillet Point", "Δθ<sub>C1o</sub>", MeasurementType.Angle, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "117")]
		public double OIDT => VIDT(false);

		private double VIDT(bool P)
		{
			double num = (P ? IIDT : PIDT);
			double num2 = (P ? MIDT : JIDT);
			// Uses the same ratio as XNDT: −R·sin Δ over WBGT + LBGT − R·cos Δ, with R = MIDT or
			// JIDT for the drive or coast side. This method returns the ratio itself.
			double num3 = (0.0 - num2) * Math.Sin(num) / (WBGT + LBGT - num2 * Math.Cos(num));
			return num3;
		}

		[LHV("ISO 10300-3:2014", "118")]
		[SFL("Pinion Angle Unbalance Between Fillet Point", "Δθ<sub>1</sub>", MeasurementType.Angle, new UVL[] { })]
		public double LIDT
		{
			get
			{
				// Half the sum of the pinion surface angles FIDT and XIDT and the pinion
				// difference angles NIDT and OIDT.
				double num = 0.5 * (XIDT + FIDT + NIDT + OIDT);
				return num;
			}
		}

		[SFL("Pinion Angle From Centreline To Pinion Tip", "θ<sub>Do</sub>", MeasurementType.Angle, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "119")]
		public double WIDT => Math.Log(1.0 - WEDT.KZGT / LBGT) / TZGT;

		/// <summary>
		/// YMV is divided by YEDT.RT() in both UODT and JODT.
		/// </summary>
		private double YMV => RWDT.ZHDT;

		private double YIDT()
		{
			// Solves KODT = 0 from −KIDT/2. At the root, TPDT equals HPDT for the same angle.
			double p = (0.0 - KIDT) / 2.0;
			DoubleRange xBPBound = new DoubleRange(0.0 - Math.PI, Math.PI);
			Func<double, object[], double> function = KODT;
			IRN solver = new IRN(new CRN(function.Invoke), xBPBound, 1E-09, 1E-08, Array.Empty<object>());
			solver.QD(p);
			double result = ((FRN)solver).FU();
			if (!double.IsNaN(result))
			{
				return result;
			}
			return double.NaN;
		}

		private double BIDT(double P, double TT, bool GT)
		{
			double num = QADT + TT;
			// The offset d is the absolute gap between P and WEDT.AZGT, measured along the
			// direction a = QADT + TT. The result is √(r.RT() − d.RT()·cos(a).RT()) − d·sin a, and
			// a negative radicand gives NaN.
			double num2 = Math.Abs(P - WEDT.AZGT);
			// GT true takes HJDT, used by TPDT and KODT; false takes TJDT, used by EPDT and CODT.
			double num3 = (GT ? JADT.HJDT : JADT.TJDT);
			double num4 = Math.Sqrt(num3.RT() - num2.RT() * Math.Cos(num).RT()) - num2 * Math.Sin(num);
			return num4;
		}

		[SFL("Wheel Angle From Pinion Tip To Point Of Load Application", "θ<sub>D3</sub>", MeasurementType.Angle, new UVL[] { })]
		public double ZIDT => YIDT();

		[LHV("ISO 10300-3:2014", "137")]
		[SFL("Δr<sub>3</sub>", "Δr<sub>3</sub>", MeasurementType.Length, new UVL[] { })]
		public double SIDT => WEDT.JZGT(ZIDT);

		[SFL("h<sub>3</sub>", "h<sub>3</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "138")]
		public double HPDT => WEDT.QZGT(SIDT, ZIDT);

		[LHV("ISO 10300-3:2014", "139")]
		[SFL("h<sub>3o</sub>", "h<sub>3o</sub>", MeasurementType.Length, new UVL[] { })]
		public double TPDT => BIDT(SIDT, ZIDT, GT: true);

		private double GPDT()
		{
			// Solves CODT = 0 from KIDT/3. At the root, EPDT equals MPDT.
			double p = KIDT / 3.0;
			DoubleRange xBPBound = new DoubleRange(0.0 - Math.PI, Math.PI);
			Func<double, object[], double> function = CODT;
			IRN solver = new IRN(new CRN(function.Invoke), xBPBound, 1E-09, 1E-08, Array.Empty<object>());
			solver.QD(p);
			double result = ((FRN)solver).FU();
			if (!double.IsNaN(result))
			{
				return result;
			}
			return double.NaN;
		}

		[SFL("Pinion Angle From Wheel Tip To Point Of Load Application", "θ<sub>D4</sub>", MeasurementType.Angle, new UVL[] { })]
		public double DPDT => GPDT();

		[LHV("ISO 10300-3:2014", "140")]
		[SFL("Δr<sub>4</sub>", "Δr<sub>4</sub>", MeasurementType.Length, new UVL[] { })]
		public double UPDT => WEDT.JZGT(DPDT);

		[SFL("h<sub>4</sub>", "h<sub>4</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "141")]
		public double MPDT => WEDT.QZGT(UPDT, DPDT);

		[SFL("h<sub>4o</sub>", "h<sub>4o</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "142")]
		public double EPDT => BIDT(UPDT, DPDT, GT: false);

		[LHV("ISO 10300-3:2014", "143")]
		[SFL("Distance From Pitch Circle To Point Of Load Application", "Δr<sub>LN2</sub>", MeasurementType.Length, new UVL[] { })]
		public double JPDT
		{
			get
			{
				// Example: SIDT = 0, ZIDT = 0 and WADT = 0 make ZADT equal QADT, so the ratio of
				// cosines is 1 and the result is 0.
				double num = (WBGT + SIDT) * Math.Cos(QADT + ZIDT) / Math.Cos(ZADT) - WBGT;
				return num;
			}
		}

		private double QPDT()
		{
			// Solves FODT = 0 from 2·QADT. At the root, APDT (FPDT + JPDT) equals IPDT.
			double p = 2.0 * QADT;
			DoubleRange xBPBound = new DoubleRange(0.0 - Math.PI, Math.PI);
			Func<double, object[], double> function = FODT;
			IRN solver = new IRN(new CRN(function.Invoke), xBPBound, 1E-09, 1E-08, Array.Empty<object>());
			solver.QD(p);
			double result = ((FRN)solver).FU();
			if (!double.IsNaN(result))
			{
				return result;
			}
			return double.NaN;
		}

		[SFL("Angle Between Centreline And Line From Point Of Load Application And Fillet Point On Wheel", "α<sub>2oo</sub>", MeasurementType.Angle, new UVL[] { })]
		public double RPDT => QPDT();

		[SFL("Wheel Horizontal Distance From Centreline To Critical Fillet Point", "s<sub>N2</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "144")]
		public double KPDT => CPDT(RPDT);

		private double CPDT(double P)
		{
			// CPDT and XPDT give the point at distance VWDT from (BADT, YADT) along angle P. The
			// horizontal part is reduced by VWDT·cos P and the vertical part is raised by VWDT·sin
			// P.
			return BADT - VWDT * Math.Cos(P);
		}

		[LHV("ISO 10300-3:2014", "145")]
		[SFL("Vertical Distance From Pitch Circle To Critical Fillet Point", "y<sub>2</sub>", MeasurementType.Length, new UVL[] { })]
		public double FPDT => XPDT(RPDT);

		private double XPDT(double P)
		{
			return YADT + VWDT * Math.Sin(P);
		}

		[LHV("ISO 10300-3:2014", "146")]
		[SFL("Wheel Load Height At Weakest Section", "h<sub>N2</sub>", MeasurementType.Length, new UVL[] { })]
		public double APDT => FPDT + JPDT;

		[LHV("ISO 10300-3:2014", "147")]
		[SFL("Auxiliary Value h<sub>N2o</sub>", "h<sub>N2o</sub>", MeasurementType.Length, new UVL[] { })]
		public double IPDT => PPDT(RPDT);

		private double PPDT(double P)
		{
			double num = CPDT(P);
			// Half the horizontal distance over tan P, so P = 0 divides by zero.
			return num / 2.0 / Math.Tan(P);
		}

		[SFL("Wheel Tooth Strength Factor", "h<sub>N2o</sub>", MeasurementType.Spatial, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "148")]
		public double NPDT => KPDT.RT() / APDT;

		[LHV("ISO 10300-3:2014", "149")]
		[SFL("Pinion Angle From Pitch To Point Of Load Application", "θ<sub>D5</sub>", MeasurementType.Angle, new UVL[] { })]
		public double OPDT => Math.Log(1.0 - UPDT / LBGT) / TZGT;

		[LHV("ISO 10300-3:2014", "150")]
		[SFL("Pinion Pressure Angle At Point Of Load Application", "α<sub>LN1</sub>", MeasurementType.Angle, new UVL[] { })]
		public double VPDT
		{
			get
			{
				double num = QADT;
				// Adds the solved wheel angle DPDT and the pinion unbalance LIDT to QADT, and
				// subtracts the pinion angle OPDT found from UPDT.
				return num + DPDT - OPDT + LIDT;
			}
		}

		[SFL("Pinion Radial Distance To Point Of Load Application", "r<sub>41o</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "151")]
		public double LPDT => (LBGT - UPDT) * Math.Cos(QADT + DPDT) / Math.Cos(VPDT);

		/// <summary>
		/// Finds the wheel angle at which the tooth-surface offset minus the tool distance for
		/// pressure angle P equals SADT. The starting guess is half of KIDT, like the half-angle
		/// guesses used elsewhere.
		/// </summary>
		private double WPDT(double P)
		{
			double startingGuess = 0.5 * KIDT;
			double target = SADT;
			DoubleRange xBPBound = new DoubleRange(0.0 - Math.PI, Math.PI);
			Func<double, object[], double> function = (angle, args) =>
			{
				// The angle gives a radius on the exponential curve. That radius gives a vertical
				// distance for pressure angle P and a horizontal offset, and the residual is zero
				// when offset − distance equals SADT. SADT is recomputed through TIDT on every
				// evaluation.
				double radius = BPDT(angle);
				double distance = SPDT(radius, angle, P);
				double offset = TNDT(radius, angle);
				return offset - distance - target;
			};
			IRN solver = new IRN(new CRN(function.Invoke), xBPBound, 1E-09, 1E-08, Array.Empty<object>());
			solver.QD(startingGuess);
			double result = solver.FU();
			if (!double.IsNaN(result))
			{
				return result;
			}
			return double.NaN;
		}

		[SFL("Wheel Angle Between Centreline And Pinion Fillet", "θ<sub>D2oo</sub>", MeasurementType.Angle, new UVL[] { })]
		public double YPDT => WPDT(DNDT);

		private double BPDT(double P)
		{
			// The exponential curve radius; P = 0 returns WBGT.
			return WBGT * Math.Exp(P * TZGT);
		}

		[SFL("Δr<sub>5</sub>", "Δr<sub>5</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "152")]
		public double ZPDT => BPDT(YPDT);

		private double SPDT(double P, double TT, double GT)
		{
			// The vertical gap WBGT + YWDT − LWDT − P·cos TT, divided by tan GT; GT = 0 divides by
			// zero.
			return (WBGT + YWDT - LWDT - P * Math.Cos(TT)) / Math.Tan(GT);
		}

		[LHV("ISO 10300-3:2014", "153")]
		[SFL("μ<sub>D2</sub>", "μ<sub>D2</sub>", MeasurementType.Length, new UVL[] { })]
		public double HNDT => SPDT(ZPDT, YPDT, DNDT);

		private double TNDT(double P, double TT)
		{
			// Horizontal component of radius P at angle TT.
			return P * Math.Sin(TT);
		}

		[LHV("ISO 10300-3:2014", "154")]
		[SFL("μ<sub>D</sub>", "μ<sub>D2</sub>", MeasurementType.Length, new UVL[] { })]
		public double GNDT => TNDT(ZPDT, YPDT);

		[SFL("α<sub>Do</sub>", "α<sub>Do</sub>", MeasurementType.Angle, new UVL[] { })]
		public double DNDT => UNDT();

		private double UNDT()
		{
			// Solves XODT = 0 from NBGT. Each residual evaluation runs its own WPDT solve, so this
			// is a nested root search.
			double p = NBGT;
			DoubleRange xBPBound = new DoubleRange(0.0 - Math.PI, Math.PI);
			Func<double, object[], double> function = XODT;
			IRN solver = new IRN(new CRN(function.Invoke), xBPBound, 1E-09, 1E-08, Array.Empty<object>());
			solver.QD(p);
			double result = ((FRN)solver).FU();
			if (!double.IsNaN(result))
			{
				return result;
			}
			return double.NaN;
		}

		private double MNDT(double P)
		{
			// Maps a wheel angle to a pinion angle with equal travel: LBGT·(1 − e^{θ₁·t}) =
			// WBGT·(e^{θ₂·t} − 1), where t = TZGT. P = 0 gives 0.
			return Math.Log(1.0 - WBGT / LBGT * (Math.Exp(P * TZGT) - 1.0)) / TZGT;
		}

		[LHV("ISO 10300-3:2014", "155")]
		[SFL("Pinion Angle Between Centreline And Pinion Fillet", "θ<sub>D1oo</sub>", MeasurementType.Angle, new UVL[] { })]
		public double ENDT => MNDT(YPDT);

		private double JNDT(double P)
		{
			double num = SADT;
			// The numerator is SADT − LWDT·cos P and the denominator WBGT + YWDT − LWDT + LWDT·sin
			// P. CNDT divides that same denominator by cos TT.
			double num2 = (num - LWDT * Math.Cos(P)) / (WBGT + YWDT - LWDT + LWDT * Math.Sin(P));
			return Math.Atan(num2);
		}

		[LHV("ISO 10300-3:2014", "156")]
		[SFL("Wheel Rotation Through Path Of Action", "θ<sub>L2o</sub>", MeasurementType.Angle, new UVL[] { })]
		public double QNDT => JNDT(DNDT);

		private double RNDT(double P, double TT)
		{
			return P - TT;
		}

		[LHV("ISO 10300-3:2014", "157")]
		[SFL("Wheel Angle Difference Between Path Of Action And Tooth Surface At Pinion Fillet", "Δθ<sub>2oo</sub>", MeasurementType.Angle, new UVL[] { })]
		public double KNDT => RNDT(QNDT, YPDT);

		private double CNDT(double P, double TT)
		{
			// With TT = JNDT(P) this is the hypotenuse of JNDT's triangle. Example: a denominator
			// of 4 and a numerator of 3 give a radius of 5.
			return (WBGT + YWDT - LWDT + LWDT * Math.Sin(P)) / Math.Cos(TT);
		}

		[LHV("ISO 10300-3:2014", "158")]
		[SFL("Wheel Radius To Pinion Fillet Point", "r<sub>L2o</sub>", MeasurementType.Length, new UVL[] { })]
		public double FNDT => CNDT(DNDT, QNDT);

		private double XNDT(double P, double TT)
		{
			// The same ratio as VIDT, turned into an angle with atan.
			double num = (0.0 - P) * Math.Sin(TT) / (WBGT + LBGT - P * Math.Cos(TT));
			return Math.Atan(num);
		}

		[SFL("Pinion Angle To Fillet Point", "Δθ<sub>D1oo</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "159")]
		public double ANDT => XNDT(FNDT, KNDT);

		private double INDT(double P, double TT)
		{
			// Subtracts the vertical part P·sin TT from WBGT + YWDT and scales by sec TT.
			return (WBGT + YWDT - P * Math.Sin(TT)) / Math.Cos(TT);
		}

		[LHV("ISO 10300-3:2014", "160")]
		[SFL("Pinion Radius To Fillet Point", "r<sub>L1o</sub>", MeasurementType.Length, new UVL[] { })]
		public double PNDT => INDT(FNDT, ANDT);

		private double NNDT(double P, double TT)
		{
			// Removes the pinion fillet angle and the pinion angle to the fillet from the
			// unbalance LIDT.
			return LIDT - P - TT;
		}

		[SFL("Pinion Angle From Centreline To Fillet Point", "Δθ<sub>1</sub>-θ<sub>L1o</sub>-", MeasurementType.Angle, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "161")]
		public double ONDT => NNDT(ENDT, ANDT);

		private double VNDT(double P, double TT, double GT)
		{
			// P − GT + TT: the pressure angle DNDT less the wheel angle YPDT plus the pinion angle
			// ENDT.
			return P - GT + TT;
		}

		[SFL("Angle Between Centreline And Line From Point Of Load Application And Fillet Point On Pinion", "α<sub>1</sub>", MeasurementType.Angle, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "162")]
		public double LNDT => VNDT(DNDT, ENDT, YPDT);

		private double WNDT(double P, double TT)
		{
			// WNDT, BNDT and SNDT mirror the wheel steps: the horizontal part of a radius, LPDT
			// less the vertical part, and half a width over the tangent of an angle.
			return P * Math.Sin(TT);
		}

		[SFL("Pinion Horizontal Distance To Critical Fillet Point", "S<sub>N1</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "163")]
		public double YNDT => WNDT(PNDT, ONDT);

		private double BNDT(double P, double TT)
		{
			return LPDT - P * Math.Cos(TT);
		}

		[LHV("ISO 10300-3:2014", "164")]
		[SFL("Pinion Load Height At Weakest Section", "h<sub>N1</sub>", MeasurementType.Length, new UVL[] { })]
		public double ZNDT => BNDT(PNDT, ONDT);

		private double SNDT(double P, double TT)
		{
			return P / 2.0 / Math.Tan(TT);
		}

		[LHV("ISO 10300-3:2014", "165")]
		[SFL("Auxiliary Value h<sub>N1o</sub>", "h<sub>N10</sub>", MeasurementType.Length, new UVL[] { })]
		public double HODT => SNDT(YNDT, LNDT);

		[SFL("Pinion Tooth Strength Factor", "x<sub>N1</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "166")]
		public double TODT => YNDT.RT() / ZNDT;

		[LHV("ISO 10300-3:2014", "167")]
		[SFL("Tooth Form Factor For Hypoid Gear", "Y<sub>Fa</sub>", MeasurementType.Spatial, new UVL[] { })]
		public double GODT
		{
			get
			{
				// CCDT true takes the values labelled as pinion, false the wheel ones. 1/(1/num3)
				// returns num3, including 0, since 1/0 is infinity and 1/infinity is 0. Together
				// this gives (2/3)·(x − tan α/(3·s)).
				double num = (CCDT ? YNDT : KPDT);
				double num2 = (CCDT ? VPDT : ZADT);
				double num3 = (CCDT ? TODT : NPDT);
				double num4 = 2.0 / 3.0 * (1.0 / (1.0 / num3) - Math.Tan(num2) / 3.0 / num);
				return num4;
			}
		}

		[SFL("Mean Face Width", "B<sub>k</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "168")]
		public double DODT => UODT(CCDT);

		private double UODT(bool P)
		{
			// P true reads WAGT.JRV, false reads YAGT.JRV; DODT passes CCDT.
			double num = (P ? PKGT.WAGT.JRV : PKGT.YAGT.JRV);
			double num2 = num * BEDT * YMV / YEDT.RT();
			return num2;
		}

		[LHV("ISO 10300-3:2014", "169")]
		[SFL("Contact Shift Due To Load For Pinion", "x<sub>oo1</sub>", MeasurementType.Spatial, new UVL[] { })]
		public double MODT => JODT(P: true);

		[LHV("ISO 10300-3:2014", "170")]
		[SFL("Contact Shift Due To Load For Wheel", "x<sub>oo2</sub>", MeasurementType.Spatial, new UVL[] { })]
		public double EODT => JODT(P: false);

		private double JODT(bool P)
		{
			double num = (P ? 1.0 : (-1.0));
			// The sign subtracts the load-shift term for the pinion and adds it for the wheel.
			double num2 = DODT * NWDT - num * UODT(P) * JADT.ZEDT * YMV / YEDT.RT();
			return num2;
		}

		[LHV("ISO 10300-3:2014", "171")]
		[SFL("Transverse Radius To Point Of Load Application For Pinion", "r<sub>my01</sub>", MeasurementType.Length, new UVL[] { })]
		public double QODT
		{
			get
			{
				double kHDT = DRDT.KHDT;
				double num = JADT.PKGT.WAGT.QEL / 2.0;
				// Scales half of WAGT.QEL by (KHDT + MODT)/KHDT, so KHDT = 0 divides by zero, then
				// adds (LPDT − LBGT)·AWDT. RODT does the same with YAGT, EODT and JPDT.
				double num2 = num * (kHDT + MODT) / kHDT + (LPDT - LBGT) * AWDT;
				return num2;
			}
		}

		[SFL("Transverse Radius To Point Of Load Application For Wheel", "r<sub>my02</sub>", MeasurementType.Length, new UVL[] { })]
		[LHV("ISO 10300-3:2014", "172")]
		public double RODT
		{
			get
			{
				double kHDT = DRDT.KHDT;
				double num = JADT.PKGT.YAGT.QEL / 2.0;
				double num2 = num * (kHDT + EODT) / kHDT + JPDT * AWDT;
				return num2;
			}
		}

		/// <summary>
		/// Every override picks its value from CCDT in the same way as GODT, with pinion values
		/// when CCDT is true and wheel values otherwise.
		/// </summary>
		protected override double OEV => JODT(CCDT);

		protected override double VEV => (!CCDT) ? NPDT : TODT;

		protected override double LEV => (!CCDT) ? APDT : ZNDT;

		protected override double WEV => GODT;

		protected override double YEV => (!CCDT) ? RODT : QODT;

		protected override double BEV => (!CCDT) ? KPDT : YNDT;

		protected override double ZEV => (!CCDT) ? JADT.UJDT : JADT.DJDT;

		public HNG(OPG P, CPG<DPG> TT)
			: base(P, TT)
		{
		}

		private double KODT(double P, object[] TT)
		{
			// Residual for YIDT: at angle P, the BIDT height using HJDT minus the QZGT height,
			// both evaluated at the JZGT offset.
			double num = WEDT.JZGT(P);
			double num2 = WEDT.QZGT(num, P);
			double num3 = BIDT(num, P, GT: true);
			return num3 - num2;
		}

		private double CODT(double P, object[] TT)
		{
			// Same as KODT, but with TJDT; GPDT solves it for DPDT.
			double num = WEDT.JZGT(P);
			double num2 = WEDT.QZGT(num, P);
			double num3 = BIDT(num, P, GT: false);
			return num3 - num2;
		}

		private double FODT(double P, object[] TT)
		{
			// XPDT(P) + JPDT gives the load height and PPDT(P) the auxiliary value; their
			// difference is the residual for RPDT.
			double num = XPDT(P);
			double num2 = num + JPDT;
			double num3 = PPDT(P);
			return num2 - num3;
		}

		private double XODT(double P, object[] TT)
		{
			// Repeats the chain that ENDT through HODT compute, but with trial angle P in place of
			// DNDT, so the root makes ZNDT equal HODT.
			double num = WPDT(P);
			double num2 = MNDT(num);
			double num3 = JNDT(P);
			double num4 = RNDT(num3, num);
			double num5 = CNDT(P, num3);
			double num6 = XNDT(num5, num4);
			double num7 = INDT(num5, num6);
			double num8 = NNDT(num2, num6);
			double t = VNDT(P, num2, num);
			double v = WNDT(num7, num8);
			double x = BNDT(num7, num8);
			double y = SNDT(v, t);
			return x - y;
		}
	}
}
