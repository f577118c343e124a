/*
 * Models a plastic cylindrical gear material. It holds a chosen plastic class entry, four
 * temperatures and two flags for custom S-N curves. It turns a failure mode, temperature, cycle
 * count and lubricant into an allowable stress in pascals (WRMT), and turns a stress back into a
 * cycle count (YRMT). Choosing a material name copies a set of values from the matching catalogue
 * entry into this material. VRMT and LRMT pass WRMT results through Cache, and ZCV and SCV feed
 * them cycle, temperature and lubricant values read from the IYUT curve object. Most setters call
 * OnChanged.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

namespace CALLEMEX
{
	[Description("Plastic Cylindrical Gear Material")]
	public sealed class GSG : WHD
	{
		/// <summary>
		/// Defaults to Root; the MRMT setter accepts only values listed by ERMT.
		/// </summary>
		[BJV("FailureMode")]
		private FailureModes failureMode = FailureModes.Root;

		[BJV("UseCustomSNCurveContact")]
		private bool useCustomSNCurveContact;

		[BJV("UseCustomSNCurveBending")]
		private bool useCustomSNCurveBending;

		/// <summary>
		/// Starts as an Acetal entry, but no AU handler is attached to this initial object; KRMT's
		/// setter attaches one only when a different entry is assigned.
		/// </summary>
		[BJV("PlasticMaterialType")]
		private NXP plasticMaterialType = new NXP(PlasticMaterialClasses.Acetal);

		[BJV("PermissibleTempeartureForContinuousOperation")]
		private double permissibleTemperatureContinuous = 90.0;

		[BJV("PermissibleTempeartureForIntermittentOperation")]
		private double permissibleTemperatureIntermittent = 155.0;

		[BJV("GlassTransitionTemperature")]
		private double glassTransitionTemperature = 39.0;

		[BJV("MeltingTemperature")]
		private double meltingTemperature = 245.0;

		private OSG plasticSNCurve;

		/// <summary>
		/// Upper bound that the ELO setter enforces and prints in its error message.
		/// </summary>
		public const double DRD = 5E+10;

		public FailureModes MRMT
		{
			get
			{
				return failureMode;
			}
			set
			{
				// Checks against ERMT, which allows three modes, while the stress methods below
				// accept only the two in JRMT; FracturePitting can be stored here but WRMT rejects
				// it.
				if (!ERMT.Contains(value))
				{
					throw new ArgumentException("Invalid failure mode for plastic gears.");
				}
				failureMode = value;
			}
		}

		public IEnumerable<FailureModes> ERMT
		{
			get
			{
				yield return FailureModes.Pitting;
				yield return FailureModes.Root;
				yield return FailureModes.FracturePitting;
			}
		}

		public IEnumerable<FailureModes> JRMT
		{
			get
			{
				yield return FailureModes.Pitting;
				yield return FailureModes.Root;
			}
		}

		/// <summary>
		/// Forwards the AU event of the current NXP entry, so edits made to that entry mark this
		/// material as changed.
		/// </summary>
		private void OnPlasticMaterialTypeChanged(object sender, EventArgs e)
		{
			OnChanged();
		}

		public override bool AOO(XTW<YGW> P)
		{
			// Counts as equal only when P is also a GSG, its plastic entry compares equal through
			// AOO and the base comparison also holds.
			return ((P is GSG other) && KRMT.AOO(other.KRMT) && base.AOO(P));
		}

		public bool RRMT(params PlasticMaterialClasses[] P)
		{
			return KRMT.RRMT(P);
		}

		public NXP KRMT
		{
			get
			{
				return plasticMaterialType;
			}
			set
			{
				// Only a different reference counts as a change, so assigning the same entry again
				// neither moves the handler nor raises OnChanged.
				if (plasticMaterialType != value)
				{
					if (plasticMaterialType != null)
					{
						plasticMaterialType.AU -= OnPlasticMaterialTypeChanged;
					}
					plasticMaterialType = value;
					// Assigning null clears the entry without raising OnChanged, and later reads
					// of CRMT or PRMT then dereference null.
					if (plasticMaterialType != null)
					{
						plasticMaterialType.AU += OnPlasticMaterialTypeChanged;
						OnChanged();
					}
				}
			}
		}

		[TypeConverter(typeof(CALLEMEX.Utility.Property.ListWithSelectedItemConverter))]
		[SFL("Material Type", new UVL[] { })]
		public override ListWithSelectedItem<string> VCV
		{
			get
			{
				// Builds a new list wrapper on every read, with the current name as the selection
				// and the cached name list as the options.
				return new ListWithSelectedItem<string>(CRMT, LQMT);
			}
			set
			{
				CRMT = value.SelectedItem;
			}
		}

		public string CRMT
		{
			get
			{
				return KRMT.YIY;
			}
			set
			{
				NXP currentMaterial = KRMT;
				if (currentMaterial.YIY != value)
				{
					// Takes the first catalogue entry whose name matches; if none matches, nothing
					// changes. Example: choosing the name of a catalogue entry replaces KRMT and
					// then overwrites eight values with that entry's defaults.
					foreach (NXP current in AvailableMaterials)
					{
						if (current.YIY == value)
						{
							// KRMT must be assigned before the reads below, because each
							// KRMT.xRDG() call reads from the newly chosen entry.
							KRMT = current;
							base.GWHT = KRMT.ORDG();
							LCV = KRMT.VRDG();
							ELO = KRMT.LRDG();
							base.DWHT = KRMT.WRDG();
							FRMT = KRMT.YRDG();
							XRMT = KRMT.BRDG();
							ARMT = KRMT.ZRDG();
							IRMT = KRMT.SRDG();
							break;
						}
					}
				}
			}
		}

		public List<string> LQMT
		{
			get
			{
				// Builds the name list on the first read and stores it under
				// "AvailableMaterialNames", so later reads return the stored list even if the
				// catalogue has changed since.
				if (!base.Cache.FT<List<string>>("AvailableMaterialNames", out List<string> ret))
				{
					List<string> list = new List<string>();
					foreach (NXP current in AvailableMaterials)
					{
						list.Add(current.YIY);
					}
					base.Cache.set_CT("AvailableMaterialNames", ret = list);
				}
				return ret;
			}
		}

		private IEnumerable<NXP> AvailableMaterials
		{
			get
			{
				return NXP.NRDG;
			}
		}

		[Description("Also known as Thermal Conductivity")]
		[SFL("Heat Conductivity", "&lambda;", MeasurementType.ThermalConductivity, new UVL[] { })]
		public override double LCV
		{
			get
			{
				return base.LCV;
			}
			set
			{
				base.LCV = value;
				OnChanged();
			}
		}

		[SFL("Modulus Of Elasticity", "E", MeasurementType.Modulus, new UVL[] { })]
		[OFL(0.0, 50000000000.0)]
		public override double ELO
		{
			get
			{
				return base.ELO;
			}
			set
			{
				// Both bounds are inclusive: 0 and exactly 5E+10 are accepted, while -1 or 5.1E+10
				// throw before the base value is touched.
				if (value < 0.0 || value > 5E+10)
				{
					throw new ArgumentException("Modulus of Elasticity must be positive and less than " + CALLEMEX.SCV.MU.TEQG(DRD, true));
				}
				base.ELO = value;
				OnChanged();
			}
		}

		[SFL("Permissible Temperature for Continuous Operation", "&theta;<sub>zul,dauernd</sub>", MeasurementType.Temperature, new UVL[] { })]
		public double FRMT
		{
			get
			{
				return permissibleTemperatureContinuous;
			}
			set
			{
				permissibleTemperatureContinuous = value;
				OnChanged();
			}
		}

		[SFL("Permissible Temperature for Intermittent Operation", "&theta;<sub>zul,kurzzeitig</sub>", MeasurementType.Temperature, new UVL[] { })]
		public double XRMT
		{
			get
			{
				return permissibleTemperatureIntermittent;
			}
			set
			{
				permissibleTemperatureIntermittent = value;
				OnChanged();
			}
		}

		[SFL("Glass Transition Temperature", "&theta;<sub>g</sub>", MeasurementType.Temperature, new UVL[] { })]
		public double ARMT
		{
			get
			{
				return glassTransitionTemperature;
			}
			set
			{
				glassTransitionTemperature = value;
				OnChanged();
			}
		}

		[SFL("Melting Temperature", "&theta;<sub>pm</sub>", MeasurementType.Temperature, new UVL[] { })]
		public double IRMT
		{
			get
			{
				return meltingTemperature;
			}
			set
			{
				meltingTemperature = value;
				OnChanged();
			}
		}

		public PlasticMaterialClasses PRMT
		{
			get
			{
				return KRMT.PRMT;
			}
			set
			{
				// Writes the class into the current NXP entry itself, which changes the curves
				// WRMT picks for this material.
				KRMT.PRMT = value;
				OnChanged();
			}
		}

		protected override double WCV => 2.0;

		/// <summary>
		/// Custom contact and bending curves are reported to the base type through YCV and BCV;
		/// these two flags drive the branches in ECV, CyclesForStaticStress and the property lists
		/// below.
		/// </summary>
		public override bool YCV => NRMT;

		public override bool BCV => ORMT;

		[SFL("Use Custom Material for Contact?", new UVL[] { })]
		public bool NRMT
		{
			get
			{
				return useCustomSNCurveContact;
			}
			set
			{
				useCustomSNCurveContact = value;
				OnChanged();
			}
		}

		[SFL("Use Custom Material for Bending?", new UVL[] { })]
		public bool ORMT
		{
			get
			{
				return useCustomSNCurveBending;
			}
			set
			{
				useCustomSNCurveBending = value;
				OnChanged();
			}
		}

		[Obsolete("This constructor should be called by NamedDatabase.Create only.")]
		public GSG()
		{
			// Default values for a newly created material; ELO is assigned through its setter, so
			// the 1.6E+09 value passes the range check.
			base.GWHT = 1145.0;
			LCV = 0.23;
			ELO = 1600000000.0;
			base.DWHT = 0.4;
			IYUT = new OSG();
		}

		public GSG(GSG P) : base(P)
		{
			// Sets the curve object's back reference to this new instance. IYUT must already be
			// non-null here, since base(P) is the only step run before this line.
			IYUT.SDV = this;
		}

		[BJV("PlasticSNCurve")]
		public OSG IYUT
		{
			get
			{
				return plasticSNCurve;
			}
			// Private, so the curve object is replaced only from this class. Each assignment
			// points the curve's SDV back at this material.
			private set
			{
				plasticSNCurve = value;
				if (plasticSNCurve != null)
				{
					plasticSNCurve.SDV = this;
				}
			}
		}

		public double VRMT(double P, double TT)
		{
			// Bending (Root) stress number for P cycles at temperature TT, handed to Cache.LT
			// under a key built from both arguments. The lubricant keeps WRMT's ISO_VG_68 default,
			// so the key does not include it.
			return Cache.LT("NominalStressNumberBendingPlastic" + P + " " + TT, () => WRMT(FailureModes.Root, P, TT));
		}

		public override double ZCV()
		{
			if (YFMT)
			{
				return LFMT;
			}
			// Without the YFMT override, uses the bending stress at the curve's EKV cycles and JKV
			// temperature, doubled. Example: a 30 MPa stress number gives 6E+07.
			return VRMT(IYUT.EKV, IYUT.JKV) * 2.0;
		}

		public override double SCV()
		{
			if (BFMT)
			{
				return WFMT;
			}
			// Without the BFMT override, uses the contact stress at the curve's MKV cycles, JKV
			// temperature and UKV lubricant.
			return LRMT(IYUT.MKV, IYUT.JKV, IYUT.UKV);
		}

		public double LRMT(double P, double TT, VDI2736LubricantType GT)
		{
			// The cache key includes the lubricant as well, so the same cycles and temperature
			// under two lubricants are kept as separate entries.
			return Cache.LT("AllowableStressNumberContactPlastic" + GT + " " + P + " " + TT, () => WRMT(FailureModes.Pitting, P, TT, GT));
		}

		public double WRMT(FailureModes P, double TT, double GT, VDI2736LubricantType DT = VDI2736LubricantType.ISO_VG_68)
		{
			if (!JRMT.Contains(P))
			{
				throw new ArgumentException("Invalid failure mode.");
			}
			// 20 MPa is the result for any class, lubricant or mode that no branch below handles.
			double stressNumber = 20.0;
			double cycles = GT;
			// Cycles are clamped to the range 1E+05 to 1E+08. Example: GT = 1 is evaluated as
			// 1E+05 cycles, which is how MaximumAllowableStress obtains the stress at the start of
			// the curve.
			if (cycles < 100000.0)
			{
				cycles = 100000.0;
			}
			else if (cycles > 1E+08)
			{
				cycles = 1E+08;
			}
			switch (P)
			{
				case FailureModes.Root:
					{
						switch (PRMT)
						{
						case PlasticMaterialClasses.ReinforcedPA66:
							// Power law with a second, flatter segment above 1E+07 cycles.
							// Example: at 1E+08 cycles, 75.776 * 1E+08^-0.05 ≈ 30.17 MPa; at 1E+05
							// cycles, 219.77 * 1E+05^-0.116 ≈ 57.8 MPa.
							stressNumber = 219.77 * Math.Pow(cycles, -0.116);
							if (cycles > 1E+07)
							{
								stressNumber = 75.776 * Math.Pow(cycles, -0.05);
							}
							break;
						case PlasticMaterialClasses.PA66:
							// Logarithmic curve in three segments, with breaks above 1E+06 and
							// above 1E+07 cycles. Example: at 1E+05 cycles, -4.343 * ln(1E+05) +
							// 75.001 ≈ 25.0 MPa.
							stressNumber = -4.343 * Math.Log(cycles) + 75.001;
							if (cycles > 1000000.0)
							{
								stressNumber = -2.171 * Math.Log(cycles) + 44.9935;
							}
							if (cycles > 1E+07)
							{
								stressNumber = -0.869 * Math.Log(cycles) + 24.0076;
							}
							break;
						case PlasticMaterialClasses.Acetal:
							stressNumber = 30.0 - 0.22 * TT + (4600.0 - 900.0 * Math.Pow(TT, 0.3)) * Math.Pow(cycles, -1.0 / 3.0);
							break;
						case PlasticMaterialClasses.PPA:
							stressNumber = 26.0 - 0.0025 * KWP.RT(TT) + 400.0 * Math.Pow(cycles, -0.2);
							break;
						case PlasticMaterialClasses.PPS:
							{
								// Builds one point from each of two cycle-dependent values paired
								// with fixed numbers, then calls QJUG on them with TT and keeps
								// QOA as the stress number.
								UZP lowerPoint = new UZP(97.28 * Math.Pow(cycles, -0.004), 22.78);
								UZP upperPoint = new UZP(74.7 * Math.Pow(cycles, -0.006), 121.1);
								stressNumber = lowerPoint.QJUG(upperPoint, TT).QOA;
								break;
							}
						case PlasticMaterialClasses.PEEK:
							{
								UZP lowerPoint = new UZP(144.83 * Math.Pow(cycles, -0.018), 23.0);
								UZP upperPoint = new UZP(151.25 * Math.Pow(cycles, -0.024), 120.0);
								stressNumber = lowerPoint.QJUG(upperPoint, TT).QOA;
								break;
							}
						default:
							stressNumber = 20.0;
							break;
						}
						break;
					}
				case FailureModes.Pitting:
					{
						// With ISO_VG_320 and neither YCV nor BFMT set, the contact stress number
						// is unbounded.
						if (DT == VDI2736LubricantType.ISO_VG_320 && !YCV && !BFMT)
						{
							return double.PositiveInfinity;
						}
						switch (PRMT)
						{
						case PlasticMaterialClasses.Acetal:
						case PlasticMaterialClasses.PA46:
							switch (DT)
							{
							case VDI2736LubricantType.ISO_VG_68:
								stressNumber = 36.0 - 0.0012 * KWP.RT(TT) + (1000.0 - 0.025 * KWP.RT(TT)) * Math.Pow(cycles, -0.21);
								break;
							case VDI2736LubricantType.ISO_VG_150:
								stressNumber = 20.0 - 0.0003 * KWP.RT(TT) + (950.0 - 0.017 * KWP.RT(TT)) * Math.Pow(cycles, -0.21);
								break;
							}
							// PA46 reuses the Acetal formula for the same lubricant and scales the
							// result by 0.8.
							if (PRMT == PlasticMaterialClasses.PA46 && (DT == VDI2736LubricantType.ISO_VG_68 || DT == VDI2736LubricantType.ISO_VG_150))
							{
								stressNumber *= 0.8;
							}
							break;
						case PlasticMaterialClasses.PPA:
							// When either flag is set, PPA keeps the 20 MPa default.
							if (!YCV && !BFMT)
							{
								return double.PositiveInfinity;
							}
							break;
						case PlasticMaterialClasses.Polyamide_PARA:
							if (DT == VDI2736LubricantType.ISO_VG_68 || DT == VDI2736LubricantType.ISO_VG_150)
							{
								stressNumber = 27.0 - 0.25 * TT + (500.0 - 0.5 * Math.Pow(TT, 1.3)) * Math.Pow(cycles, -0.2);
							}
							break;
						default:
							stressNumber = 20.0;
							break;
						}
						break;
					}
				default:
					stressNumber = 20.0;
					break;
			}
			// Converts MPa to Pa and floors the result at zero, so a curve that goes negative at
			// high temperature yields 0.
			return Math.Max(stressNumber * 1000000.0, 0.0);
		}

		public double YRMT(FailureModes P, double TT, double GT, VDI2736LubricantType DT = VDI2736LubricantType.ISO_VG_68)
		{
			// GT is a stress in pascals; it is converted and then compared in MPa against WRMT
			// values divided by 1E+06.
			if (double.IsNaN(GT))
			{
				return double.NaN;
			}
			GT = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.PascalToMegaPascal(GT);
			double result = 0.0;
			// A stress above the curve's value at 1E+05 cycles returns 0 cycles. A stress at or
			// below zero, or below the value at ECV's end-of-curve cycles, returns unlimited
			// cycles.
			if (GT > MaximumAllowableStress(P, TT, DT) / 1000000.0)
			{
				return 0.0;
			}
			if (GT <= 0.0 || GT < MinimumAllowableStress(P, TT, DT) / 1000000.0)
			{
				return double.PositiveInfinity;
			}
			switch (P)
			{
				case FailureModes.Root:
					{
						switch (PRMT)
						{
						case PlasticMaterialClasses.Polyamide_PARA:
						case PlasticMaterialClasses.MoldedPA66:
						case PlasticMaterialClasses.CastPA66:
							// These classes leave result at 0.0.
							break;
						case PlasticMaterialClasses.ReinforcedPA66:
							{
								// Inverts the two-segment power law, switching segments at the
								// stress the curve gives for 1E+07 cycles; 8.6207 is 1/0.116 and
								// 20 is 1/0.05. Example: GT = 57.8 MPa gives (219.77/57.8)^8.62 ≈
								// 1E+05.
								if (GT >= WRMT(P, TT, 10000000.0) / 1000000.0)
								{
									result = Math.Pow(219.77 / GT, 8.620689655172413);
								}
								else
								{
									result = Math.Pow(75.776 / GT, 20.0);
								}
								break;
							}
						case PlasticMaterialClasses.PA66:
							// Inverts each logarithmic segment as e^((GT - b)/a), choosing the
							// segment by comparing GT with the curve's values at 1E+06 and 1E+07
							// cycles. Example: GT = 25.0 gives e^((25.0 - 75.001)/-4.343) ≈ 1E+05.
							if (GT >= WRMT(P, TT, 1000000.0) / 1000000.0)
							{
								result = Math.Pow(Math.E, (GT - 75.001) / -4.343);
							}
							else if (GT >= WRMT(P, TT, 10000000.0) / 1000000.0)
							{
								result = Math.Pow(Math.E, (GT - 44.9935) / -2.171);
							}
							else
							{
								result = Math.Pow(Math.E, (GT - 24.0076) / -0.869);
							}
							break;
						case PlasticMaterialClasses.Acetal:
							result = KWP.KT((4600.0 - 900.0 * Math.Pow(TT, 0.3)) / (GT - 30.0 + 0.22 * TT));
							break;
						case PlasticMaterialClasses.PPA:
							result = Math.Pow(400.0 / (GT - 26.0 + 0.0025 * KWP.RT(TT)), 5.0);
							break;
						case PlasticMaterialClasses.PPS:
							{
								UZP lowerPoint = new UZP(Math.Pow(97.28 / GT, 250.0), 22.78);
								UZP upperPoint = new UZP(Math.Pow(74.7 / GT, 500.0 / 3.0), 121.1);
								result = lowerPoint.QJUG(upperPoint, TT).QOA;
								break;
							}
						case PlasticMaterialClasses.PEEK:
							{
								UZP lowerPoint = new UZP(Math.Pow(144.83 / GT, 500.0 / 9.0), 23.0);
								UZP upperPoint = new UZP(Math.Pow(151.25 / GT, 125.0 / 3.0), 120.0);
								result = lowerPoint.QJUG(upperPoint, TT).QOA;
								break;
							}
						default:
							break;
						}
						break;
					}
				case FailureModes.Pitting:
					if (DT == VDI2736LubricantType.ISO_VG_320)
					{
						return double.PositiveInfinity;
					}
					switch (PRMT)
					{
					case PlasticMaterialClasses.Acetal:
						switch (DT)
						{
						case VDI2736LubricantType.ISO_VG_68:
							// The exponent 10/2.1 is 1/0.21, the inverse of the -0.21 power in
							// WRMT's Acetal contact curve.
							result = Math.Pow((1000.0 - 0.025 * KWP.RT(TT)) / (GT - 36.0 + 0.0012 * KWP.RT(TT)), 10.0 / 2.1);
							break;
						case VDI2736LubricantType.ISO_VG_150:
							result = Math.Pow((950.0 - 0.017 * KWP.RT(TT)) / (GT - 20.0 + 0.0003 * KWP.RT(TT)), 10.0 / 2.1);
							break;
						}
						break;
					case PlasticMaterialClasses.PA46:
						switch (DT)
						{
						case VDI2736LubricantType.ISO_VG_68:
							// Applies the same 0.8 scaling as WRMT to both the constant term and
							// the cycle-dependent term before inverting.
							result = Math.Pow(0.8 * (1000.0 - 0.025 * KWP.RT(TT)) / (GT - 0.8 * (36.0 - 0.0012 * KWP.RT(TT))), 10.0 / 2.1);
							break;
						case VDI2736LubricantType.ISO_VG_150:
							result = Math.Pow(0.8 * (950.0 - 0.017 * KWP.RT(TT)) / (GT - 0.8 * (20.0 - 0.0003 * KWP.RT(TT))), 10.0 / 2.1);
							break;
						}
						break;
					case PlasticMaterialClasses.Polyamide_PARA:
						if (DT == VDI2736LubricantType.ISO_VG_68 || DT == VDI2736LubricantType.ISO_VG_150)
						{
							result = Math.Pow((500.0 - 0.5 * Math.Pow(TT, 1.3)) / (GT - 27.0 + 0.25 * TT), 5.0);
						}
						break;
					}
					break;
			}
			return result;
		}

		private double MaximumAllowableStress(FailureModes failureModeToCheck, double temperature, VDI2736LubricantType lubricant)
		{
			// Passing 1 cycle relies on WRMT's clamp, so this returns the stress at 1E+05 cycles.
			return WRMT(failureModeToCheck, temperature, 1.0, lubricant);
		}

		private double MinimumAllowableStress(FailureModes failureModeToCheck, double temperature, VDI2736LubricantType lubricant)
		{
			// Uses the cycle count from ECV, which is 1E+08 unless a custom curve sets another
			// value.
			double min = ECV(failureModeToCheck);
			return WRMT(failureModeToCheck, temperature, min, lubricant);
		}

		[SFL("N-0 (Contact)", MeasurementType.Dimensionless, new UVL[] { })]
		public override double UCV => CyclesForStaticStress(FailureModes.Pitting);

		[SFL("N-0 (Bending)", MeasurementType.Dimensionless, new UVL[] { })]
		public override double MCV => CyclesForStaticStress(FailureModes.Root);

		private double CyclesForStaticStress(FailureModes failureModeToCheck)
		{
			if (!JRMT.Contains(failureModeToCheck))
			{
				throw new ArgumentException("Maximum number of cycles for static stress cannot be obtained for this failure.");
			}
			int index = 0;
			// Walks forward while neighbouring points share the same FDY and returns GRDG of the
			// last point in that opening flat run. Example: FDY values 50, 50, 40 give index 1.
			if (failureModeToCheck == FailureModes.Pitting && YCV)
			{
				for (int i = 0; i < IYUT.NYUT.Count - 1; i++)
				{
					if (((HXP)IYUT.NYUT[i]).FDY != ((HXP)IYUT.NYUT[i + 1]).FDY)
					{
						break;
					}
					index = i + 1;
				}
				return ((HXP)IYUT.NYUT[index]).GRDG;
			}
			if (failureModeToCheck == FailureModes.Root && BCV)
			{
				for (int j = 0; j < IYUT.PYUT.Count - 1; j++)
				{
					if (((HXP)IYUT.PYUT[j]).FDY != ((HXP)IYUT.PYUT[j + 1]).FDY)
					{
						break;
					}
					index = j + 1;
				}
				return ((HXP)IYUT.PYUT[index]).GRDG;
			}
			// Without a custom curve, static stress starts at 1E+05 cycles, the lower clamp that
			// WRMT uses.
			return 100000.0;
		}

		public override double ECV(FailureModes P)
		{
			if (!JRMT.Contains(P))
			{
				throw new ArgumentException("Maximum number of cycles for reference stress cannot be obtained for this failure.");
			}
			int index = 0;
			// Walks backward from the last point while neighbours share the same FDY, then returns
			// GRDG of the first point in that closing flat run. Example: FDY values 40, 30, 30
			// give index 1.
			if (P == FailureModes.Pitting && YCV)
			{
				index = IYUT.NYUT.Count - 1;
				int contactIndex = index;
				while (contactIndex > 0 && ((HXP)IYUT.NYUT[contactIndex]).FDY == ((HXP)IYUT.NYUT[contactIndex - 1]).FDY)
				{
					index = contactIndex - 1;
					contactIndex--;
				}
				return ((HXP)IYUT.NYUT[index]).GRDG;
			}
			if (P == FailureModes.Root && BCV)
			{
				index = IYUT.PYUT.Count - 1;
				int bendingIndex = index;
				while (bendingIndex > 0 && ((HXP)IYUT.PYUT[bendingIndex]).FDY == ((HXP)IYUT.PYUT[bendingIndex - 1]).FDY)
				{
					index = bendingIndex - 1;
					bendingIndex--;
				}
				return ((HXP)IYUT.PYUT[index]).GRDG;
			}
			// Without a custom curve, the reference point is 1E+08 cycles, the upper clamp that
			// WRMT uses.
			return 100000000.0;
		}

		protected override IEnumerable<Expression<GXL>> readOnlyProperties
		{
			get
			{
				// When UOO is true only the base list is returned; otherwise only the entries
				// chosen by the flags below are returned, without the base list.
				if (((WGW)this).UOO)
				{
					foreach (Expression<GXL> current in base.readOnlyProperties)
					{
						yield return current;
					}
					yield break;
				}
				if (!OFMT)
				{
					yield return () => KGUT;
					yield return () => VJV;
				}
				if (!VFMT)
				{
					yield return () => OJV;
				}
				if (YCV)
				{
					yield return () => OJV;
				}
				if (BCV)
				{
					yield return () => VJV;
				}
			}
		}

		public override bool HFV => false;

		public override bool TFV => false;

		public override bool GFV => false;

		public override bool UFV => false;

		public override bool MFV => false;

		/// <summary>
		/// These members throw NotSupportedException when read, so callers must not read them on a
		/// plastic material.
		/// </summary>
		public override XIP DCV => throw new NotSupportedException();

		public override XIP GCV => throw new NotSupportedException();

		protected override double EFV => throw new NotSupportedException();

		protected override double JFV => throw new NotSupportedException();

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				// Extends the base list with a fixed set of entries, then adds entries that depend
				// on the custom-curve and override flags.
				foreach (Expression<GXL> current in base.invalidReportableProperties)
				{
					yield return current;
				}
				yield return () => JLO;
				yield return () => PFMT;
				yield return () => NFMT;
				yield return () => ZFMT;
				yield return () => XADG;
				yield return () => FADG;
				yield return () => OCV;
				yield return () => NCV;
				yield return () => XGUT;
				yield return () => XFMT;
				yield return () => FFMT;
				yield return () => AFMT;
				yield return () => IFMT;
				yield return () => UADG;
				yield return () => MADG;
				yield return () => AADG;
				yield return () => IADG;
				yield return () => PADG;
				yield return () => NADG;
				yield return () => OADG;
				yield return () => VADG;
				yield return () => WADG;
				yield return () => EXMT;
				yield return () => MXMT;
				if (BCV)
				{
					yield return () => KGUT;
					yield return () => OFMT;
				}
				if (YCV)
				{
					yield return () => VFMT;
				}
				if (!YFMT)
				{
					yield return () => VJV;
					yield return () => KGUT;
				}
				if (!BFMT)
				{
					yield return () => OJV;
				}
			}
		}

		protected override void YGO(XmlElement P)
		{
			base.YGO(P);
			// After the base XML is written, stores the material by its name (CRMT) under
			// "PlasticMaterialType".
			HRV.NT(P, "PlasticMaterialType", CRMT);
		}

		public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
		{
			base.ReadAdditionalXml(element, progress);
			// After the base content is read, sets the curve object's back reference to this
			// instance again.
			IYUT.SDV = this;
		}
	}
}
