/*
 * Builds a drawing of one tooth space from a pair of gears: the left gear is drawn as it stands
 * and the right gear's drawing gets DU about Axis.Y, then both are merged into one TBM. Option
 * strings drive the drawing: they pick line colours, and any option that names a diameter property
 * is looked up on the left gear's UG by reflection and drawn as a styled arc with an optional
 * label. HAAT joins both gears' sites into one CEN. BLJT lists the options this gear can offer.
 * The same two gears and the two site counts are shared by every method.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;
using System;
using System.Reflection;
using System.Collections;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{    /// <summary>
     /// A drawing of the tip path of a gear.
     /// </summary>
	public sealed class JRM : UBM
	{
		#region Fields

		/// <summary>
		/// The drawing name.
		/// </summary>
		private readonly string name;
		/// <summary>
		/// The left gear.
		/// </summary>
		private readonly KRM leftGear;
		/// <summary>
		/// The right gear.
		/// </summary>
		private readonly KRM rightGear;
		/// <summary>
		/// Maps each diameter option's UT string to its line style; DAAT treats an option as a
		/// diameter circle only if its string is a key here.
		/// </summary>
		private readonly Dictionary<string, PYM> diameterStyles;
		/// <summary>
		/// No. of Addendum Sites For Finite Gears.
		/// </summary>
		private int addendumSiteCount = 3;
		/// <summary>
		/// No. of Dedendum Sites For Finite Gears.
		/// </summary>
		private int dedendumSiteCount = 3;

		/// <summary>
		/// The four coloured options only change line colours in DrawGear; the diameter entries
		/// below are also keys of diameterStyles.
		/// </summary>
		private readonly LYM colouredTip = new LYM("Coloured Tip", false, Color.Aquamarine);
		private readonly LYM colouredRoot = new LYM("Coloured Root", false, Color.Green);
		private readonly LYM colouredChamfer = new LYM("Coloured Chamfer", false, Color.Orange);
		private readonly LYM colouredFillet = new LYM("Coloured Fillet", false, Color.Teal);
		private readonly LYM tipFormDiameter = new LYM("Tip Form Diameter", false, Color.Pink);
		private readonly LYM tipDiameter = new LYM("Tip Diameter", false, Color.Violet);
		private readonly LYM rootDiameter = new LYM("Root Diameter", false, Color.YellowGreen);
		private readonly LYM rootFormDiameter = new LYM("Root Form Diameter", true, Color.Red);
		private readonly LYM roughRootFormDiameter = new LYM("Rough Root Form Diameter", true, Color.DarkRed);
		private readonly LYM baseDiameter = new LYM("Base Diameter", true, Color.BlueViolet);
		private readonly LYM referenceDiameter = new LYM("Reference Diameter", true, Color.Gray);
		private readonly LYM lowestSapDiameter = new LYM("Lowest SAP Diameter", true, Color.Brown);
		#endregion Fields

		/// <summary>
		/// Initializes a new instance of the <see cref=" JRM" /> class.
		/// </summary>
		/// <param name="left">The left gear.</param>
		/// <param name="right">The right gear.</param>
		/// <param name="drawingName">The drawing name.</param>
		public JRM(KRM left, KRM right, string drawingName = "Gear Shape")
		{
			this.leftGear = left;
			this.rightGear = right;
			// The keys are the LYM UT strings, so an option string must match a UT exactly to get
			// a style.
			this.diameterStyles=new Dictionary<string, PYM>
			{
				[this.roughRootFormDiameter.UT] = new PYM(this.roughRootFormDiameter.MT, 1),
				[this.rootFormDiameter.UT] = new PYM(this.rootFormDiameter.MT, 1),
				[this.baseDiameter.UT] = new PYM(this.baseDiameter.MT, 1) { CT = DashStyle.DashDotDot },
				[this.referenceDiameter.UT] = new PYM(this.referenceDiameter.MT, 1) { CT = DashStyle.Dash },
				[this.tipFormDiameter.UT] = new PYM(this.tipFormDiameter.MT, 1),
				[this.rootDiameter.UT] = new PYM(this.rootDiameter.MT, 1),
				[this.tipDiameter.UT] = new PYM(this.tipDiameter.MT, 1),
				[this.lowestSapDiameter.UT] = new PYM(this.lowestSapDiameter.MT, 1)
			};
			this.name = drawingName;
		}


		/// <summary>
		/// Site count passed to HM on each gear's XG in HAAT; it starts at 3.
		/// </summary>
		public int BXAT
		{
			get => this.addendumSiteCount;
			set => this.addendumSiteCount = value;
		}


		/// <summary>
		/// Site count passed to HM on each gear's AG in HAAT; it starts at 3.
		/// </summary>
		public int ZXAT
		{
			get => this.dedendumSiteCount;
			set => this.dedendumSiteCount = value;
		}


		public KRM LEAT => this.leftGear;
		public KRM OEAT => this.rightGear;
		public CEN SXAT => this.HAAT(false);

		/// <summary>
		/// Enumerates sites on the circumference.
		/// </summary>
		/// <returns>An enumeration of sites.</returns>
		public CEN HAAT(bool option)
		{
			// The left sites are built in this order: XG sites, then EG, then AG sites. VPUG is
			// run on each side separately before the two sides are joined.
			CEN leftSites = new CEN();
			leftSites.ZXIT(this.LEAT.XG.HM(BXAT, option));
			leftSites.ZXIT(this.LEAT.EG);
			leftSites.ZXIT(this.LEAT.AG.HM(ZXAT, option));
			leftSites.VPUG();
			CEN rightSites = new CEN();
			rightSites.ZXIT(this.OEAT.XG.HM(BXAT, option));
			rightSites.ZXIT(this.OEAT.EG);
			rightSites.ZXIT(this.OEAT.AG.HM(ZXAT, option));
			rightSites.VPUG();
			// Right sites are appended last to first, each through GJUG, so the right side runs in
			// reverse after the left side's last site.
			for (int i = rightSites.Count - 1; i >= 0; i--)
			{
				leftSites.FGO(rightSites[i].GJUG());
			}
			return leftSites;
		}

        /// <summary>
        /// Returns drawing of one or both tips and root paths and the dotted form diameter lines
        /// </summary>
        /// <param name="gear">The gear</param>
        /// <param name="options">Tip, Chamfer, Root, Fillet are two arg options, given in list, to decide the colour of this parts</param>
        private TBM DrawGear(KRM gear,params string[] options)
        {
            
            TBM drawing = new TBM();
			PYM otherStyle = null;
			PYM tipStyle = null;
			PYM filletStyle = null;
			PYM chamferStyle = null;
			PYM rootStyle = null;
			// With no options, only EG is drawn as a line and all styles stay null except
			// rootStyle when the WOL flag is set. The tip and root arcs below then get a null
			// style.
			if (options != null && options.Length != 0)
			{
				Color tipColour, rootColour, chamferColour, filletColour, otherColour;
				// VPE is tested before NPE, so if both are present the whole gear takes LPE.
				if (options.Contains(VPE))
				{
					tipColour = LPE;
					rootColour = LPE;
					chamferColour = LPE;
					filletColour = LPE;
					otherColour = LPE;
				}
				else if (options.Contains(NPE))
				{
					tipColour = OPE;
					rootColour = OPE;
					chamferColour = OPE;
					filletColour = OPE;
					otherColour = OPE;
				}
				else
				{
					// Each part is black unless its own coloured option is given, for example
					// "Coloured Tip" gives Aquamarine tips.
					tipColour = !options.Contains(this.colouredTip.UT) ? Color.Black : Color.Aquamarine;
					rootColour = !options.Contains(this.colouredRoot.UT) ? Color.Black : Color.Green;
					chamferColour = !options.Contains(this.colouredChamfer.UT) ? Color.Black : Color.Orange;
					filletColour = !options.Contains(this.colouredFillet.UT) ? Color.Black : Color.Teal;
					otherColour = Color.Black;
				}
				otherStyle = new PYM(otherColour, 0.05);
				tipStyle = new PYM(tipColour, 0.05);
				filletStyle = new PYM(filletColour, 0.05);
				chamferStyle = new PYM(chamferColour, 0.05);
				rootStyle = new PYM(rootColour, 0.05);
				// ST is drawn only when QG is set, which is the same condition that makes BLJT
				// offer the chamfer option.
				if (gear.QG)
				{
					DBM.RT(drawing, gear.ST, chamferStyle);
				}
				DBM.RT(drawing, gear.OT, otherStyle);
				if (gear.HG.DPUG())
				{
					DBM.RT(drawing, gear.HG, rootStyle);
				}
				DBM.RT(drawing, gear.TG, filletStyle);
			}
			else
			{
				if (WOL.CT(UVL.FrontCounterFlankLine))
				{
					rootStyle = new PYM(Color.Green, 0.05f);
				}
				NBM flank = new NBM(gear.EG);
				drawing.EM(flank);
			}
			HBM tipArc = gear.AG;
			// The tip arc is left out when XBP.NG holds for its ZU at 1E-08.
			if (!XBP.NG(tipArc.ZU, 1E-08))
			{
				tipArc.EU.DT = tipStyle;
				drawing.EM(tipArc);
			}
			// When DG passes DPUG it replaces the XG arc; otherwise XG is drawn with the same
			// 1E-08 check as the tip arc.
			if (gear.DG.DPUG())
			{
				DBM.RT(drawing, gear.DG, rootStyle);
			}
			else
			{
				HBM rootArc = gear.XG;
				if (!XBP.NG(rootArc.ZU, 1E-08))
				{
					rootArc.EU.DT = rootStyle;
					drawing.EM(rootArc);
				}
			}
			return drawing;
		}

		/// <summary>
		/// Returns a drawing of the tooth.
		/// </summary>
		public TBM GAAT => this.DAAT();

		/// <summary>
		/// Returns a drawing of the teeth
		/// </summary>
		/// <param name="options">Colouring options</param>
		public TBM DAAT(params string[] options) => this.DAAT(true, options);

		/// <summary>
		/// Returns a drawing of the teeth
		/// </summary>
		/// <param name="withLabels">True if the diameter circles are to be labelled.</param>
		/// <param name="options">Colouring options</param>
		public TBM DAAT(bool withLabels, params string[] options)
		{
			// Both gears must be non-null and have JG set, or an empty drawing comes back.
			if (this.LEAT == null || this.OEAT == null || !this.LEAT.JG || !this.OEAT.JG)
			{
				return new TBM();
			}
            
            TBM leftDrawing = this.DrawGear(this.LEAT, options);
			TBM rightDrawing =this.DrawGear(this.OEAT, options);
			rightDrawing.DU(Axis.Y);
			TBM drawing = new TBM();
			drawing.EM(leftDrawing);
			drawing.EM(rightDrawing);
			// Labels and diameters come from the left gear only, even when the right gear differs.
			KRM gear = this.MAAT;
			if (gear.UG != null && options != null && options.Length != 0)
			{
				// One tooth's pitch angle; for BT = 20 this is 2π/20 ≈ 0.314 rad. Abs keeps it
				// positive if BT is negative.
				double pitchAngle = 2.0*Math.PI/Math.Abs(gear.BT);
				// Text height is 2% of the gap between the ROA of IG.JR and IG.ER, so labels scale
				// with the tooth size.
				double textHeight = Math.Abs(gear.IG.JR.ROA - gear.IG.ER.ROA) * 0.02;
				string[] array = options;
				foreach (string item in array)
				{
					if (this.diameterStyles.ContainsKey(item))
					{
                        // A diameter option whose property SFL.ED cannot find falls through to the
                        // NFL.CT lookup below.
                        SFL property = SFL.ED(gear.UG, item);
						if (property != null)
						{
							object value = property.VG(gear.UG);
                            double diameter = 0.0;
							// The property may hold a plain double or an Overridable<double>. Any
							// other type skips the option, and so does a NaN value.
							if (value is double)
							{
								diameter = (double)value;
							}
							else
							{
								if (!(value is Overridable<double>))
								{
									continue;
								}
								diameter = ((Overridable<double>)value).Value;
							}
							if (double.IsNaN(diameter))
							{
								continue;
							}
							// The arc's radius is half the diameter and its sweep is two pitch
							// angles, starting one pitch before XBP.XT; for BT = 20 that is 36°.
							HBM circle = GBM.KT(Math.Abs(diameter / 2.0), XBP.XT - pitchAngle, 2.0*pitchAngle, UZP.KOA);
							circle.EU.DT = this.diameterStyles[item];
							drawing.EM(circle);
							// Without labels, the loop moves on once the circle has been added.
							if (!withLabels)
							{
								continue;
							}
							string text = item + " = " + SCV.SD.TEQG(diameter, true);
							ZBM label = new ZBM(text, new UZP(circle.VD.QOA, circle.TM + textHeight));
							label.LC = textHeight;
							label.NC = StringAlignment.Center;
							label.OC = StringAlignment.Far;
                            label.WC = this.diameterStyles[item].QT;
							drawing.EM(label);
							continue;
						}
					}
					// An option that is not a drawn diameter is tried as a collection property of
					// UG. Each element is drawn as a dotted circle at its "Radius", with its Name
					// placed half a pitch clockwise.
					PropertyInfo propertyInfo = NFL.CT(gear.UG, item);
					if (propertyInfo != null)
					{
						IEnumerable enumerable = (IEnumerable)propertyInfo.GetValue(gear.UG, null);
						UZP centre = UZP.KOA;
						foreach (OEV element in enumerable.Cast<OEV>())
						{
							double radius = (double)SFL.ED(element, "Radius").VG(element);
							DBM.QT(drawing, radius, Math.PI / 2.0, (0.0 - pitchAngle) / 2.0, centre, new PYM(Color.LightGray, 1.0) { CT = DashStyle.Dot });
							DBM.DT(drawing,element.Name, HZP.PT(new UZP(0.0 - textHeight, radius + textHeight), (0.0 - pitchAngle) / 2.0), HZP.PT(new UZP(textHeight, radius), (0.0 - pitchAngle) / 2.0), textHeight, GBM.Alignment.LU, 0.0);
						}
					}
				}

			}
			return drawing;
		}
		/// <summary>
		/// Returns a drawing of the teeth, with outlines if relevant
		/// </summary>
		/// <param name="options">Colouring options</param>
		public TBM UAAT(params string[] options)
		{
			if (this.leftGear == null || this.rightGear == null)
			{
				return new TBM();
			}
			// When the left gear is not ZT, this gives the same result as DAAT, including the
			// diameter circles.
			if (!this.leftGear.ZT)
			{
				return this.DAAT(options);
			}
			if (!this.leftGear.JG || !this.rightGear.JG)
			{
				return new TBM();
			}
			TBM leftDrawing = this.DrawGear(this.leftGear, options);
			// Each side is turned by half its own pitch; for BT = 20 that is π/20 = 9°. The right
			// side gets DU about Axis.Y only after it has been turned.
			leftDrawing.MU(Math.PI / Math.Abs(this.leftGear.BT));
			TBM rightDrawing = this.DrawGear(this.rightGear, options);
			rightDrawing.MU(Math.PI / Math.Abs(this.rightGear.BT));
			rightDrawing.DU(Axis.Y);
			TBM drawing = new TBM();
			drawing.EM(leftDrawing);
			drawing.EM(rightDrawing);

			return drawing;
		}

		/// <summary>
		/// Lists the options that DrawGear and DAAT can use for the left gear. The root option
		/// needs FG, and the chamfer and tip form options need QG. Each diameter option is added
		/// only if SFL.ED finds that property on UG.
		/// </summary>
		public List<LYM> BLJT
		{
			get
			{
				List<LYM> list = new List<LYM>();
                KRM gear = this.MAAT;
				if (gear == null || !gear.JG)
				{
					return list;
				}
				list.Add(this.colouredTip);
				if (gear.FG)
				{
					list.Add(this.colouredRoot);
				}
				list.Add(this.colouredFillet);
				if (gear.QG)
				{
					list.Add(this.colouredChamfer);
					if (this.leftGear.UG != null && SFL.ED(gear.UG, this.tipFormDiameter.UT) != null)
					{
						list.Add(this.tipFormDiameter);
					}
				}
				if (this.leftGear.UG != null)
				{
					if (SFL.ED(gear.UG, this.tipDiameter.UT) != null)
					{
						list.Add(this.tipDiameter);
					}
					if (SFL.ED(gear.UG, this.roughRootFormDiameter.UT) != null)
					{
						list.Add(this.roughRootFormDiameter);
					}
					if (SFL.ED(gear.UG, this.rootDiameter.UT) != null)
					{
						list.Add(this.rootDiameter);
					}
					if (SFL.ED(gear.UG, this.rootFormDiameter.UT) != null)
					{
						list.Add(this.rootFormDiameter);
					}
					if (SFL.ED(gear.UG, this.baseDiameter.UT) != null)
					{
						list.Add(this.baseDiameter);
					}
					if (SFL.ED(gear.UG, this.referenceDiameter.UT) != null)
					{
						list.Add(this.referenceDiameter);
					}
					if (SFL.ED(gear.UG, this.lowestSapDiameter.UT) != null)
					{
						list.Add(this.lowestSapDiameter);
					}
				}
				return list;
			}
		}

        /// <summary>
        /// The left gear is the reference gear for labels, pitch and the option list.
        /// </summary>
        public KRM MAAT => this.LEAT;

        /// <summary>
        /// Passes labels on, because the one-argument DAAT calls DAAT(true, options).
        /// </summary>
        public VYM EOV(params string[] options) => new VYM(this.DAAT(options), true);
		public string DrawingName => YIY;

		public static string IPE = "Tip Path of ";

        public static Color PPE = Color.Blue;

        /// <summary>
        /// If either this string or VPE is among the options, every part of DrawGear takes one
        /// colour, OPE or LPE.
        /// </summary>
        public static string NPE = "Theoretical Finish Profile for Just Finish Process";
		public static Color OPE = Color.Green;

        public static string VPE = "Rough Profile";

		public static Color LPE = Color.Red;

		/// <summary>
		/// Uses the same gear for both sides, so the right side is a DU copy of the left.
		/// </summary>
		public static JRM QXAT(KRM gear, string drawingName = "Gear Shape")
		{
			return new JRM(gear, gear, drawingName);
		}

		public static JRM YXAT(KRM left, KRM right, string drawingName = "Gear Shape")
		{
			return new JRM(left, right, drawingName);
		}

		/// <summary>
		/// Returns the name given at construction, "Gear Shape" unless one was passed; DrawingName
		/// returns this too.
		/// </summary>
		public string YIY => name;
	}
}
