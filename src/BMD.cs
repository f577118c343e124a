/*
 * Builds the tooth-surface geometry of one conical gear pair: from a unit (WIU) it takes the
 * pinion and wheel analyses, their syntheses and the machine settings, and derives point grids and
 * lines for both flanks of each gear. These include flank and fillet grids, meshing and
 * fillet-flank boundaries, tip, root and root-space lines, and toplands. Most public members fetch
 * a result from the single HGV cache under a fixed string key, passing a private Compute method
 * that calls a shared Calculate helper with Drive or Coast. Drive pairs the wheel convex flank
 * with the pinion concave flank, as IM shows. A calculation that fails records a message in the
 * status object EU, and in many cases also MU, and returns null; the boolean "has been calculated"
 * properties test those results for null. Reading EU the first time runs most of these
 * calculations in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
	/// <summary>
	/// Parent class for performing analysis for a specific gear set
	/// </summary>
	/// <remarks>
	/// Essentially boils down to a giant pile of functions that can be accessed using numerous properties.
	/// </remarks>
	[Description("Hypoid Advanced Library")]
	public sealed class BMD
	{
		/// <summary>
		/// The unit every geometric property reaches through: BT exposes it, and the pinion and
		/// wheel come from its EIGT and QIGT.
		/// </summary>
		private readonly WIU unit;

		/// <summary>
		/// Pinion synthesis, exposed as EG and passed into every pinion point constructor (XED,
		/// DJD, IED, AED).
		/// </summary>
		private readonly HNU pinionSynthesis;

		/// <summary>
		/// Wheel synthesis, exposed as UG; it supplies blade angles, fillet ranges and the values
		/// used in RU, KU and GM.
		/// </summary>
		private readonly HNU wheelSynthesis;

		/// <summary>
		/// Set once per constructor, either by EED.SD or from a supplied EED, and exposed unchanged
		/// through JG.
		/// </summary>
		private readonly EED machineSettings;

		/// <summary>
		/// Uses the unit's GAGT.MQL as pinion synthesis and DAGT.MQL as wheel synthesis.
		/// </summary>
		public BMD(WIU P)
			: this(P, P.GAGT.MQL, P.DAGT.MQL)
		{
		}

		/// <summary>
		/// The fields must be assigned before the EED.SD call at the end, because DG and UG read
		/// unit and wheelSynthesis.
		/// </summary>
		public BMD(WIU P, HNU TT, HNU GT)
		{
			this.unit = P;
			this.pinionSynthesis = TT;
			this.wheelSynthesis = GT;
			// The cast yields null for a unit of any other type, so the test below selects the
			// fallback methods.
			var SetProps = (P as ConicalGearMeshDesign);
			ConicalManufactureMethods manufactureMethod;
			ConicalMachineSettingCalculationMethods calculationMethod;
			// Units without ConicalGearMeshDesign properties fall back to GeneratingTilt and the CALLEMEX
			// calculation method.
			if (SetProps is object) {
				manufactureMethod = SetProps.DAGT.QQL;
				calculationMethod = SetProps.DAGT.RQL;
			} else {
				manufactureMethod = ConicalManufactureMethods.GeneratingTilt;
				calculationMethod = ConicalMachineSettingCalculationMethods.CALLEMEX;
			}
			// Machine settings come from the wheel analysis, the chosen methods, the unit's
			// DAGT.ORCT and the wheel synthesis.
			this.machineSettings = EED.SD(this.DG, manufactureMethod, calculationMethod, P.DAGT.ORCT, this.UG);
		}

		/// <summary>
		/// Takes the machine settings from TT.CT() instead of computing them with EED.SD.
		/// </summary>
		public BMD(WIU P, EED TT, HNU GT, HNU DT)
		{
			this.unit = P;
			this.pinionSynthesis = GT;
			this.wheelSynthesis = DT;
			this.machineSettings = TT.CT();
		}

		/// <summary>
		/// The chained constructor already computes machine settings from CMUT; this body then
		/// replaces them with P.MIMT.LWMT.
		/// </summary>
		public BMD(MMD P)
			: this(P, P.RAMT.ELMT, P.MIMT.IWMT)
		{
			this.machineSettings = P.MIMT.LWMT;
		}

		/// <summary>
		/// The chained WIU constructor computes machine settings once; this body then sets the
		/// sample counts from P.CAMT and computes the settings again with CAMT's methods. KG and XG
		/// both take BIMT, and FG and AG both take SIMT.
		/// </summary>
		public BMD(MMD P, HNU TT, HNU GT)
			: this(P.CMUT, TT, GT)
		{
			this.RG = P.CAMT.ZIMT;
			this.KG = P.CAMT.BIMT;
			this.XG = P.CAMT.BIMT;
			this.FG = P.CAMT.SIMT;
			this.AG = P.CAMT.SIMT;
			// Runs after the counts are assigned, so EED.SD sees the updated object.
			this.machineSettings = EED.SD(this.DG, P.CAMT.BKDT, P.CAMT.WTET, P.MIMT.WWMT, this.UG);
		}


		/// <summary>
		/// Single store behind UU and the two status entries; every lazily produced result in this
		/// class is kept here under a string key.
		/// </summary>
		private readonly HGV cache = new HGV();

		/// <summary>
		/// Default sample counts: 11 pinion points and 9 wheel points along the face width, and 5
		/// rows for each pinion and wheel flank and fillet grid. Most calculations divide by count
		/// minus one, so a count of 1 gives an infinite or NaN step.
		/// </summary>
		private int pinionPointCount = 11;

		private int wheelPointCount = 9;

		private int pinionGridRows = 5;

		private int wheelGridRows = 5;

		private int pinionFilletRows = 5;

		private int wheelFilletRows = 5;

		/// <summary>
		/// Message texts passed to PXL.ET or PXL.JT when a result cannot be produced; the {0} and
		/// {1} slots receive the flank text from IM and the gear Name.
		/// </summary>
		private static readonly TranslatableString0Parameters PinionToplandError = (TranslatableString0Parameters)"Cannot calculate Pinion Topland.";

		private static readonly TranslatableString0Parameters WheelToplandError = (TranslatableString0Parameters)"Wheel Topland cannot be calculated.";

		[ParameterDescription("Flank")]
		private static readonly TranslatableString1Parameter FilletGridError = (TranslatableString1Parameter)"Cannot calculate the fillet grid for {0}";

		[ParameterDescription("Flank", "Pinion Name")]
		private static readonly TranslatableString2Parameters InnerPinionMeshingBoundaryError = (TranslatableString2Parameters)"Cannot calculate Inner Pinion Meshing Boundary Point on {0} of {1}.";

		[ParameterDescription("Flank", "Pinion Name")]
		private static readonly TranslatableString2Parameters OuterPinionMeshingBoundaryError = (TranslatableString2Parameters)"Cannot calculate Outer Pinion Meshing Boundary Point on {0} of {1}.";

		[ParameterDescription("Flank Name")]
		private static readonly TranslatableString1Parameter RootLineError = (TranslatableString1Parameter)"{0} Root Line cannot be calculated. ";

		[ParameterDescription("Flank Name")]
		private static readonly TranslatableString1Parameter FlankGridError = (TranslatableString1Parameter)"Cannot calculate the flank grid for {0}";

		[ParameterDescription("Flank Name")]
		private static readonly TranslatableString1Parameter PinionMeshingBoundaryError = (TranslatableString1Parameter)"Cannot calculate Pinion Meshing Boundary for {0}";

		[ParameterDescription("Flank Name")]
		private static readonly TranslatableString1Parameter PinionFilletFlankBoundaryError = (TranslatableString1Parameter)"Cannot calculate Pinion Fillet Flank Boundary for {0}";

		[ParameterDescription("Flank Name")]
		private static readonly TranslatableString1Parameter PinionTipLineError = (TranslatableString1Parameter)"Cannot calculate Pinion Tip Line for {0}.";

		/// <summary>
		/// Public so it can be reported elsewhere; EU uses it with a gear's Name when that gear's
		/// measurement borders fail ValidMeasurementBorders.
		/// </summary>
		[ParameterDescription("Name")]
		public static readonly TranslatableString1Parameter KT = (TranslatableString1Parameter)"Measurement Border for {0} is less than 0.6mm at tip or root";

		private static readonly TranslatableString0Parameters GearFlankError = (TranslatableString0Parameters)"Cannot calculate Gear Flank.";

		/// <summary>
		/// Reference to the unit class for which all this information relates
		/// </summary>
		public WIU BT
		{
			get
			{
				return this.unit;
			}
		}

		public LNU ZT
		{
			get
			{
				// Supplies the QXCT offset used for the pinion measurement points and the OQL
				// shift used in the pinion root-space line.
				return this.BT.QTGT;
			}
		}

		/// <summary>
		/// The pinion gear
		/// </summary>
		public BNU ST
		{
			get
			{
				return this.BT.EIGT;
			}
		}

		/// <summary>
		/// The wheel (driven Gear)
		/// </summary>
		public BNU HG
		{
			get
			{
				return this.BT.QIGT;
			}
		}

		/// <summary>
		/// The analysis for the pinion
		/// </summary>
		public RNU TG
		{
			get
			{
				return this.ST.RIV;
			}
		}

		/// <summary>
		/// The analysis for the wheel
		/// </summary>
		public RNU DG
		{
			get
			{
				return this.HG.RIV;
			}
		}

		/// <summary>
		/// Synthesis for the wheel
		/// </summary>
		public HNU UG
		{
			get
			{
				return this.wheelSynthesis;
			}
		}

		/// <summary>
		/// Synthesis for the pinion
		/// </summary>
		public HNU EG
		{
			get
			{
				return this.pinionSynthesis;
			}
		}

		public EED JG
		{
			get
			{
				// Fixed at construction; nothing in this class changes it afterwards.
				return this.machineSettings;
			}
		}

		/// <summary>
		/// Number of points along the tooth for sampling purposes
		/// </summary>
		public int QG
		{
			get
			{
				// Also sizes every pinion line (tip line, meshing and fillet-flank boundaries,
				// root-space line, topland) and the columns of the pinion flank and fillet grids.
				return this.pinionPointCount;
			}
			set
			{
				this.pinionPointCount = value;
			}
		}

		/// <summary>
		/// Number of points for the gear flank analysis
		/// </summary>
		public int RG
		{
			get
			{
				// Also the column count of the wheel flank and fillet grids and the length of each
				// wheel H/V line; OM and GU assume the root lines have this many points.
				return this.wheelPointCount;
			}
			set
			{
				this.wheelPointCount = value;
			}
		}

		public int KG
		{
			get
			{
				// Row count of the pinion flank grids built by CalculatePinionFlank, VE and QJ; JJ
				// also uses it as the row count of its wheel grids.
				return this.pinionGridRows;
			}
			set
			{
				this.pinionGridRows = value;
			}
		}

		/// <summary>
		/// Number of pinion flank analysis points
		/// </summary>
		public int FG
		{
			get
			{
				// The code uses it as the row count of the pinion fillet grid, whose row parameter
				// is stepped over FG - 1 intervals.
				return this.pinionFilletRows;
			}
			set
			{
				this.pinionFilletRows = value;
			}
		}

		/// <summary>
		/// Number of grid blocks for the wheel 
		/// </summary>
		public int XG
		{
			get
			{
				// Row count of the wheel flank grids; ComputeWheelTopLand reads row XG - 1, the
				// row filled from the tip line.
				return this.wheelGridRows;
			}
			set
			{
				this.wheelGridRows = value;
			}
		}

		public int AG
		{
			get
			{
				// Row count of the wheel fillet grids and of the grid built inside BM.
				return this.wheelFilletRows;
			}
			set
			{
				this.wheelFilletRows = value;
			}
		}

		/// <summary>
		/// The blade angle of the inner (convex) flank of the hypoid wheel
		/// </summary>
		[SFL("Wheel Inner Blade Angle Convex", MeasurementType.Angle, new UVL[]
		{
		})]
		public double IG
		{
			get
			{
				// Read from the wheel synthesis on every access; GM uses it together with PG.
				return this.UG.QKL;
			}
		}

		
		/// <summary>
		/// The blade angle of the outer (concave) flank of the hypoid wheel
		/// </summary>
		[SFL("Wheel Outer Blade Angle Concave", MeasurementType.Angle, new UVL[]
		{
		})]
		public double PG
		{
			get
			{
				return this.UG.RKL;
			}
		}

		private double TipLineEnd
		{
			get
			{
				// Read from the pinion analysis; a NaN here makes LU and WU return false without
				// computing the tip lines.
				return this.TG.DJL;
			}
		}

		private double TipLineStart
		{
			get
			{
				return this.TG.UJL;
			}
		}

		/// <summary>
		/// Calculates the concave wheel flank grid
		/// </summary>
		public JJD[,] VG(int P, int TT)
		{
			// Coast selects the concave wheel flank; these grids are computed afresh on every
			// call.
			return this.CalculateWheelFlankGrid(ActiveConicalFlank.Coast, P, TT);
		}

		/// <summary>
		/// Calculates the convex wheel flank grid
		/// </summary>
		public JJD[,] LG(int P, int TT)
		{
			// Drive selects the convex wheel flank.
			return this.CalculateWheelFlankGrid(ActiveConicalFlank.Drive, P, TT);
		}

		/// <summary>
		/// Calculates the concave wheel flank grid within the given border
		/// </summary>
		public JJD[,] VG(int P, int TT, TDD GT)
		{
			// Both boundary lines come from the given border rather than from the tip line and QM
			// line.
			return this.CalculateWheelFlankGridAtSlice(ActiveConicalFlank.Coast, P, TT, GT);
		}

		/// <summary>
		/// Calculates the convex wheel flank grid within the given border
		/// </summary>
		public JJD[,] LG(int P, int TT, TDD GT)
		{
			return this.CalculateWheelFlankGridAtSlice(ActiveConicalFlank.Drive, P, TT, GT);
		}

		/// <summary>
		/// Gets the concave wheel flank grid
		/// </summary>
		public JJD[,] VG()
		{
			// Cached under a fixed key using XG rows and RG columns, so later changes to those
			// counts are not reflected in this key.
			return this.UU.LT<JJD[,]>("WheelFlankConcave", new Func<JJD[,]>(this.ComputeWheelFlankConcave));
		}

		/// <summary>
		/// Gets the convex wheel flank grid
		/// </summary>
		public JJD[,] LG()
		{
			return this.UU.LT<JJD[,]>("WheelFlankConvex", new Func<JJD[,]>(this.ComputeWheelFlankConvex));
		}

		/// <summary>
		/// Gets the convex wheel flank grid within the given border
		/// </summary>
		public JJD[,] LG(TDD P)
		{
			// Not cached: each call builds a new grid at the given border with the current XG and
			// RG.
			return this.LG(this.XG, this.RG, P);
		}

		/// <summary>
		/// Gets the concave wheel flank grid within the given border
		/// </summary>
		public JJD[,] VG(TDD P)
		{
			return this.VG(this.XG, this.RG, P);
		}

		/// <summary>
		/// Concave Advanced Flank Grid
		/// </summary>
		/// <remarks>
		/// Converts the concave flank to an advanced surface grid
		/// </remarks>
		public UJD[,] WG
		{
			get
			{
				// Uses the try-get, compute and store pattern on the cache: when the key is absent
				// it maps each JJD of VG() into a UJD through VUV.AD and stores the result.
				string text = "WheelAdvancedFlankConcave";
				UJD[,] ujd;
				if (!this.UU.FT<UJD[,]>(text, out ujd))
				{
					JJD[,] array = this.VG();
					this.UU.set_CT(text, ujd = VUV.AD<JJD, UJD>(array, (JJD point) => new UJD(point)));
				}
				return ujd;
			}
		}

		/// <summary>
		/// The convex advanced flank grid
		/// </summary>
		/// <remarks>
		/// Converts the convex flank to an advanced surface grid
		/// </remarks>
		public UJD[,] YG
		{
			get
			{
				// Built from LG() by ComputeWheelAdvancedFlankConvex.
				return this.UU.LT<UJD[,]>("WheelAdvancedFlankConvex", new Func<UJD[,]>(this.ComputeWheelAdvancedFlankConvex));
			}
		}

		public bool BG
		{
			get
			{
				// Scans the concave grid first and returns false at the first point whose OC is
				// false, so YG is only read if every concave point passes.
				UJD[,] wg = this.WG;
				int upperBound = wg.GetUpperBound(0);
				int upperBound2 = wg.GetUpperBound(1);
				for (int i = wg.GetLowerBound(0); i <= upperBound; i++)
				{
					for (int j = wg.GetLowerBound(1); j <= upperBound2; j++)
					{
						UJD ujd = wg[i, j];
						if (!ujd.OC)
						{
							return false;
						}
					}
				}
				// Returns true only when every UJD in both advanced grids has OC set.
				UJD[,] yg = this.YG;
				int upperBound3 = yg.GetUpperBound(0);
				int upperBound4 = yg.GetUpperBound(1);
				for (int k = yg.GetLowerBound(0); k <= upperBound3; k++)
				{
					for (int l = yg.GetLowerBound(1); l <= upperBound4; l++)
					{
						UJD ujd2 = yg[k, l];
						if (!ujd2.OC)
						{
							return false;
						}
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Convex Wheel Meshing Boundary
		/// </summary>
		public QJD[] ZG
		{
			get
			{
				// The convex boundary uses Drive and the concave one Coast, following the flank
				// mapping of IM.
				return this.UU.LT<QJD[]>("WheelMeshingBoundaryConvex", new Func<QJD[]>(this.ComputeWheelMeshingBoundaryConvex));
			}
		}

		/// <summary>
		/// Concave Wheel Meshing Boundary
		/// </summary>
		public QJD[] HD
		{
			get
			{
				return this.UU.LT<QJD[]>("WheelMeshingBoundaryConcave", new Func<QJD[]>(this.ComputeWheelMeshingBoundaryConcave));
			}
		}

		/// <summary>
		/// Concave Wheel Filet Boundary
		/// </summary>
		public EJD[,] TD
		{
			get
			{
				return this.UU.LT<EJD[,]>("WheelFilletConcave", new Func<EJD[,]>(this.ComputeWheelFilletConcave));
			}
		}

		/// <summary>
		/// Convex Wheel Filet Boundary
		/// </summary>
		public EJD[,] GD
		{
			get
			{
				return this.UU.LT<EJD[,]>("WheelFilletConvex", new Func<EJD[,]>(this.ComputeWheelFilletConvex));
			}
		}

		/// <summary>
		/// Concave Pinion Boundary
		/// </summary>
		public IED[,] DD
		{
			get
			{
				return this.UU.LT<IED[,]>("PinionFlankConcave", new Func<IED[,]>(this.ComputePinionFlankConcave));
			}
		}

		/// <summary>
		/// Convex Pinion Boundary
		/// </summary>
		public IED[,] UD
		{
			get
			{
				return this.UU.LT<IED[,]>("PinionFlankConvex", new Func<IED[,]>(this.ComputePinionFlankConvex));
			}
		}

		/// <summary>
		/// Concave Pinion Filet Boundary
		/// </summary>
		public AED[,] MD
		{
			get
			{
				return this.UU.LT<AED[,]>("PinionFilletConcave", new Func<AED[,]>(this.ComputePinionFilletConcave));
			}
		}

		/// <summary>
		/// Convex Pinion Filet Boundary
		/// </summary>
		public AED[,] ED
		{
			get
			{
				return this.UU.LT<AED[,]>("PinionFilletConvex", new Func<AED[,]>(this.ComputePinionFilletConvex));
			}
		}

		/// <summary>
		/// Concave Pinion Tip Line
		/// </summary>
		public DJD[] JD
		{
			get
			{
				return this.UU.LT<DJD[]>("PinionTipLineConcave", new Func<DJD[]>(this.ComputePinionTipLineConcave));
			}
		}

		/// <summary>
		/// Convex Pinion Tip Line
		/// </summary>
		public DJD[] QD
		{
			get
			{
				return this.UU.LT<DJD[]>("PinionTipLineConvex", new Func<DJD[]>(this.ComputePinionTipLineConvex));
			}
		}

		/// <summary>
		/// Concave Pinion Meshing Boundary
		/// </summary>
		public XED[] RD
		{
			get
			{
				return this.UU.LT<XED[]>("PinionMeshingBoundaryConcave", new Func<XED[]>(this.ComputePinionMeshingBoundaryConcave));
			}
		}

		/// <summary>
		/// Convex Pinion Meshing Boundary
		/// </summary>
		public XED[] KD
		{
			get
			{
				return this.UU.LT<XED[]>("PinionMeshingBoundaryConvex", new Func<XED[]>(this.ComputePinionMeshingBoundaryConvex));
			}
		}

		/// <summary>
		/// Concave Pinion Fillet Flank Boundary
		/// </summary>
		public XED[] CD
		{
			get
			{
				return this.UU.LT<XED[]>("PinionFilletFlankBoundaryConcave", new Func<XED[]>(this.ComputePinionFilletFlankBoundaryConcave));
			}
		}

		/// <summary>
		/// Convex Pinion Fillet Flank Boundary
		/// </summary>
		public XED[] FD
		{
			get
			{
				return this.UU.LT<XED[]>("PinionFilletFlankBoundaryConvex", new Func<XED[]>(this.ComputePinionFilletFlankBoundaryConvex));
			}
		}

		/// <summary>
		/// Concave Wheel Fillet Flank Boundary
		/// </summary>
		public UZP[] XD
		{
			get
			{
				// The "InHV" keys mark arrays already converted to H/V values through DG.RCCT.
				return this.UU.LT<UZP[]>("WheelFilletFlankBoundaryConcaveInHV", new Func<UZP[]>(this.ComputeWheelFilletFlankBoundaryConcave));
			}
		}

		/// <summary>
		/// Convex Wheel Fillet Flank Boundary
		/// </summary>
		public UZP[] AD
		{
			get
			{
				return this.UU.LT<UZP[]>("WheelFilletFlankBoundaryConvexInHV", new Func<UZP[]>(this.ComputeWheelFilletFlankBoundaryConvex));
			}
		}

		/// <summary>
		/// Concave Wheel Root Line
		/// </summary>
		public UZP[] PD
		{
			get
			{
				return this.UU.LT<UZP[]>("WheelRootLineConcaveInHV", new Func<UZP[]>(this.ComputeWheelRootLineConcave));
			}
		}

		/// <summary>
		/// Convex Wheel Root Line
		/// </summary>
		public UZP[] OD
		{
			get
			{
				return this.UU.LT<UZP[]>("WheelRootLineConvexInHV", new Func<UZP[]>(this.ComputeWheelRootLineConvex));
			}
		}

		/// <summary>
		/// Pinion Topland Route
		/// </summary>
		public QZP[] VD
		{
			get
			{
				// Null when IE is false or any topland value comes out NaN.
				return this.UU.LT<QZP[]>("PinionTopLand", new Func<QZP[]>(this.ComputePinionTopLand));
			}
		}

		/// <summary>
		/// Concave Pinon Root Space Root Line
		/// </summary>
		public IED[] WD
		{
			get
			{
				return this.UU.LT<IED[]>("PinionRootSpaceLineConcave", new Func<IED[]>(this.ComputePinionRootSpaceLineConcave));
			}
		}

		/// <summary>
		/// Convex Pinion Root Space Line
		/// </summary>
		public IED[] YD
		{
			get
			{
				return this.UU.LT<IED[]>("PinionRootSpaceLineConvex", new Func<IED[]>(this.ComputePinionRootSpaceLineConvex));
			}
		}

		/// <summary>
		/// Convex Wheel Sliding Characteristic Line
		/// </summary>
		public FJD[] BD
		{
			get
			{
				return this.UU.LT<FJD[]>("WheelSlidingCharacteristicLineConvex", new Func<FJD[]>(this.ComputeWheelSlidingCharacteristicLineConvex));
			}
		}

		/// <summary>
		/// Concave Wheel Sliding Characteristic Line
		/// </summary>
		public FJD[] ZD
		{
			get
			{
				return this.UU.LT<FJD[]>("WheelSlidingCharacteristicLineConcave", new Func<FJD[]>(this.ComputeWheelSlidingCharacteristicLineConcave));
			}
		}

		/// <summary>
		/// Concave Pinion Actual Tip Line
		/// </summary>
		public FED[] SD
		{
			get
			{
				return this.UU.LT<FED[]>("PinionActualTipLineConcave", new Func<FED[]>(this.ComputePinionActualTipLineConcave));
			}
		}

		/// <summary>
		/// Convex Pinion Actual Tip Line
		/// </summary>
		public FED[] HU
		{
			get
			{
				return this.UU.LT<FED[]>("PinionActualTipLineConvex", new Func<FED[]>(this.ComputePinionActualTipLineConvex));
			}
		}

		/// <summary>
		/// Average of the Concave and Convex Pinion Actual Tip Lines
		/// </summary>
		public UZP[] TU
		{
			get
			{
				// Sized from SD but also indexes HU, so both actual tip lines must have the same
				// length; CalculatePinionActualTipLine gives each RG points.
				UZP[] array = new UZP[this.SD.Length];
				for (int i = 0; i < array.Length; i++)
				{
					QZP point = this.SD[i].UM;
					UZP sty = this.DG.RCCT(ref point);
					point = this.HU[i].UM;
					UZP sty2 = this.DG.RCCT(ref point);
					// Keeps the concave point's QOA and averages the two ROA values; for example
					// ROA 2.0 and 2.4 give 2.2.
					array[i] = new UZP(sty.QOA, 0.5 * (sty.ROA + sty2.ROA));
				}
				return array;
			}
		}

		public UZP[] GU
		{
			get
			{
				// Each entry keeps TU's QOA and subtracts the averaged root line's ROA; with TU
				// ROA 2.2 and OM ROA -1.1 the result is 3.3. Both arrays need at least RG entries.
				UZP[] array = new UZP[this.RG];
				for (int i = 0; i < this.RG; i++)
				{
					array[i] = new UZP(this.TU[i].QOA, this.TU[i].ROA - this.OM[i].ROA);
				}
				return array;
			}
		}

		public double DU(ActiveConicalFlank P)
		{
			// Sign used in CalculatePinionFilletGrid: +1 for Drive, -1 for Coast.
			return P == ActiveConicalFlank.Drive ? 1 : -1;
		}

		/// <summary>
		/// The hashtable for memcaching stuff
		/// </summary>
		public HGV UU
		{
			get
			{
				return this.cache;
			}
		}

		/// <summary>
		/// Current status for analysis in the current design state
		/// </summary>
		public HAL MU
		{
			get
			{
				// The status is stored before EU is read, so calculations that write to MU during
				// EU's run find this stored object instead of re-entering this getter.
				string text = "CurrentStatusForDesign";
				HAL status;
				if (!this.cache.FT<HAL>(text, out status))
				{
					this.cache.set_CT(text, status = new HAL());
					// Reading EU triggers the calculations that also post errors into this design
					// status, so MU is filled before it is returned.
					HAL eu = this.EU;
				}
				return status;
			}
		}

		/// <summary>
		/// Current status for analysis in the current selected state
		/// </summary>
		public HAL EU
		{
			get
			{
				string text = "CurrentStatus";
				HAL status;
				// The empty status is stored first so that the later reads of this.EU, and the
				// PXL.ET(this.EU, ...) calls inside the calculations, find it in the cache rather
				// than recursing.
				if (!this.cache.FT<HAL>(text, out status))
				{
					this.cache.set_CT(text, status = new HAL());
					// A null OKCT result at the default border adds GearFlankError; the pinion and
					// wheel checks post the same message.
					if (this.TG.OKCT(new TDD()) == null)
					{
						PXL.ET(status, BMD.GearFlankError);
					}
					if (this.DG.OKCT(new TDD()) == null)
					{
						PXL.ET(status, BMD.GearFlankError);
					}
					// Each following step runs only while EHGT is false, so once it turns true the
					// remaining calculations are skipped. The locals are discarded; each property
					// is read for its side effect of computing, caching and reporting errors.
					if (!this.EU.EHGT)
					{
						this.VG();
					}
					if (!this.EU.EHGT)
					{
						this.LG();
					}
					// The measurement-border checks run whatever EHGT says and add KT naming the
					// failing gear.
					if (!this.TG.DAMT.ValidMeasurementBorders(this.ZT))
					{
						PXL.JT(status, BMD.KT, this.TG.Name);
					}
					if (!this.DG.DAMT.ValidMeasurementBorders(this.ZT))
					{
						PXL.JT(status, BMD.KT, this.DG.Name);
					}
					// Order: wheel fillet-flank boundaries, wheel topland, wheel fillets, wheel
					// root lines, then the pinion meshing boundaries, fillet-flank boundaries, tip
					// lines, topland, flank grids, inverted-profile test, fillets, root-space
					// lines and actual tip lines.
					if (!this.EU.EHGT)
					{
						UZP[] xd = this.XD;
					}
					if (!this.EU.EHGT)
					{
						UZP[] ad = this.AD;
					}
					if (!this.EU.EHGT)
					{
						QZP[] ju = this.JU;
					}
					if (!this.EU.EHGT)
					{
						EJD[,] td = this.TD;
					}
					if (!this.EU.EHGT)
					{
						EJD[,] gd = this.GD;
					}
					if (!this.EU.EHGT)
					{
						UZP[] pd = this.PD;
					}
					if (!this.EU.EHGT)
					{
						UZP[] od = this.OD;
					}
					if (!this.EU.EHGT)
					{
						XED[] rd = this.RD;
					}
					if (!this.EU.EHGT)
					{
						XED[] kd = this.KD;
					}
					if (!this.EU.EHGT)
					{
						XED[] cd = this.CD;
					}
					if (!this.EU.EHGT)
					{
						XED[] fd = this.FD;
					}
					if (!this.EU.EHGT)
					{
						DJD[] jd = this.JD;
					}
					if (!this.EU.EHGT)
					{
						DJD[] qd = this.QD;
					}
					if (!this.EU.EHGT)
					{
						QZP[] vd = this.VD;
					}
					// The pinion flank grids need the fillet-flank boundaries and tip lines read
					// above, since FillPinionGrid returns null unless SU holds.
					if (!this.EU.EHGT)
					{
						IED[,] dd = this.DD;
					}
					if (!this.EU.EHGT)
					{
						IED[,] ud = this.UD;
					}
					if (!this.EU.EHGT)
					{
						bool hm = this.HM;
					}
					if (!this.EU.EHGT)
					{
						AED[,] md = this.MD;
					}
					if (!this.EU.EHGT)
					{
						AED[,] ed = this.ED;
					}
					if (!this.EU.EHGT)
					{
						IED[] wd = this.WD;
					}
					if (!this.EU.EHGT)
					{
						IED[] yd = this.YD;
					}
					if (!this.EU.EHGT)
					{
						FED[] sd = this.SD;
					}
					if (!this.EU.EHGT)
					{
						FED[] hu = this.HU;
					}
				}
				return status;
			}
		}

		/// <summary>
		/// Gets the topland position for the wheel
		/// </summary>
		public QZP[] JU
		{
			get
			{
				return this.UU.LT<QZP[]>("WheelTopLand", new Func<QZP[]>(this.ComputeWheelTopLand));
			}
		}

		/// <summary>
		/// Gets the axial position of the wheel topland
		/// </summary>
		public double QU
		{
			get
			{
				// Returns the smallest IOA over the wheel topland, or positive infinity when it
				// has no points; JU must be non-null, which AU reports.
				QZP[] ju = this.JU;
				double num = double.PositiveInfinity;
				for (int i = 0; i != ju.Length; i++)
				{
					num = Math.Min(ju[i].IOA, num);
				}
				return num;
			}
		}

		/// <summary>
		/// Working depth at the wheel mean point
		/// </summary>
		public double RU
		{
			get
			{
				// A zero OXV, or a KEL whose cosine is zero, makes the result infinite or NaN.
				return this.DG.JRV / (this.UG.OXV * Math.Cos(this.DG.KEL));
			}
		}

		public double KU
		{
			get
			{
				// Same form as RU scaled by 0.1 and using RRCT; with JRV 10, OXV 2 and an angle of
				// 0 it gives 0.5.
				return 0.1 * this.DG.JRV / (this.UG.OXV * Math.Cos(this.DG.RRCT));
			}
		}

		/// <summary>
		/// Length of Mean Transverse Contact Ratio Line
		/// </summary>
		public double CU
		{
			get
			{
				// One tenth of the wheel analysis IRL.
				return 0.1 * this.DG.IRL;
			}
		}

		/// <summary>
		/// Has the wheel fillet flank boundary been calculated
		/// </summary>
		public bool FU
		{
			get
			{
				// Reading these flags triggers the underlying calculation when it has not run yet;
				// a failed calculation returns null and so the flag reads false.
				bool result = this.XD != null && this.AD != null;
				return result;
			}
		}

		/// <summary>
		/// Has the tooth profile been calculated
		/// </summary>
		public bool XU
		{
			get
			{
				bool result = this.VG() != null && this.LG() != null;
				return result;
			}
		}

		/// <summary>
		/// Has the wheel topland been calculated
		/// </summary>
		public bool AU
		{
			get
			{
				bool result = this.JU != null;
				return result;
			}
		}

		/// <summary>
		/// Has the gear fillet been calculated
		/// </summary>
		public bool IU
		{
			get
			{
				bool result = this.TD != null && this.GD != null;
				return result;
			}
		}

		/// <summary>
		/// Has the wheel root line been calculated
		/// </summary>
		public bool PU
		{
			get
			{
				bool result = this.PD != null && this.OD != null;
				return result;
			}
		}

		/// <summary>
		/// Has the pinion actual tip line been calculated
		/// </summary>
		public bool NU
		{
			get
			{
				bool result = this.SD != null && this.HU != null;
				return result;
			}
		}

		/// <summary>
		/// Has the pinion meshing boundary been calculated
		/// </summary>
		public bool OU
		{
			get
			{
				bool result = this.RD != null && this.KD != null;
				return result;
			}
		}

		/// <summary>
		/// Has the pinion fillet flank contact been calculated
		/// </summary>
		public bool VU
		{
			get
			{
				bool result = this.CD != null && this.FD != null;
				return result;
			}
		}

		/// <summary>
		/// Has the pinion tip line been calculated
		/// </summary>
		public bool LU
		{
			get
			{
				// Checked first so a NaN tip line end returns false before JD or QD is computed.
				if (double.IsNaN(this.TipLineEnd))
				{
					return false;
				}
				bool result = this.JD != null && this.QD != null;
				return result;
			}
		}

		/// <summary>
		/// Has the pinion topland been calculated
		/// </summary>
		public bool WU
		{
			get
			{
				if (double.IsNaN(this.TipLineEnd))
				{
					return false;
				}
				bool result = this.VD != null;
				return result;
			}
		}

		/// <summary>
		/// Has the pinion flank been calculated
		/// </summary>
		public bool YU
		{
			get
			{
				bool result = this.DD != null && this.UD != null;
				return result;
			}
		}

		/// <summary>
		/// Has the pinion fillet boundary been calculated
		/// </summary>
		public bool BU
		{
			get
			{
				bool result = this.MD != null && this.ED != null;
				return result;
			}
		}

		/// <summary>
		/// Has the pinion root line boundary been calculated
		/// </summary>
		public bool ZU
		{
			get
			{
				bool result = this.WD != null && this.YD != null;
				return result;
			}
		}

		/// <summary>
		/// Has the thincut been calculated correctly
		/// </summary>
		public bool SU
		{
			get
			{
				// FillPinionGrid returns null when this is false, so every pinion flank grid
				// depends on both the fillet-flank boundaries and the tip lines.
				return this.VU && this.LU;
			}
		}

		/// <summary>
		/// Is the tooth profile inverted
		/// </summary>
		public bool HM
		{
			get
			{
				// Computed from DD and UD by ComputeHasInvertedPinionToothProfile.
				return this.UU.LT<bool>("HasInvertedPinionToothProfile", new Func<bool>(this.ComputeHasInvertedPinionToothProfile));
			}
		}

		public bool TM
		{
			get
			{
				// Reading this runs EU's full calculation sequence the first time.
				return this.EU.EHGT;
			}
		}

		/// <summary>
		/// Calculate the semi-theoretical whole depth
		/// </summary>
		public double GM
		{
			get
			{
				// With IG = PG = 0 both tangents are tan(π/4) = 1, so AXV = 4 gives 2.0; the
				// result is rounded to six decimals.
				double num = this.UG.AXV / (Math.Tan(0.25 * Math.PI - 0.5 * this.IG) + Math.Tan(0.25 * Math.PI + 0.5 * this.PG));
				num = Math.Round(num, 6);
				return num;
			}
		}

		private QJD[] CalculateWheelMeshingBoundary(ActiveConicalFlank flank)
		{
			// End points come from the Inner and Outer sections; interior points are evenly spaced
			// in QOA between them. With RG = 9, inner QOA 10 and outer 26, the step is 2 and point
			// 3 sits at 16.
			QJD[] points = new QJD[this.RG];
			QJD outer = new QJD(this, flank, Sections.Outer);
			QJD inner = new QJD(this, flank, Sections.Inner);
			points[0] = inner;
			points[this.RG - 1] = outer;
			double step = (outer.UM.QOA - inner.UM.QOA) / (double)(this.RG - 1);
			// Each index writes only its own slot of points, and inner and step are read-only
			// here.
			OHV.GT.MT(1, this.RG - 1, i =>
			{
				double roa = inner.UM.QOA + (double)i * step;
				points[i] = new QJD(this, flank, roa);
			});
			return points;
		}

		/// <summary>
		/// Wheel sliding characteristic line
		/// </summary>
		private FJD[] CalculateWheelSlidingCharacteristicLine(ActiveConicalFlank flank)
		{
			// Same end-point and even-QOA scheme as the meshing boundary, using FJD points.
			FJD[] points = new FJD[this.RG];
			FJD outer = new FJD(this, flank, Sections.Outer);
			FJD inner = new FJD(this, flank, Sections.Inner);
			points[0] = inner;
			points[this.RG - 1] = outer;
			double step = (outer.UM.QOA - inner.UM.QOA) / (double)(this.RG - 1);
			OHV.GT.MT(1, this.RG - 1, i =>
			{
				double roa = inner.UM.QOA + (double)i * step;
				points[i] = new FJD(this, flank, roa);
			});
			return points;
		}

		/// <summary>
		/// Wheel tip line
		/// </summary>
		private JJD[] GetWheelTipLine(ActiveConicalFlank flank, int count)
		{
			// The key includes flank and count, so tip lines of different lengths are cached
			// separately; the default TDD border is used.
			string text = "WheelTipLine " + flank + " " + count;
			JJD[] jjd = this.UU.LT<JJD[]>(text, () => this.CalculateWheelBoundaryLine(true, flank, count, new TDD()));
			return jjd;
		}

		/// <summary>
		/// Wheel boundary line within the given border
		/// </summary>
		private JJD[] CalculateWheelBoundaryLine(bool upper, ActiveConicalFlank flank, int count, TDD border)
		{
			JJD[] points = new JJD[count];
			// The upper line runs from XKCT to FKCT and the lower from KKCT to CKCT, both taken
			// from the wheel analysis at the given border.
			UZP xxxc = upper ? this.DG.FKCT(border) : this.DG.CKCT(border);
			UZP start = upper ? this.DG.XKCT(border) : this.DG.KKCT(border);
			// Step between neighbouring points over count - 1 intervals; point i is built from
			// start, i and this step.
			UZP step = UZP.EYDG(UZP.HVIT(xxxc, start), (double)(count - 1));
			OHV.GT.MT(0, count, i =>
			{
				UZP sty = UZP.FUCT(start, UZP.SOIT((double)i, step));
				// Each H/V point is turned into a JJD from TCCT of its QOA and its ROA.
				points[i] = new JJD(this, flank, this.DG.TCCT(sty.QOA), sty.ROA);
			});
			return points;
		}

		/// <summary>
		/// Tip Line
		/// </summary>
		public JJD[] QM(ActiveConicalFlank P, int TT)
		{
			// Public wheel line used as the lower boundary of the wheel flank grid and as the
			// source of the wheel fillet-flank boundary; the MJD points fill a JJD array.
			JJD[] points = new JJD[TT];
			MJD outer = new MJD(this, P, Sections.Outer);
			MJD inner = new MJD(this, P, Sections.Inner);
			points[0] = inner;
			points[TT - 1] = outer;
			double step = (outer.UM.QOA - inner.UM.QOA) / (double)(TT - 1);
			OHV.GT.MT(1, TT - 1, i =>
			{
				double roa = inner.UM.QOA + (double)i * step;
				points[i] = new MJD(this, P, roa);
			});
			return points;
		}

		/// <summary>
		/// Fills the gird between the boundary lines
		/// </summary>
		private JJD[,] FillWheelGrid(JJD[] upper, JJD[] lower, int rows)
		{
			// Both boundaries must have equal length and matching RM on their first points, or
			// InvalidOperationException is thrown; empty arrays fail at the index access.
			if (upper.Length != lower.Length)
			{
				throw new InvalidOperationException("boundaries must be of equal length");
			}
			if (upper[0].RM != lower[0].RM)
			{
				throw new InvalidOperationException("Flanks must be consistent");
			}
			int num = upper.Length;
			ActiveConicalFlank flank = upper[0].RM;
			JJD[,] grid = new JJD[rows, num];
			for (int i = 0; i < num; i++)
			{
				// The upper line fills the last row and the lower line row 0.
				grid[grid.GetLength(0) - 1, i] = upper[i];
			}
			for (int j = 0; j < num; j++)
			{
				grid[0, j] = lower[j];
			}
			OHV.GT.MT(0, num, column =>
			{
				QZP point = grid[0, column].UM;
				// For each column, a line runs from the upper point's (BT, QOA) to the lower
				// point's (BT, QOA).
				double belowRoaIsToe = JZP.BT(ref point);
				double num1 = grid[0, column].UM.QOA;
				point = grid[grid.GetLength(0) - 1, column].UM;
				double heelRoa = JZP.BT(ref point);
				double num2 = grid[grid.GetLength(0) - 1, column].UM.QOA;
				EBM lline = new EBM(new UZP(heelRoa, num2), new UZP(belowRoaIsToe, num1));
				// k runs to rows - 1, so the top row is replaced too. With rows = 5 the parameters
				// are 0.75, 0.5, 0.25 and 0.0 for k = 1 to 4.
				for (int k = 1; k < rows; k++)
				{
					UZP sty = lline.AE((double)(rows - 1 - k) / (double)(rows - 1));
					// The interpolated pair is swapped before DG.ECCT turns it into the point used
					// for the new JJD.
					UZP sty2 = new UZP(sty.ROA, sty.QOA);
					UZP sty3 = this.DG.ECCT(sty2);
					grid[k, column] = new JJD(this, flank, sty3);
				}
			});
			return grid;
		}


		/// <summary>
		/// Fills the grid between the tip and topland lines of a gear
		/// </summary>
		private JJD[,] CalculateWheelFlankGrid(ActiveConicalFlank flank, int rows, int columns)
		{
			// The upper boundary comes from the cached tip line and the lower from QM; both have
			// columns points.
			JJD[] array = this.GetWheelTipLine(flank, columns);
			JJD[] array2 = this.QM(flank, columns);
			return this.FillWheelGrid(array, array2, rows);
		}

		/// <summary>
		/// Creates the wheel gird along the tooth at a specific thickness slice
		/// </summary>
		private JJD[,] CalculateWheelFlankGridAtSlice(ActiveConicalFlank flank, int rows, int columns, TDD border)
		{
			// Both boundary lines use the given border, so the grid spans that measurement slice
			// instead of tip to QM line.
			JJD[] array = this.CalculateWheelBoundaryLine(true, flank, columns, border);
			JJD[] array2 = this.CalculateWheelBoundaryLine(false, flank, columns, border);
			return this.FillWheelGrid(array, array2, rows);
		}

		/// <summary>
		/// Creates the fillet grid for the flank
		/// </summary>
		private EJD[,] CalculateWheelFilletGrid(ActiveConicalFlank flank, int rows, int columns)
		{
			EJD[,] grid = new EJD[rows, columns];
			EJD[] outerPoints = new EJD[rows];
			EJD[] innerPoints = new EJD[rows];
			// The row parameter spans 0 to range; with rows = 5 and range 1.2 the rows get 0, 0.3,
			// 0.6, 0.9 and 1.2.
			double range = this.UG.BECT(flank == ActiveConicalFlank.Drive);
			double offset = this.UG.SUCT(flank);
			// First pass: only the Inner (column 0) and Outer (last column) points, which the
			// second pass needs as end points.
			OHV.GT.MT(0, rows, i =>
			{
				double num = (double)i * range / (double)(rows - 1);
				grid[i, columns - 1] = new EJD(this, flank, Sections.Outer, num, offset);
				grid[i, 0] = new EJD(this, flank, Sections.Inner, num, offset);
				innerPoints[i] = grid[i, 0];
				outerPoints[i] = grid[i, columns - 1];
			});
			bool failed = false;
			OHV.GT.MT(0, rows, (i, state) =>
			{
				double pitchVelo = (double)i * range / (double)(rows - 1);
				for (int j = 1; j < columns - 1; j++)
				{
					// Interior columns are spaced evenly in QOA between that row's inner and outer
					// points and use the Mean section.
					double roa = innerPoints[i].UM.QOA + (double)j * (outerPoints[i].UM.QOA - innerPoints[i].UM.QOA) / (double)(columns - 1);
					grid[i, j] = new EJD(this, flank, Sections.Mean, roa, pitchVelo, offset);
					if (!failed)
					{
						QZP point = grid[i, j].UM;
						// A point whose UM or EM makes JZP.CD true sets failed and stops the loop;
						// later points are not checked.
						if (!JZP.CD(ref point))
						{
							EZP normal = grid[i, j].EM;
							if (!JZP.CD(ref normal))
							{
								continue;
							}
						}
						failed = true;
						state.Stop();
					}
				}
			});
			if (failed)
			{
				// The message uses IM(flank, false) and goes to both status objects; the grid is
				// discarded.
				PXL.ET(this.EU, BMD.FilletGridError, this.IM(flank, false));
				PXL.ET(this.MU, BMD.FilletGridError, this.IM(flank, false));
				return null;
			}
			return grid;
		}

		/// <summary>
		/// Wheel fillet flank boundary in H/V coordinates
		/// </summary>
		private UZP[] CalculateWheelFilletFlankBoundary(ActiveConicalFlank flank)
		{
			UZP[] points = new UZP[this.RG];
			// The QM line with RG points, each converted to H/V by the wheel analysis RCCT.
			JJD[] tipLine = this.QM(flank, this.RG);
			OHV.GT.MT(0, this.RG, i =>
			{
				QZP point = tipLine[i].UM;
				points[i] = this.DG.RCCT(ref point);
			});
			return points;
		}

		/// <summary>
		/// Returns the name of the flank and component
		/// </summary>
		public string IM(ActiveConicalFlank P, bool TT)
		{
			// Drive maps to the wheel convex or pinion concave flank, and Coast to the wheel
			// concave or pinion convex flank; TT chooses wheel (true) or pinion (false).
			if (TT)
			{
				if (P == ActiveConicalFlank.Drive)
				{
					return "Wheel Convex Flank";
				}
				return "Wheel Concave Flank";
			}
			else
			{
				if (P == ActiveConicalFlank.Drive)
				{
					return "Pinion Concave Flank";
				}
				return "Pinion Convex Flank";
			}
		}
		/// <summary>
		/// Converts to hshift / vshift
		/// </summary>
		public UZP[] PM(RJD[] P)
		{
			// Uses the wheel analysis for the conversion; NM uses the pinion analysis.
			UZP[] array = new UZP[P.Length];
			for (int i = 0; i < P.Length; i++)
			{
				QZP point = P[i].UM;
				array[i] = this.DG.RCCT(ref point);
			}
			return array;
		}

		/// <summary>
		/// Converts to hshift / vshift
		/// </summary>
		public UZP[] NM(QED[] P)
		{
			UZP[] array = new UZP[P.Length];
			for (int i = 0; i < P.Length; i++)
			{
				QZP point = P[i].UM;
				array[i] = this.TG.RCCT(ref point);
			}
			return array;
		}

		/// <summary>
		/// Average of convex and concave root lines
		/// </summary>
		public UZP[] OM
		{
			get
			{
				// Throws when the convex and concave root lines differ in length; each result
				// keeps the convex QOA and averages the two ROA values.
				UZP[] od = this.OD;
				UZP[] pd = this.PD;
				if (od.Length != pd.Length)
				{
					throw new InvalidOperationException("Root line for convex and concave sides have different number of points. ");
				}
				UZP[] array = new UZP[od.Length];
				for (int i = 0; i < od.Length; i++)
				{
					array[i] = new UZP(od[i].QOA, 0.5 * (od[i].ROA + pd[i].ROA));
				}
				return array;
			}
		}

		/// <summary>
		/// Mean Pinion Root Reference Point
		/// </summary>
		public double VM
		{
			get
			{
				// ROA of the last averaged root point; OM is rebuilt for each of its two reads
				// here.
				return this.OM[this.OM.Length - 1].ROA;
			}
		}

		/// <summary>
		/// Root line for display
		/// </summary>
		public EJD[] BM(ActiveConicalFlank P, int TT)
		{
			// Builds a full wheel fillet grid with AG rows and TT columns and keeps row 0, the row
			// with fillet parameter 0; the grid must come back non-null.
			EJD[] array = new EJD[TT];
			EJD[,] array2 = this.CalculateWheelFilletGrid(P, this.AG, TT);
			for (int i = 0; i < TT; i++)
			{
				array[i] = array2[0, i];
			}
			return array;
		}

		/// <summary>
		/// Wheel root line in H/V coordinates
		/// </summary>
		private UZP[] CalculateWheelRootLine(ActiveConicalFlank flank)
		{
			UZP[] array = new UZP[this.RG];
			// Drive reads the convex fillet grid GD and Coast the concave TD; row 0 is taken for
			// the first RG columns, matching the RG columns those cached grids have.
			EJD[,] array2 = (flank == ActiveConicalFlank.Drive) ? this.GD : this.TD;
			for (int i = 0; i < this.RG; i++)
			{
				EJD ejd = array2[0, i];
				QZP point = ejd.UM;
				array[i] = this.DG.RCCT(ref point);
			}
			return array;
		}

		/// <summary>
		/// Pinion actual tip line
		/// </summary>
		private FED[] CalculatePinionActualTipLine(ActiveConicalFlank flank)
		{
			// Same end-point and even-QOA scheme as the wheel meshing boundary, with FED points.
			FED[] points = new FED[this.RG];
			FED outer = new FED(this, flank, Sections.Outer);
			FED inner = new FED(this, flank, Sections.Inner);
			points[0] = inner;
			points[this.RG - 1] = outer;
			double step = (outer.UM.QOA - inner.UM.QOA) / (double)(this.RG - 1);
			OHV.GT.MT(1, this.RG - 1, i =>
			{
				double roa = inner.UM.QOA + (double)i * step;
				points[i] = new FED(this, flank, roa);
			});
			return points;
		}

		/// <summary>
		/// Gets the pinion meshing boundary
		/// </summary>
		private XED[] CalculatePinionMeshingBoundary(ActiveConicalFlank flank)
		{
			XED[] points = new XED[this.QG];
			// Both end points use offset 0.0 and are checked before the interior is built; a
			// failed end posts an error naming the flank and the pinion, to EU only.
			XED inner = new XED(this, this.EG, flank, Sections.Inner, 0.0);
			XED outer = new XED(this, this.EG, flank, Sections.Outer, 0.0);
			points[0] = inner;
			points[this.QG - 1] = outer;
			QZP cz = inner.UM;
			if (JZP.CD(ref cz))
			{
				PXL.ET(this.EU, BMD.InnerPinionMeshingBoundaryError, this.IM(flank, false), this.TG.Name);
				return null;
			}
			cz = outer.UM;
			if (JZP.CD(ref cz))
			{
				PXL.ET(this.EU, BMD.OuterPinionMeshingBoundaryError, this.IM(flank, false), this.TG.Name);
				return null;
			}
			// With QG = 11, inner QOA 0 and outer 20, the step is 2.
			double step = (outer.UM.QOA - inner.UM.QOA) / (double)(this.QG - 1);
			OHV.GT.MT(1, this.QG, i =>
			{
				double roa = inner.UM.QOA + (double)i * step;
				points[i] = new XED(this, this.EG, flank, roa, 0.0);
				QZP computed = points[i].UM;
			});
			// Every point is then checked for UM and EM; the first failure posts
			// PinionMeshingBoundaryError to EU and returns null.
			for (int i = 0; i < this.QG; i++)
			{
				cz = points[i].UM;
				if (!JZP.CD(ref cz))
				{
					EZP ezp = points[i].EM;
					if (!JZP.CD(ref ezp))
					{
						continue;
					}
				}
				PXL.ET(this.EU, BMD.PinionMeshingBoundaryError, this.IM(flank, false));
				return null;
			}
			return points;
		}

		/// <summary>
		/// Pinion outer meshing boundary for drive side at mean section
		/// </summary>
		[SFL("Outer Pinion Meshing Boundary (Drive)", new UVL[]
		{
		})]
		public QZP UE
		{
			get
			{
				// A new XED is built on every read, using the offset ZT.QXCT gives for this flank;
				// CheckMeasurement reads these four properties through expressions.
				double num = this.ZT.QXCT(ActiveConicalFlank.Drive, this.EG);
				return new XED(this, this.EG, ActiveConicalFlank.Drive, Sections.Outer, num).UM;
			}
		}

		/// <summary>
		/// Pinion outer meshing boundary for coast side at mean section
		/// </summary>
		[SFL("Outer Pinion Meshing Boundary (Coast)", new UVL[]
		{
		})]
		public QZP EE
		{
			get
			{
				double num = this.ZT.QXCT(ActiveConicalFlank.Coast, this.EG);
				return new XED(this, this.EG, ActiveConicalFlank.Coast, Sections.Outer, num).UM;
			}
		}

		/// <summary>
		/// Pinion inner meshing boundary for drive side at mean section
		/// </summary>
		[SFL("Inner Pinion Meshing Boundary (Drive)", new UVL[]
		{
		})]
		public QZP JE
		{
			get
			{
				double num = this.ZT.QXCT(ActiveConicalFlank.Drive, this.EG);
				return new XED(this, this.EG, ActiveConicalFlank.Drive, Sections.Inner, num).UM;
			}
		}

		/// <summary>
		/// Pinion inner meshing boundary for coast side at mean section
		/// </summary>
		[SFL("Inner Pinion Meshing Boundary (Coast)", new UVL[]
		{
		})]
		public QZP QE
		{
			get
			{
				double num = this.ZT.QXCT(ActiveConicalFlank.Coast, this.EG);
				return new XED(this, this.EG, ActiveConicalFlank.Coast, Sections.Inner, num).UM;
			}
		}

		/// <summary>
		/// Fillet flank boundary
		/// </summary>
		private XED[] CalculatePinionFilletFlankBoundary(ActiveConicalFlank flank)
		{
			XED[] points = new XED[this.QG];
			// Unlike the meshing boundary, these points use the QXCT offset for the flank.
			double offset = this.ZT.QXCT(flank, this.EG);
			XED outer = new XED(this, this.EG, flank, Sections.Outer, offset);
			XED inner = new XED(this, this.EG, flank, Sections.Inner, offset);
			// Before filling, the matching Inner and Outer measurement points are checked (JE and
			// UE for Drive, QE and EE for Coast); a failure has already been reported by
			// CheckMeasurement.
			if (flank == ActiveConicalFlank.Drive)
			{
				if (!this.CheckMeasurement((BMD y) => y.JE))
				{
					return null;
				}
				if (!this.CheckMeasurement((BMD y) => y.UE))
				{
					return null;
				}
			}
			else
			{
				if (!this.CheckMeasurement((BMD y) => y.QE))
				{
					return null;
				}
				if (!this.CheckMeasurement((BMD y) => y.EE))
				{
					return null;
				}
			}
			points[0] = inner;
			points[this.QG - 1] = outer;
			double step = (outer.UM.QOA - inner.UM.QOA) / (double)(this.QG - 1);
			bool failed = false;
			// The loop starts at 0, so the slots set from inner and outer above are rebuilt from
			// QOA as well.
			OHV.GT.MT(0, this.QG, (i, state) =>
			{
				double num = inner.UM.QOA + (double)i * step;
				points[i] = new XED(this, this.EG, flank, num, offset);
				QZP point;
				if (!failed)
				{
					point = points[i].UM;
					if (JZP.CD(ref point))
					{
						failed = true;
						state.Stop();
						return;
					}
				}
				point = points[i].UM;
				if (!JZP.CD(ref point))
				{
					EZP normal = points[i].EM;
					if (!JZP.CD(ref normal))
					{
						return;
					}
				}
				failed = true;
				state.Stop();
			});
			// On failure the error goes to both status objects and no partial boundary is
			// returned.
			if (failed)
			{
				PXL.ET(this.EU, BMD.PinionFilletFlankBoundaryError, this.IM(flank, false));
				PXL.ET(this.MU, BMD.PinionFilletFlankBoundaryError, this.IM(flank, false));
				return null;
			}
			return points;
		}

		/// <summary>
		/// Check that a specific lengthwise line on a gear flank contains a value
		/// </summary>
		private bool CheckMeasurement(Expression<Func<BMD, QZP>> measurement)
		{
			// The expression form lets the status entry name the property; YFL.CT obtains the
			// point from it for this instance.
			QZP value = YFL.CT<BMD, QZP>(measurement, this);
			if (!JZP.CD(ref value))
			{
				return true;
			}
			// When JZP.CD holds, an Error entry built from WXL.NPN, this instance and the
			// expression is added to EU and to MU.
			this.EU.HVY(StatusItemSeverity.Error, new AHL<BMD, QZP, QZP>(WXL.NPN, this, measurement));
			this.MU.HVY(StatusItemSeverity.Error, new AHL<BMD, QZP, QZP>(WXL.NPN, this, measurement));
			return false;
		}

		/// <summary>
		/// Pinion tip line
		/// </summary>
		private DJD[] CalculatePinionTipLine(ActiveConicalFlank flank)
		{
			DJD[] points = new DJD[this.QG];
			// Targets run from TipLineStart to TipLineEnd in QG - 1 steps; start 2, end 12 and QG
			// = 11 give targets 2, 3, ..., 12.
			double step = (this.TipLineEnd - this.TipLineStart) / (double)(this.QG - 1);
			// OT is switched off for the duration and the finally block restores it, even on an
			// early return or an exception.
			this.TG.Cache.OT = false;
			try
			{
				bool failed = false;
				OHV.GT.MT(0, this.QG, (i, state) =>
				{
					double target = this.TipLineStart + (double)i * step;
					points[i] = new DJD(this, this.EG, flank, target);
					if (!failed)
					{
						QZP point = points[i].UM;
						if (JZP.CD(ref point))
						{
							failed = true;
							state.Stop();
							return;
						}
					}
					EZP normal = points[i].EM;
					if (JZP.CD(ref normal))
					{
						failed = true;
						state.Stop();
					}
				});
				if (failed)
				{
					PXL.ET(this.EU, BMD.PinionTipLineError, this.IM(flank, false));
					PXL.ET(this.MU, BMD.PinionTipLineError, this.IM(flank, false));
					return null;
				}
			}
			finally
			{
				this.TG.Cache.OT = true;
			}
			return points;
		}

		/// <summary>
		/// Has the thin cut been calculated correctly
		/// </summary>
		public bool IE
		{
			get
			{
				return this.LU;
			}
		}

		/// <summary>
		/// Pinion root space root line
		/// </summary>
		private IED[] CalculatePinionRootSpaceLine(ActiveConicalFlank flank)
		{
			// Both ends come from the pinion analysis EKCT and JKCT with ROA raised by ZT.OQL.
			IED[] array = new IED[this.QG];
			UZP fkcsp = new UZP(this.TG.EKCT.QOA, this.TG.EKCT.ROA + this.ZT.OQL);
			UZP kkcsp = new UZP(this.TG.JKCT.QOA, this.TG.JKCT.ROA + this.ZT.OQL);
			EBM nbm = new EBM(fkcsp, kkcsp);
			// RJ on that line with UKCT and MKCT gives the actual end points; when a result has
			// GVDG set, the raw end point is used instead.
			UZP uPoint = nbm.RJ(this.TG.UKCT);
			if (uPoint.GVDG)
			{
				uPoint = fkcsp;
			}
			UZP uPoint2 = nbm.RJ(this.TG.MKCT);
			if (uPoint2.GVDG)
			{
				uPoint2 = kkcsp;
			}
			EBM nbm2 = new EBM(uPoint, uPoint2);
			for (int i = 0; i < this.QG; i++)
			{
				// QG points at parameters i/(QG - 1); QG = 11 gives 0, 0.1, ..., 1. Each is mapped
				// through TCCT and MCCT before building the IED.
				double num3 = (double)i / (double)(this.QG - 1);
				UZP sty = nbm2.AE(num3);
				UZP sty2 = this.TG.MCCT(new UZP(this.TG.TCCT(sty.QOA), sty.ROA));
				array[i] = new IED(this, this.EG, flank, sty2.QOA, sty2.ROA);
				QZP point = array[i].UM;
				// Stops at the first point whose UM makes JZP.CD true and reports to EU only.
				if (JZP.CD(ref point))
				{
					PXL.ET(this.EU, BMD.RootLineError, this.IM(flank, false));
					return null;
				}
			}
			return array;
		}

		/// <summary>
		/// Actual contact points on the pinion flank
		/// </summary>
		/// <remarks>
		/// Points must already exist in the data holder
		/// </remarks>
		public QZP[] NE
		{
			get
			{
				// Requires WD and YD, which ZU reports; the concave root points are moved by
				// JZP.CT using YYRT with the sign from YSRT.
				int num = ((int)this.TG.YSRT == 0) ? 1 : -1;
				QZP[] array = new QZP[this.QG];
				QZP[] array2 = new QZP[this.QG];
				QZP[] array3 = new QZP[this.QG];
				for (int i = 0; i < this.QG; i++)
				{
					array2[i] = this.WD[i].UM;
					array3[i] = this.YD[i].UM;
					array2[i] = JZP.CT(ref array2[i], (double)num * this.TG.YYRT);
				}
				for (int j = 0; j < this.QG; j++)
				{
					// The angle of the convex point in its ROA/IOA plane orients the vector built
					// from XRCT and ARCT, which is combined with the convex normal.
					double y = Math.Atan2(array3[j].IOA, array3[j].ROA);
					double ioa = -this.TG.XRCT;
					double num2 = this.TG.ARCT * Math.Cos(y);
					double num3 = this.TG.ARCT * Math.Sin(y);
					EZP ot = new EZP(ioa, num2, num3);
					EZP ey = this.YD[j].EM;
					EZP ugy = EZP.SOIT(ref ey, ot);
					double num4 = (array2[j].QOA - array3[j].QOA) * ugy.QOA + (array2[j].ROA - array3[j].ROA) * ugy.ROA + (array2[j].IOA - array3[j].IOA) * ugy.IOA;
					ey = QZP.HVIT(ref array2[j], ref array3[j]);
					double num5 = JZP.WT(ref ey);
					// num4 is the sum of component products of the point separation and ugy; roa =
					// sqrt(num5² − num4²), so num5 = 5 and num4 = 3 give 4, and |num4| > num5
					// gives NaN.
					double roa = Math.Sqrt(num5 * num5 - num4 * num4);
					// The first coordinate is the 1-based point index.
					array[j] = new QZP((double)(j + 1), roa, num5);
				}
				return array;
			}
		}

		/// <summary>
		/// Get the pinion boundary line within the given border
		/// </summary>
		private IED[] CalculatePinionBoundaryLine(bool upper, ActiveConicalFlank flank, int count, TDD border)
		{
			IED[] array = new IED[count];
			// Same end points as the wheel version but read from the pinion analysis, with each
			// point mapped through UCCT; the loop runs in order.
			UZP xxxc = upper ? this.TG.FKCT(border) : this.TG.CKCT(border);
			UZP sty = upper ? this.TG.XKCT(border) : this.TG.KKCT(border);
			UZP pBBmt = UZP.HVIT(xxxc, sty);
			UZP ImaxBeforeDiameterIndexAdjustment = UZP.EYDG(pBBmt, (double)(count - 1));
			for (int i = 0; i != count; i++)
			{
				UZP oaystd = UZP.FUCT(sty, UZP.SOIT((double)i, ImaxBeforeDiameterIndexAdjustment));
				UZP sty2 = this.TG.UCCT(oaystd);
				array[i] = new IED(this, this.EG, flank, sty2.QOA, sty2.ROA);
			}
			return array;
		}
		public IED[,] VE(ActiveConicalFlank P)
		{
			// Not cached: builds the pinion grid at the pinion analysis DAMT border with KG rows
			// and QG columns.
			return this.CalculatePinionFlankGrid(P, this.KG, this.QG, this.TG.DAMT);
		}

		public JJD[,] LE(ActiveConicalFlank P)
		{
			return this.CalculateWheelFlankGridAtSlice(P, this.XG, this.RG, this.DG.DAMT);
		}

		/// <summary>
		/// The upper line is passed as first and the lower as second; the IED arrays are used as
		/// QED arrays.
		/// </summary>
		private IED[,] CalculatePinionFlankGrid(ActiveConicalFlank flank, int rows, int columns, TDD border)
		{
			IED[] coolLoad = this.CalculatePinionBoundaryLine(true, flank, columns, border);
			IED[] hotLoad = this.CalculatePinionBoundaryLine(false, flank, columns, border);
			QED[] array = coolLoad;
			QED[] tangentTowards = array;
			array = hotLoad;
			return this.FillPinionGrid(tangentTowards, array, rows);
		}

		/// <summary>
		/// Fills the grid between two boundary lines
		/// </summary>
		private IED[,] FillPinionGrid(QED[] first, QED[] second, int rows)
		{
			// Returns null without posting an error when SU is false.
			if (!this.SU)
			{
				return null;
			}
			if (first.Length != second.Length)
			{
				throw new InvalidOperationException("Boundary lines must have equal number of points");
			}
			if (first[0].RM != second[0].RM)
			{
				throw new InvalidOperationException("Boundary lines must have compatible flanks");
			}
			int num = first.Length;
			ActiveConicalFlank activeFlank = first[0].RM;
			IED[,] array = new IED[rows, num];
			bool flag = false;
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < num; j++)
				{
					if (!flag)
					{
						QZP point = first[j].UM;
						double coast = JZP.BT(ref point);
						double toeXLocation = first[j].UM.QOA;
						point = second[j].UM;
						double heelCoast = JZP.BT(ref point);
						double heelXLocation = second[j].UM.QOA;
						// Row i moves from the second line (row 0) to the first (last row); with
						// rows = 5, a first BT of 10 and a second of 2, rows 0, 2 and 4 get 2, 6
						// and 10.
						double num2 = heelCoast - (heelCoast - coast) * (double)i / (double)(rows - 1);
						double num3 = heelXLocation - (heelXLocation - toeXLocation) * (double)i / (double)(rows - 1);
						array[i, j] = new IED(this, this.EG, activeFlank, num3, num2);
						if (!flag)
						{
							point = array[i, j].UM;
							if (!JZP.CD(ref point))
							{
								EZP ugy = array[i, j].EM;
								if (!JZP.CD(ref ugy))
								{
									continue;
								}
							}
							// Once set, the remaining cells are not constructed and stay null, and
							// the whole grid is rejected below.
							flag = true;
						}
					}
				}
			}
			if (flag)
			{
				PXL.ET(this.EU, BMD.FlankGridError, this.IM(activeFlank, false));
				PXL.ET(this.MU, BMD.FlankGridError, this.IM(activeFlank, false));
				return null;
			}
			return array;
		}

		/// <summary>
		/// Gets a fillet area grid
		/// </summary>
		private IED[,] CalculatePinionFlank(ActiveConicalFlank flank)
		{
			DJD[] tipline;
			XED[] filletFlank;
			// Drive takes the JD tip line and CD fillet-flank boundary; SU, checked inside
			// FillPinionGrid, ensures both lines exist before their lengths are read.
			if (flank == ActiveConicalFlank.Drive)
			{
				tipline = this.JD;
				filletFlank = this.CD;
			}
			else
			{
				tipline = this.QD;
				filletFlank = this.FD;
			}
			IED[,] result;
			QED[] array = tipline;
			QED[] tangentTowards = array;
			array = filletFlank;
			// The tip line becomes the last row and the fillet-flank boundary row 0.
			result = this.FillPinionGrid(tangentTowards, array, this.KG);
			return result;
		}

		/// <summary>
		/// Calculates the pinion boundary grid
		/// </summary>
		private AED[,] CalculatePinionFilletGrid(ActiveConicalFlank flank)
		{
			AED[,] grid = new AED[this.FG, this.QG];
			// With FG = 5 and GBMT 0.3, Drive gives (π/2 − 0.3)/4 ≈ 0.318 per row and Coast (π/2 +
			// 0.3)/4.
			double step = (0.5 * Math.PI - this.DU(flank) * this.UG.GBMT(flank)) / (double)(this.FG - 1);
			AED[] outerPoints = new AED[this.FG];
			AED[] innerPoints = new AED[this.FG];
			OHV.GT.MT(0, this.FG, i =>
			{
				// The parameter falls with the row: row 0 gets (FG - 1)·step and the last row 0.
				double grindingDepth = (double)(this.FG - 1) * step - (double)i * step;
				grid[i, this.QG - 1] = new AED(this, this.EG, flank, Sections.Outer, grindingDepth);
				grid[i, 0] = new AED(this, this.EG, flank, Sections.Inner, grindingDepth);
				innerPoints[i] = grid[i, 0];
				outerPoints[i] = grid[i, this.QG - 1];
				QZP innerPoint = innerPoints[i].UM;
				QZP outerPoint = outerPoints[i].UM;
			});
			bool failed = false;
			OHV.GT.MT(0, this.FG, (i, state) =>
			{
				double grindingDepth = (double)(this.FG - 1) * step - (double)i * step;
				for (int j = 1; j < this.QG - 1; j++)
				{
					// Interior columns are spaced evenly in QOA between the row's Inner and Outer
					// points.
					double roa = innerPoints[i].UM.QOA + (double)j * (outerPoints[i].UM.QOA - innerPoints[i].UM.QOA) / (double)(this.QG - 1);
					grid[i, j] = new AED(this, this.EG, flank, roa, grindingDepth);
					if (!failed)
					{
						QZP point = grid[i, j].UM;
						if (!JZP.CD(ref point))
						{
							EZP normal = grid[i, j].EM;
							if (!JZP.CD(ref normal))
							{
								continue;
							}
						}
						failed = true;
						state.Stop();
					}
				}
			});
			if (failed)
			{
				PXL.ET(this.EU, BMD.FilletGridError, this.IM(flank, false));
				PXL.ET(this.MU, BMD.FilletGridError, this.IM(flank, false));
				return null;
			}
			return grid;
		}

		/// <summary>
		/// Mid point of the convex flank
		/// </summary>
		public UJD HJ
		{
			get
			{
				// Integer halving picks the centre for odd sizes and the upper of the two middle
				// indices for even ones: the default 5 by 9 grid gives [2, 4].
				int num = this.YG.GetLength(0) / 2;
				int num2 = this.YG.GetLength(1) / 2;
				return this.YG[num, num2];
			}
		}

		/// <summary>
		/// Mid point of the concave flank
		/// </summary>
		public UJD TJ
		{
			get
			{
				int num = this.WG.GetLength(0) / 2;
				int num2 = this.WG.GetLength(1) / 2;
				return this.WG[num, num2];
			}
		}

		/// <summary>
		/// Gets the point with the highest or lowest value on a flank
		/// </summary>
		public UJD GJ(bool P, bool TT, bool GT, bool DT, bool UT)
		{
			// P equal to TT picks the convex grid YG, otherwise WG; P alone picks GF or TF on each
			// point.
			UJD[,] array = (P == TT) ? this.YG : this.WG;
			double num = double.NaN;
			double num2;
			UJD ujd = array[0, 0];
			for (int i = 0; i < array.GetLength(0); i++)
			{
				for (int j = 0; j < array.GetLength(1); j++)
				{
					UJD ujd2 = array[i, j];
					// DT with UT uses X, DT alone uses BT of LinearDirection, and no DT uses BT of
					// Angular.
					if (DT)
					{
						if (UT)
						{
							num2 = (P ? ujd2.GF.X : ujd2.TF.X);
						}
						else
						{
							EZP direction = P ? ujd2.GF.LinearDirection : ujd2.TF.LinearDirection;
							num2 = JZP.BT(ref direction);
						}
					}
					else
					{
						EZP angular = P ? ujd2.GF.Angular : ujd2.TF.Angular;
						num2 = JZP.BT(ref angular);
					}
					// The first cell is always taken because num starts as NaN; GT keeps the
					// largest, otherwise the smallest, ties keep the earlier cell, and later NaN
					// values never replace it.
					if (double.IsNaN(num) || (GT && num2 > num) || (!GT && num2 < num))
					{
						num = num2;
						ujd = ujd2;
					}
				}
			}
			return ujd;
		}

		/// <summary>
		/// Create a volume grid from the points
		/// </summary>
		public CEN DJ(bool P, ActiveConicalFlank TT, TDD GT)
		{
			var list = new List<UZP>();
			RNU analysis = P ? this.TG : this.DG;
			int num = P ? this.KG : this.XG;
			int num2 = P ? this.QG : this.RG;
			QED[,] array;
			if (P)
			{
				// A null pinion grid, which FillPinionGrid returns when SU is false or a point
				// fails, makes GetLength throw below.
				QED[,] array2 = this.CalculatePinionFlankGrid(TT, num, num2, GT);
				array = array2;
			}
			else
			{
				QED[,] array2 = this.CalculateWheelFlankGridAtSlice(TT, num, num2, GT);
				array = array2;
			}
			for (int i = 0; i != array.GetLength(0); i++)
			{
				for (int j = 0; j != array.GetLength(1); j++)
				{
					QZP point = array[i, j].UM;
					list.Add(analysis.RCCT(ref point));
				}
			}
			// Each grid point is converted to H/V by the selected analysis, then one extra point
			// from QCCT of XCCT is appended before the CEN labelled H and V is built.
			list.Add(analysis.QCCT(analysis.XCCT));
			CEN cen = new CEN(list, "H", "V", SCV.SD, SCV.SD);
			return cen;
		}

		/// <summary>
		/// Calculates a grid of JJD points at a partucular gear thickness
		/// </summary>
		public UJD[,] UJ(ActiveConicalFlank P, int TT, int GT, TDD DT)
		{
			// Not cached: a new slice grid converted point by point into UJD.
			JJD[,] array = this.CalculateWheelFlankGridAtSlice(P, TT, GT, DT);
			UJD[,] array2 = VUV.AD<JJD, UJD>(array, (JJD point) => new UJD(point));
			return array2;
		}

		public PRE JJ(TDD P)
		{
			PRE pre = new PRE();
			pre.AXPT(this.DG.Name + " Sliding Velocities Report", 4);
			// Works on a new TDD built from P.
			TDD gpmt = new TDD(P);
			if (this.XU)
			{
				// These wheel grids use the pinion counts KG and QG as rows and columns.
				UJD[,] array = this.UJ(ActiveConicalFlank.Drive, this.KG, this.QG, gpmt);
				UJD[,] array2 = this.UJ(ActiveConicalFlank.Coast, this.KG, this.QG, gpmt);
				pre.FGO(new RQE("ConvexFlank"));
				UJD.ZF(pre, this.DG.Name + " Convex Flank", array);
				pre.FGO(new RQE("ConcaveFlank"));
				UJD.ZF(pre, this.DG.Name + " Concave Flank", array2);
			}
			else
			{
				pre.IXPT("Error: Wheel Flank cannot be calculated. ", 4);
			}
			return pre;
		}

		/// <summary>
		/// Gets the measurment report for wither the pinion flank (P == True) or the wheel flank (P == false)
		/// </summary>
		public PRE QJ(bool P, TDD TT)
		{
			RNU analysis = P ? this.TG : this.DG;
			PRE pre = new PRE();
			// The flags record whether NQCT returns -1 for each flank and are passed to WE with
			// the matching grid.
			bool flag = analysis.NQCT(ConicalFlanks.Concave) == -1;
			bool flag2 = analysis.NQCT(ConicalFlanks.Convex) == -1;
			pre.AXPT("Measurements Report for " + analysis.Name, 8);
			pre.ONB(new WRE[]
			{
				new WRE(new XRE(SQE.BKPT(analysis.Name + " Convex Flank"), "ConvexFlank"), 8, 1)
			});
			pre.ONB(new WRE[]
			{
				new WRE(new XRE(SQE.BKPT(analysis.Name + " Concave Flank"), "ConcaveFlank"), 8, 1)
			});
			pre.JXPT(8);
			pre.IXPT("Measurement Border", 8);
			pre.JXPT(8);
			pre.ONB(new WRE[]
			{
				new WRE("Percent of Working Depth at Tip", 4, 1),
				new WRE(SCV.MD.GEQG(TT.PercentOfWorkingDepthAtTip, true), 4, 1)
			});
			pre.ONB(new WRE[]
			{
				new WRE("Percent of Working Depth at Root", 4, 1),
				new WRE(SCV.MD.GEQG(TT.PercentOfWorkingDepthAtRoot, true), 4, 1)
			});
			pre.ONB(new WRE[]
			{
				new WRE("Percent of Face Width at Toe", 4, 1),
				new WRE(SCV.MD.GEQG(TT.PercentOfFaceWidthAtToe, true), 4, 1)
			});
			pre.ONB(new WRE[]
			{
				new WRE("Percent of Face Width at Heel", 4, 1),
				new WRE(SCV.MD.GEQG(TT.PercentOfFaceWidthAtHeel, true), 4, 1)
			});
			pre.JXPT(8);
			TDD tdd = new TDD(TT);
			if (P)
			{
				IED[,] array = null;
				IED[,] array2 = null;
				// Reading YU computes the cached pinion flank grids first; the report grids are
				// then built again at the given border.
				if (this.YU)
				{
					// Drive gives the concave pinion grid and Coast the convex one, so array goes
					// under the concave heading.
					array = this.CalculatePinionFlankGrid(ActiveConicalFlank.Drive, this.KG, this.QG, tdd);
					array2 = this.CalculatePinionFlankGrid(ActiveConicalFlank.Coast, this.KG, this.QG, tdd);
				}
				if (array is object && array2 is object)
				{
					pre.FGO(new RQE("ConcaveFlank"));
					QED.WE<IED>(pre, analysis.Name + " Concave Flank", array, flag);
					pre.FGO(new RQE("ConvexFlank"));
					QED.WE<IED>(pre, analysis.Name + " Convex Flank", array2, flag2);
				}
				else
				{
					pre.IXPT("Error: Pinion Flank cannot be calculated. ", 8);
				}
			}
			else if (this.XU)
			{
				// For the wheel, Drive is the convex flank, so array3 goes under the convex
				// heading.
				JJD[,] array3 = this.CalculateWheelFlankGridAtSlice(ActiveConicalFlank.Drive, this.XG, this.RG, tdd);
				JJD[,] array4 = this.CalculateWheelFlankGridAtSlice(ActiveConicalFlank.Coast, this.XG, this.RG, tdd);
				pre.FGO(new RQE("ConvexFlank"));
				QED.WE<JJD>(pre, analysis.Name + " Convex Flank", array3, flag2);
				pre.FGO(new RQE("ConcaveFlank"));
				QED.WE<JJD>(pre, analysis.Name + " Concave Flank", array4, flag);
			}
			else
			{
				pre.IXPT("Error: Wheel Flank cannot be calculated. ", 8);
			}
			return pre;
		}

		public void RJ()
		{
			// Calls AT on the cache that holds every computed result and both status objects.
			this.UU.AT();
		}

		public double[,] KJ(QZP[,] P, ConicalFlanks TT)
		{
			// P must match the cached flank grid's dimensions, or InvalidOperationException is
			// thrown.
			JJD[,] array = (TT == ConicalFlanks.Concave) ? this.VG() : this.LG();
			if (P.GetLength(0) != array.GetLength(0) || P.GetLength(1) != array.GetLength(1))
			{
				throw new InvalidOperationException("Flank grids are not compatible sizes");
			}
			double[,] array2 = new double[P.GetLength(0), P.GetLength(1)];
			int num = 1;
			if (TT == ConicalFlanks.Convex)
			{
				num *= -1;
			}
			for (int i = 0; i != array2.GetLength(0); i++)
			{
				for (int j = 0; j != array2.GetLength(1); j++)
				{
					QZP point = array[i, j].UM;
					EZP ugy = QZP.HVIT(ref P[i, j], ref point);
					EZP normal = array[i, j].EM;
					// num2 comes from JZP.NT applied to the offset between P[i, j] and the grid
					// point and to that point's EM.
					double num2 = JZP.NT(ref ugy, ref normal);
					double num3 = num2 / Math.Abs(num2);
					// When XBP.NG holds for num2 and 1E-12 the cell is 0.0; otherwise the cell is
					// num2, negated for the convex flank, so -0.003 on the convex flank gives
					// 0.003.
					if (XBP.NG(num2, 1E-12))
					{
						array2[i, j] = 0.0;
					}
					else
					{
						array2[i, j] = num * num3 * Math.Abs(num2);
					}
				}
			}
			return array2;
		}

		/// <summary>
		/// Each Compute method is the delegate passed with one cache key; the flank argument
		/// follows IM's mapping, with Coast for wheel concave and Drive for wheel convex.
		/// </summary>
		private JJD[,] ComputeWheelFlankConcave()
		{
			return this.VG(this.XG, this.RG);
		}

		private JJD[,] ComputeWheelFlankConvex()
		{
			return this.LG(this.XG, this.RG);
		}

		private UJD[,] ComputeWheelAdvancedFlankConvex()
		{
			return VUV.AD<JJD, UJD>(this.LG(), (JJD point) => new UJD(point));
		}

		private QJD[] ComputeWheelMeshingBoundaryConvex()
		{
			return this.CalculateWheelMeshingBoundary(ActiveConicalFlank.Drive);
		}

		private QJD[] ComputeWheelMeshingBoundaryConcave()
		{
			return this.CalculateWheelMeshingBoundary(ActiveConicalFlank.Coast);
		}

		private EJD[,] ComputeWheelFilletConcave()
		{
			return this.CalculateWheelFilletGrid(ActiveConicalFlank.Coast, this.AG, this.RG);
		}

		private EJD[,] ComputeWheelFilletConvex()
		{
			return this.CalculateWheelFilletGrid(ActiveConicalFlank.Drive, this.AG, this.RG);
		}

		/// <summary>
		/// For the pinion, Drive gives the concave flank and Coast the convex one.
		/// </summary>
		private IED[,] ComputePinionFlankConcave()
		{
			return this.CalculatePinionFlank(ActiveConicalFlank.Drive);
		}

		private IED[,] ComputePinionFlankConvex()
		{
			return this.CalculatePinionFlank(ActiveConicalFlank.Coast);
		}

		private AED[,] ComputePinionFilletConcave()
		{
			return this.CalculatePinionFilletGrid(ActiveConicalFlank.Drive);
		}

		private AED[,] ComputePinionFilletConvex()
		{
			return this.CalculatePinionFilletGrid(ActiveConicalFlank.Coast);
		}

		private DJD[] ComputePinionTipLineConcave()
		{
			return this.CalculatePinionTipLine(ActiveConicalFlank.Drive);
		}

		private DJD[] ComputePinionTipLineConvex()
		{
			return this.CalculatePinionTipLine(ActiveConicalFlank.Coast);
		}

		private XED[] ComputePinionMeshingBoundaryConcave()
		{
			return this.CalculatePinionMeshingBoundary(ActiveConicalFlank.Drive);
		}

		private XED[] ComputePinionMeshingBoundaryConvex()
		{
			return this.CalculatePinionMeshingBoundary(ActiveConicalFlank.Coast);
		}

		private XED[] ComputePinionFilletFlankBoundaryConcave()
		{
			return this.CalculatePinionFilletFlankBoundary(ActiveConicalFlank.Drive);
		}

		private XED[] ComputePinionFilletFlankBoundaryConvex()
		{
			return this.CalculatePinionFilletFlankBoundary(ActiveConicalFlank.Coast);
		}

		private UZP[] ComputeWheelFilletFlankBoundaryConcave()
		{
			return this.CalculateWheelFilletFlankBoundary(ActiveConicalFlank.Coast);
		}

		private UZP[] ComputeWheelFilletFlankBoundaryConvex()
		{
			return this.CalculateWheelFilletFlankBoundary(ActiveConicalFlank.Drive);
		}

		private UZP[] ComputeWheelRootLineConcave()
		{
			return this.CalculateWheelRootLine(ActiveConicalFlank.Coast);
		}

		private UZP[] ComputeWheelRootLineConvex()
		{
			return this.CalculateWheelRootLine(ActiveConicalFlank.Drive);
		}

		private QZP[] ComputePinionTopLand()
		{
			// The array is allocated before the IE test, but null is returned when the tip lines
			// are unavailable.
			double unloadedTipRadius = this.TG.ARL;
			QZP[] array = new QZP[this.QG];
			if (!this.IE)
			{
				return null;
			}
			double tipWidth = (this.TipLineEnd - this.TipLineStart) / (double)(this.QG - 1);
			for (int i = 0; i < this.QG; i++)
			{
				double num = this.TipLineStart + (double)i * tipWidth;
				// Distance of each tip position from the midpoint of the tip line divided by
				// cos(unloadedTipRadius); start 2, end 12 and QG = 11 give -5/cos for i = 0.
				double roa = (num - 0.5 * (this.TipLineEnd + this.TipLineStart)) / Math.Cos(unloadedTipRadius);
				double num2 = 0.0;
				double num3 = 0.0;
				DJD[] array2 = new DJD[]
				{
					this.JD[i],
					this.QD[i]
				};
				for (int j = 0; j < array2.Length; j++)
				{
					DJD djd = array2[j];
					double y = Math.Atan2(djd.UM.IOA, djd.UM.ROA);
					// For each flank's tip point, the angle of the point in its ROA/IOA plane
					// orients this vector, which is combined with the point's EM and passed
					// through JZP.HG.
					EZP ugy = new EZP(-Math.Sin(unloadedTipRadius), Math.Cos(unloadedTipRadius) * Math.Cos(y), Math.Cos(unloadedTipRadius) * Math.Sin(y));
					EZP ey = djd.EM;
					EZP ot = EZP.SOIT(ref ey, ugy);
					EZP ey2 = JZP.HG(ref ot, true);
					QZP ey3 = this.JD[i].UM;
					QZP ot2 = this.QD[i].UM;
					EZP ey4 = QZP.HVIT(ref ey3, ref ot2);
					double num4 = JZP.NT(ref ey4, ref ey2);
					ey3 = this.JD[i].UM;
					ot2 = this.QD[i].UM;
					ey4 = QZP.HVIT(ref ey3, ref ot2);
					double num5 = JZP.WT(ref ey4);
					// Both passes use the same JD-to-QD separation; num3 sums sqrt(KWP.RT(num5) −
					// KWP.RT(num4)) per flank and num2 sums num5 twice.
					num3 += Math.Sqrt(KWP.RT(num5) - KWP.RT(num4));
					num2 += num5;
				}
				double misOnConvex = num2 / 2.0;
				double misOnConcave = num3 / 2.0;
				// Both sums are halved, so the middle value equals that pass's num5 and the last
				// is the average of the two square-root terms.
				array[i] = new QZP(roa, misOnConvex, misOnConcave);
				// The first NaN posts PinionToplandError to EU and discards the whole array.
				if (double.IsNaN(roa) || double.IsNaN(misOnConcave) || double.IsNaN(misOnConvex))
				{
					PXL.ET(this.EU, BMD.PinionToplandError);
					array = null;
					break;
				}
			}
			return array;
		}

		private IED[] ComputePinionRootSpaceLineConcave()
		{
			return this.CalculatePinionRootSpaceLine(ActiveConicalFlank.Drive);
		}

		private IED[] ComputePinionRootSpaceLineConvex()
		{
			return this.CalculatePinionRootSpaceLine(ActiveConicalFlank.Coast);
		}

		private FJD[] ComputeWheelSlidingCharacteristicLineConvex()
		{
			return this.CalculateWheelSlidingCharacteristicLine(ActiveConicalFlank.Drive);
		}

		private FJD[] ComputeWheelSlidingCharacteristicLineConcave()
		{
			return this.CalculateWheelSlidingCharacteristicLine(ActiveConicalFlank.Coast);
		}

		private FED[] ComputePinionActualTipLineConcave()
		{
			return this.CalculatePinionActualTipLine(ActiveConicalFlank.Drive);
		}

		private FED[] ComputePinionActualTipLineConvex()
		{
			return this.CalculatePinionActualTipLine(ActiveConicalFlank.Coast);
		}

		private QZP[] ComputeWheelTopLand()
		{
			if (this.LG() == null)
			{
				return null;
			}
			// The sign is the opposite of NE's for the same YSRT value.
			int num = ((int)this.DG.YSRT == 0) ? -1 : 1;
			QZP[] array = new QZP[this.RG];
			for (int i = 0; i < this.RG; i++)
			{
				// Uses the tip row XG - 1 of the convex grid, rotated with its normal by JZP.CT
				// and WJUG through YYRT, against the same row of the concave grid.
				JJD jjd = this.LG()[this.XG - 1, i];
				QZP cz = jjd.UM;
				QZP uze = JZP.CT(ref cz, (double)(-num) * this.DG.YYRT);
				EZP ey = jjd.EM;
				EZP ot = ey.WJUG((double)(-num) * this.DG.YYRT);
				JJD jjd2 = this.VG()[this.XG - 1, i];
				double pXX = jjd2.CX;
				cz = jjd2.UM;
				EZP uze2 = QZP.HVIT(ref uze, ref cz);
				double num2 = JZP.WT(ref uze2);
				double num3 = 0.0;
				JJD[] array2 = new JJD[]
				{
					jjd2,
					jjd
				};
				for (int j = 0; j < array2.Length; j++)
				{
					JJD jjd3 = array2[j];
					double y;
					// The concave pass takes its angle from the concave point and the convex pass
					// from the rotated point; both use ROA negated.
					if (jjd2 == jjd3)
					{
						y = Math.Atan2(jjd2.UM.IOA, -jjd2.UM.ROA);
					}
					else
					{
						y = Math.Atan2(uze.IOA, -uze.ROA);
					}
					EZP ugy = new EZP(-Math.Sin(this.DG.ARL), -Math.Cos(this.DG.ARL) * Math.Cos(y), Math.Cos(this.DG.ARL) * Math.Sin(y));
					EZP ugy2;
					EZP ey2;
					if (jjd2 == jjd3)
					{
						ey2 = jjd2.EM;
						EZP ot2 = EZP.SOIT(ref ey2, ugy);
						ugy2 = JZP.HG(ref ot2, true);
					}
					else
					{
						ey2 = EZP.SOIT(ref ot, ugy);
						ugy2 = JZP.HG(ref ey2, true);
					}
					cz = jjd2.UM;
					ey2 = QZP.HVIT(ref uze, ref cz);
					// num4 comes from the separation and the JZP.HG vector; each pass adds
					// sqrt(num2² − num4²), and the sum is halved into the third coordinate.
					double num4 = JZP.NT(ref ey2, ref ugy2);
					num3 += Math.Sqrt(num2 * num2 - num4 * num4);
				}
				double vhJ = num3 / 2.0;
				// The first coordinate is the concave point's CX and the second the separation
				// value num2; any NaN posts WheelToplandError and returns null.
				array[i] = new QZP(pXX, num2, vhJ);
				if (double.IsNaN(pXX) || double.IsNaN(num2) || double.IsNaN(vhJ))
				{
					PXL.ET(this.EU, BMD.WheelToplandError);
					array = null;
					break;
				}
			}
			return array;
		}

		private bool ComputeHasInvertedPinionToothProfile()
		{
			bool result = false;
			// Reads false when the concave pinion grid is null.
			if (this.DD != null)
			{
				for (int i = 0; i < this.DD.GetLength(1); i++)
				{
					QZP first = this.DD[0, i].UM;
					// Per column, one line joins the JZP.JG images of the first and last concave
					// points and another does the same for the convex grid; UD is indexed with
					// DD's row count.
					UZP start = JZP.JG(ref first);
					QZP last = this.DD[this.DD.GetLength(0) - 1, i].UM;
					EBM concaveLine = new EBM(start, JZP.JG(ref last));
					first = this.UD[0, i].UM;
					UZP start2 = JZP.JG(ref first);
					last = this.UD[this.DD.GetLength(0) - 1, i].UM;
					EBM convexLine = new EBM(start2, JZP.JG(ref last));
					// The result is true when UJ holds for any column.
					if (concaveLine.UJ(convexLine))
					{
						result = true;
					}
				}
			}
			return result;
		}
	}
}
