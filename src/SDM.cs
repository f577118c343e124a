/*
 * Models a planetary gear set whose gears all live in NTGT and are sorted into sun, planet and
 * annulus lists on every read, by runtime type and the AGY flag. The constructor builds a default
 * sun, planet and internal annulus with two QYU meshes, and NKL later rescales their tooth counts
 * while keeping the current ratios. OYXT and WYXT build candidate VUM designs (inline, or through
 * YYXT), check each for tooth count and planet spacing, and tabulate them; OAFT applies a chosen
 * design back onto the live gears between KWRT and RWRT. ZYXT and SYXT gate the assembly and
 * phasing calculations, and invalidReportableProperties hides the dependent properties when those
 * gates fail. Phasing curves flow from GBXT through DBXT and MBXT into the two EBXT overloads,
 * then into QBXT and the JBXT series.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.UtilityGUI.Charts;

namespace CALLEMEX
{
	/// <summary>
	/// Gear roles are not stored anywhere; IYXT, PYXT and NYXT recompute them from NTGT each time,
	/// so a gear's role follows its runtime type (KUM or not) and its AGY flag.
	/// </summary>
	[Description("Cylindrical Planetary Gear Set Design")]
	public sealed class SDM : PWU
	{
		/// <summary>
		/// The three QDW calls must come first, because IYXT[0], PYXT[0] and NYXT[0] below index
		/// lists that are empty until then. The integers 23, 22 and 67 sit in the slot CreateGear
		/// uses for tooth count, and 23 + 2×22 = 67.
		/// </summary>
		public SDM(LDM P)
		{
			QDW(new DZU(this, 23, P));
			QDW(new KUM(this, 22, P));
			((DZU)QDW(new DZU(this, 67, P))).QBO = CALLEMEX.Geometry.TwoD.InternalExternalType.Internal;
			IYXT[0].Name = "Sun";
			PYXT[0].Name = "Planet";
			NYXT[0].Name = "Annulus";
			UBO = 0.0033;
			JBO = UnitConversions.ToRadians(22.5);
			MBO = 0.0;
			TGO = 0.04;
			// The same value is passed as centre distance for both meshes.
			double centreDistance = 0.5 * (IYXT[0].YDL + PYXT[0].YDL);
			// The two QYU constructions link sun to planet and planet to annulus; their results
			// are not kept in a variable here.
			new QYU(IYXT[0], PYXT[0], centreDistance, -1, -1);
			new QYU(PYXT[0], NYXT[0], centreDistance, -1, -1);
			IYXT[0].JSFT.WNJT.JOXT = new Overridable<double>(-0.6);
			GMFT(P);
			if (NMFT == CALLEMEX.Gears.GearDesigns.Cylindrical.GearFitSystems.None)
			{
				IYXT[0].JSFT.WNJT.EOXT = 0.0;
			}
			JQFT(false);
		}

		public SDM(XmlElement P)
			: base(P)
		{
		}

		/// <summary>
		/// Every gear made through this override is a KUM, so it is listed in PYXT, never in IYXT
		/// or NYXT.
		/// </summary>
		public override DZU CreateGear(int unsignedNumberOfTeeth, LDM settings)
		{
			return AYXT(unsignedNumberOfTeeth, settings);
		}

		/// <summary>
		/// The planet is registered through QDW before it is returned, so it appears in NTGT and
		/// PYXT at once.
		/// </summary>
		public KUM AYXT(int P, LDM TT)
		{
			KUM planet = new KUM(this, P, TT);
			QDW(planet);
			return planet;
		}

		/// <summary>
		/// Hides the base property with a CUM-typed view; the getter's cast throws
		/// InvalidCastException if the base holds any other type.
		/// </summary>
		public new CUM LVRT
		{
			get
			{
				return (CUM)base.LVRT;
			}
			set
			{
				base.LVRT = value;
			}
		}

		public List<DZU> IYXT
		{
			get
			{
				List<DZU> suns = new List<DZU>();
				foreach (DZU gear in NTGT)
				{
					if (!(gear is KUM) && !gear.AGY)
					{
						suns.Add(gear);
					}
				}
				return suns;
			}
		}

		public List<KUM> PYXT => NTGT.OfType<KUM>().ToList();

		public int VTL => PYXT.Count;

		public List<DZU> NYXT => NTGT.Where((DZU x) => x.AGY).ToList();

		/// <summary>
		/// Does nothing unless there is exactly one sun and one annulus; it still indexes PYXT[0],
		/// so at least one planet must exist.
		/// </summary>
		public override void NKL()
		{
			if (IYXT.Count != 1 || NYXT.Count != 1)
			{
				return;
			}
			double planetToSunRatio = (double)PYXT[0].SYO / (double)IYXT[0].SYO;
			double annulusToSunRatio = (double)NYXT[0].SYO / (double)IYXT[0].SYO;
			// Dividing by (planet/sun ratio + 1) gives the sun's share of 2·HDUT·cos(MBO)/UBO. For
			// example, if that gives 30 sun teeth with the default 23/22/67 set, the annulus
			// becomes round(30×67/23) = round(87.39) = 87.
			int sunTeeth = (int)Math.Round(2.0 * JTGT.DG().HDUT * Math.Cos(MBO) / ((planetToSunRatio + 1.0) * UBO));
			int annulusTeeth = (int)Math.Round((double)sunTeeth * annulusToSunRatio);
			// Continuing the example, (87 − 30)/2 = 28.5, which Math.Round's default
			// round-half-to-even turns into 28.
			int planetTeeth = (int)Math.Round(((double)annulusTeeth - (double)sunTeeth) / 2.0);
			IYXT[0].SYO = sunTeeth;
			NYXT[0].SYO = annulusTeeth;
			PYXT[0].SYO = planetTeeth;
		}

		/// <summary>
		/// The base entries are passed through first, then properties whose preconditions fail are
		/// added: TBXT and HBXT throw when ZYXT is false, while UBXT and JBXT return null when SYXT
		/// is false.
		/// </summary>
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (Expression<GXL> expression in base.invalidReportableProperties)
				{
					yield return expression;
				}
				if (!(WOL.CT((UVL)100106) || WOL.CT((UVL)100108)))
				{
					yield return () => PWRT;
				}
				if (!ZYXT)
				{
					yield return () => TBXT;
					yield return () => HBXT;
				}
				if (!SYXT)
				{
					yield return () => UBXT;
					yield return () => JBXT;
				}
				if (IYXT.Count != 1 || NYXT.Count != 1)
				{
					yield return () => OEFT;
					yield return () => FEFT;
				}
			}
		}

		/// <summary>
		/// Returns an empty drawing when VHL is false. Planets contribute their own XBXT drawing.
		/// Every other gear is drawn once per index from −1 up to EBRT − 1, so EBRT = 3 gives four
		/// copies, each passed through DJFT.
		/// </summary>
		public override VYM EOV(params string[] P)
		{
			TBM drawing = new TBM();
			if (!VHL)
			{
				return new VYM(drawing, true);
			}
			foreach (DZU gear in NTGT)
			{
				if (gear is KUM planet)
				{
					drawing.EM(planet.XBXT);
					continue;
				}
				for (int i = -1; i < gear.EBRT; i++)
				{
					TBM gearDrawing = gear.JXB(new string[0]);
					gearDrawing.MU(DJFT(gear, true, i));
					drawing.EM(gearDrawing);
				}
			}
			return new VYM(drawing, true);
		}

		[VYV]
		public ORE OYXT
		{
			get
			{
				if (!IsSimplePlanetary(out var unavailableReport))
				{
					return unavailableReport;
				}
				DZU annulus = NYXT[0];
				DZU sun = IYXT[0];
				double sunPlanetAngle = IYXT[0].PYRT(PYXT[0]).DDUT;
				// The header row starts with a blank cell over the row-label column; that blank is
				// removed once the rows are built.
				PRE table = new PRE();
				BRE headerRow = new BRE("");
				((LRE)table).ONB(headerRow);
				for (int sunTeeth = sun.SYO - 20; sunTeeth < sun.SYO + 20; sunTeeth++)
				{
					headerRow.FAPT(sunTeeth);
				}
				int emptyColumns = sun.SYO + 20;
				bool anyValid = false;
				for (int annulusTeeth = annulus.SYO - 20; annulusTeeth < annulus.SYO + 20; annulusTeeth++)
				{
					BRE row = new BRE(annulusTeeth);
					bool rowUsed = false;
					for (int sunTeeth = sun.SYO - 20; sunTeeth < sun.SYO + 20; sunTeeth++)
					{
						VUM design = new VUM(this);
						NUM planetDesign = (NUM)design.ET(PYXT[0].HYTT);
						PUM sunDesign = design.ET(IYXT[0].HYTT);
						PUM annulusDesign = design.ET(NYXT[0].HYTT);
						annulusDesign.AT = annulusTeeth;
						sunDesign.AT = sunTeeth;
						// Integer division drops a half tooth: annulus 70 with sun 25 gives a
						// planet of 22.
						planetDesign.AT = (annulusTeeth - sunTeeth) / 2;
						emptyColumns = Math.Min(emptyColumns, sunTeeth - (sun.SYO - 20));
						rowUsed = true;
						// Scales UBO by current/candidate annulus teeth so the product of the two
						// stays fixed. For example, a candidate of 70 against the current 67
						// multiplies UBO by 0.957.
						double moduleScale = (double)annulus.SYO / (double)annulusTeeth;
						design.UT = UBO * moduleScale;
						planetDesign.PT = (double)(sunDesign.AT + planetDesign.AT) * Math.Cos(DVGT) * design.UT / Math.Cos(MBO) / Math.Cos(sunPlanetAngle);
						double planetOuterSize = CGM.TT(design.UT * (double)planetDesign.AT / Math.Cos(MBO), design.UT, OverridableBase<double>.TGUG(PYXT[0].JSFT.WNJT.JOXT), PYXT[0].HVFT, PYXT[0].RSFT.PPFT.ZYHT);
						// If 1.01·planetOuterSize/PT = 0.5, then asin gives π/6 and 2π/(π/3) = 6
						// planets. A ratio of 1 or more would put asin out of range, so the count
						// falls back to 2.
						if (planetOuterSize * 1.01 / planetDesign.PT < 1.0)
						{
							planetDesign.IT = (int)Math.Floor(Math.PI * 2.0 / (2.0 * Math.Asin(planetOuterSize * 1.01 / planetDesign.PT)));
						}
						else
						{
							planetDesign.IT = 2;
						}
						// Planets below this count, or below 5 when the set's minimum SYO is
						// smaller, are marked "-", as are cells with fewer than 2 planets.
						int minimumTeeth = Math.Max(5, VMFT.BEXT((Expression<Func<DZU, int>>)((DZU x) => x.SYO)).Min);
						if (planetDesign.IT < 2 || planetDesign.AT < minimumTeeth)
						{
							row.FAPT("-");
							continue;
						}
						rowUsed = true;
						anyValid = true;
						double ratio = (double)annulusTeeth / (double)sunTeeth;
						// The cell of the current design shows its ratio in red. Other cells also
						// list one HG() result per planet count, from min(3, PYXT[0].VTL) up to
						// IT.
						if (annulus.SYO == annulusTeeth && sun.SYO == sunTeeth)
						{
							row.FAPT(new JRE(((GFV)SCV.VU).CXY(ratio, true), System.Drawing.Color.Red, true));
						}
						else
						{
							YQE planetCounts = new YQE(new JRE(((GFV)SCV.VU).CXY(ratio, true)));
							for (int planetCount = Math.Min(3, PYXT[0].VTL); planetCount <= planetDesign.IT; planetCount++)
							{
								VUM alternative = new VUM(design);
								alternative.QT.First().IT = planetCount;
								planetCounts.FGO(alternative.QT.First().HG());
							}
							row.FAPT(planetCounts);
						}
					}
					if (rowUsed)
					{
						((LRE)table).ONB(row);
					}
				}
				if (!anyValid)
				{
					return new ORE(SQE.ZKPT("No alternative gear sets founds", System.Drawing.Color.DarkBlue));
				}
				foreach (BRE tableRow in ((LRE)table).ILB)
				{
					for (int column = 1; column <= emptyColumns; column++)
					{
						if (tableRow.PAPT.Count > 1)
						{
							tableRow.PAPT.RemoveAt(1);
						}
					}
				}
				headerRow.PAPT.RemoveAt(0);
				// The span is the cell count of the last row minus its label cell, and at least 1.
				int columnSpan = Math.Max(1, ((LRE)table).ILB[((LRE)table).ILB.Count - 1].PAPT.Count - 1);
				BRE axisTitleRow = new BRE("Annulus Teeth", "Sun Teeth");
				((LRE)table).CXPT(0, axisTitleRow);
				axisTitleRow.get_FCV(0).TAPT = 2;
				axisTitleRow.get_FCV(1).HAPT = columnSpan;
				BRE currentRatioRow = new BRE("Current ratio = " + ((GFV)SCV.VU).CXY((double)annulus.SYO / (double)sun.SYO, true));
				((LRE)table).CXPT(0, currentRatioRow);
				currentRatioRow.get_FCV(0).HAPT = columnSpan;
				BRE titleRow = new BRE(new JRE("Redesign for new '" + NYXT[0].Name + "' to '" + IYXT[0].Name + "' ratio", true));
				((LRE)table).CXPT(0, titleRow);
				titleRow.get_FCV(0).HAPT = columnSpan;
				return new ORE("Planetary Gear Set Redesign", table);
			}
		}

		/// <summary>
		/// A simple planetary needs exactly one annulus, planet and sun, MZO.GT(JTGT, 2) true, and
		/// no gear with CSFT set. On success the report is null, and callers return it only on
		/// failure.
		/// </summary>
		private bool IsSimplePlanetary(out ORE unavailableReport)
		{
			if (NYXT.Count != 1 || PYXT.Count != 1 || IYXT.Count != 1 || !MZO.GT(JTGT, 2))
			{
				unavailableReport = new ORE(SQE.ZKPT("Currently only available for simple planetary designs (Sun=>Planet=>Annulus)", System.Drawing.Color.DarkBlue));
				return false;
			}
			if (NTGT.Any((DZU x) => x.CSFT))
			{
				unavailableReport = new ORE(SQE.ZKPT("Unavailable for planets not using the basic rack or pinion type cutter.", System.Drawing.Color.DarkBlue));
				return false;
			}
			unavailableReport = null;
			return true;
		}

		/// <summary>
		/// Builds a six-column table: a title row with TT in its first cell, a header row, then one
		/// row per design. Cells are filled by position, so the first KT, RT and QT entries land
		/// under the annulus, sun and planet names respectively.
		/// </summary>
		public YQE LYXT(IEnumerable<VUM> P, string TT)
		{
			PRE table = new PRE();
			((LRE)table).ONB(new object[6]
			{
				new JRE(TT, true),
				null,
				null,
				null,
				null,
				null
			});
			((LRE)table).XXPT(new string[6]
			{
				"",
				NYXT[0].Name + " Teeth",
				IYXT[0].Name + " Teeth",
				PYXT[0].Name + " Teeth",
				"Maximum Number of Planets",
				"Normal Module"
			});
			foreach (VUM design in P)
			{
				((LRE)table).ONB(new object[6]
				{
					design.FT(),
					design.KT.First().AT,
					design.RT.First().AT,
					design.QT.First().AT,
					design.QT.First().IT,
					((GFV)SCV.SD).GEQG(design.UT, true)
				});
			}
			return new YQE(table);
		}

		[VYV]
		public ORE WYXT
		{
			get
			{
				if (!IsSimplePlanetary(out var unavailableReport))
				{
					return unavailableReport;
				}
				return new ORE("Maintain Ratio Redesigns", LYXT(YYXT(), "Alternative designs varying tooth numbers while maintaining '" + NYXT[0].Name + "' to '" + IYXT[0].Name + "' ratio and '" + NYXT[0].Name + "' outer diameter"));
			}
		}

		/// <summary>
		/// Assumes a simple planetary: NYXT[0], PYXT[0] and IYXT[0] are indexed without checks.
		/// WYXT calls IsSimplePlanetary first.
		/// </summary>
		public IEnumerable<VUM> YYXT()
		{
			List<VUM> designs = new List<VUM>();
			DZU annulus = NYXT[0];
			KUM planet = PYXT[0];
			DZU sun = IYXT[0];
			double sunPlanetAngle = IYXT[0].PYRT(PYXT[0]).DDUT;
			double ratio = (double)annulus.SYO / (double)sun.SYO;
			for (int annulusTeeth = annulus.SYO - 20; annulusTeeth < annulus.SYO + 20; annulusTeeth++)
			{
				VUM design = new VUM(this);
				NUM planetDesign = (NUM)design.ET(PYXT[0].HYTT);
				PUM sunDesign = design.ET(IYXT[0].HYTT);
				PUM annulusDesign = design.ET(NYXT[0].HYTT);
				annulusDesign.AT = annulusTeeth;
				// The sun is rounded to hold the current annulus/sun ratio. With 67/23 ≈ 2.913 and
				// annulus 70, the sun is round(24.03) = 24 and the planet is (70 − 24)/2 = 23.
				sunDesign.AT = (int)Math.Round((double)annulusTeeth / ratio);
				planetDesign.AT = (annulusTeeth - sunDesign.AT) / 2;
				double moduleScale = (double)annulus.SYO / (double)annulusTeeth;
				design.UT = UBO * moduleScale;
				planetDesign.PT = (double)(sunDesign.AT + planetDesign.AT) * Math.Cos(DVGT) * design.UT / Math.Cos(MBO) / Math.Cos(sunPlanetAngle);
				// Unlike OYXT, this estimates the planet's outer size directly from UT, AT, MBO
				// and ZYHT rather than through CGM.TT. No minimum-teeth filter is applied, so all
				// 40 candidates are returned.
				double planetOuterSize = design.UT * ((double)planetDesign.AT / Math.Cos(MBO) + planet.RSFT.PPFT.ZYHT);
				if (planetOuterSize * 1.01 / planetDesign.PT < 1.0)
				{
					planetDesign.IT = (int)Math.Floor(Math.PI * 2.0 / (2.0 * Math.Asin(planetOuterSize * 1.01 / planetDesign.PT)));
				}
				else
				{
					planetDesign.IT = 2;
				}
				designs.Add(design);
			}
			return designs;
		}

		/// <summary>
		/// Throws unless there is exactly one sun, planet and annulus. Sets the planet's KNL.EEW to
		/// twice the mean FXFT of its two meshes: 45.0 and 45.2 give 90.2.
		/// </summary>
		public void BYXT()
		{
			if (IYXT.Count != 1 || PYXT.Count != 1 || NYXT.Count != 1)
			{
				throw new InvalidOperationException("Operation only available for simple gear sets");
			}
			DZU sun = IYXT.DG();
			KUM planet = PYXT.DG();
			DZU annulus = NYXT.DG();
			QYU sunMesh = planet.PYRT(sun);
			QYU annulusMesh = planet.PYRT(annulus);
			double sunCentreDistance = sunMesh.FXFT;
			double annulusCentreDistance = annulusMesh.FXFT;
			double meanCentreDistance = (sunCentreDistance + annulusCentreDistance) / 2.0;
			planet.KNL.EEW = meanCentreDistance * 2.0;
		}

		/// <summary>
		/// KWRT is paired with RWRT(false) in the finally block, so the pairing holds even if
		/// applying a gear or mesh design throws. UBO is set first, then gear designs, then mesh
		/// designs, then AQFT(true) only when EHGT() is true.
		/// </summary>
		internal void OAFT(VUM P)
		{
			KWRT();
			try
			{
				UBO = P.UT;
				foreach (PUM gearDesign in P.JT)
				{
					GWRT(gearDesign.XT).LKL(gearDesign);
				}
				foreach (IUM meshDesign in P.CT)
				{
					FGGT(meshDesign.DT.XT, meshDesign.UT.XT).OAFT(meshDesign);
				}
				if (EHGT())
				{
					AQFT(true);
				}
			}
			finally
			{
				RWRT(false);
			}
		}

		/// <summary>
		/// Existing gears are each passed to EGGT, then one gear is added per Components/Element of
		/// P. An element whose UniqueID is listed in GT becomes a KUM (planet), any other a DZU,
		/// all with 20 and LDM.LYY, before the two-argument JDTT reads P and TT.
		/// </summary>
		public void JDTT(System.Xml.Linq.XElement P, System.Xml.Linq.XElement TT, List<string> GT)
		{
			foreach (DZU gear in NTGT)
			{
				EGGT(gear);
			}
			IEnumerable<System.Xml.Linq.XElement> elements = P.Element("Components").Elements("Element");
			foreach (System.Xml.Linq.XElement element in elements)
			{
				if (GT.Contains(element.Attribute("UniqueID").Value))
				{
					QDW(new KUM(this, 20, LDM.LYY));
				}
				else
				{
					QDW(new DZU(this, 20, LDM.LYY));
				}
			}
			JDTT(P, TT);
		}

		/// <summary>
		/// False when UYRT is set or there is not exactly one annulus, planet and sun.
		/// </summary>
		public bool ZYXT
		{
			get
			{
				if (UYRT)
				{
					return false;
				}
				if (NYXT.Count != 1 || PYXT.Count != 1 || IYXT.Count != 1)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Unlike ZYXT, the sun count is not checked; instead the annulus's NYRT must contain the
		/// planet.
		/// </summary>
		public bool SYXT
		{
			get
			{
				if (UYRT)
				{
					return false;
				}
				if (NYXT.Count != 1 || PYXT.Count != 1)
				{
					return false;
				}
				return NYXT[0].NYRT.Contains(PYXT[0]);
			}
		}

		/// <summary>
		/// Throws unless ZYXT. With 67 + 23 = 90 teeth and 3 from VTL, XBP.HM receives 30.0 and
		/// 0.001.
		/// </summary>
		public bool HBXT
		{
			get
			{
				if (!ZYXT)
				{
					throw new InvalidOperationException("Calculation only valid for Simple Planetaries");
				}
				double totalTeeth = NYXT.DG().SYO + IYXT.DG().SYO;
				double planetCount = PYXT.DG().VTL;
				return XBP.HM(totalTeeth / planetCount, 0.001);
			}
		}

		[Description("Assuming the first planet meshes the other planets must be spaced at integer multiples of the least mesh angle in order to be assemblable.")]
		public double TBXT
		{
			get
			{
				if (!ZYXT)
				{
					throw new InvalidOperationException("Calculation only valid for Simple Planetaries");
				}
				return 2.0 * Math.PI / (NYXT.DG().SYO + IYXT.DG().SYO);
			}
		}

		/// <summary>
		/// Throws unless SYXT. KNL.MBTT must hold at least VTL entries; each planet angle is
		/// multiplied by the annulus tooth count before XBP.FU.
		/// </summary>
		public List<double> GBXT
		{
			get
			{
				if (!SYXT)
				{
					throw new InvalidOperationException("Calculation only valid for Simple Planetaries");
				}
				List<double> phases = new List<double>();
				for (int i = 0; i != PYXT.DG().VTL; i++)
				{
					double planetAngle = PYXT.DG().KNL.MBTT[i];
					double phase = XBP.FU(planetAngle * (double)NYXT[0].SYO);
					phases.Add(phase);
				}
				return phases;
			}
		}

		/// <summary>
		/// Produces TT·GT points: x steps evenly over TT·YYRT of the annulus, excluding the end,
		/// and y = ZBXT[P]·cos(phase + 2πi/GT). For example, TT = 1 and GT = 50 give 50 points over
		/// one cosine cycle.
		/// </summary>
		public List<UZP> DBXT(int P, int TT, int GT)
		{
			int pointCount = TT * GT;
			List<double> phases = GBXT;
			double phase = phases[P];
			double range = TT * NYXT.DG().YYRT;
			double amplitude = PYXT.DG().ZBXT[P];
			List<UZP> points = new List<UZP>();
			for (int i = 0; i != pointCount; i++)
			{
				double x = range / (double)pointCount * (double)i;
				double angle = 2.0 * Math.PI / (double)GT * (double)i;
				double y = amplitude * Math.Cos(phase + angle);
				UZP point = new UZP(x, y);
				points.Add(point);
			}
			return points;
		}

		[RWV]
		public Chart2dDefinition UBXT
		{
			get
			{
				if (!SYXT)
				{
					return null;
				}
				Chart2dDefinition chart = new Chart2dDefinition("Planet Gear Phasing Chart");
				chart.YAxis.Measurement = (MeasurementType)56;
				chart.XAxis.Measurement = (MeasurementType)2;
				chart.ChartLegendDefinition.EWQG = true;
				for (int i = 0; i != PYXT.DG().VTL; i++)
				{
					List<UZP> points = DBXT(i, 1, 50);
					chart.AddSeriesData("Planet " + (i + 1), points);
				}
				chart.XAxis.Title = "Rotation Angle";
				chart.YAxis.Title = "";
				return chart;
			}
		}

		/// <summary>
		/// Builds a window of width 2π/planetCount starting at 2π minus planet P's angle. Inside it
		/// the weight rises from 0 to 1 and back, since (x − start)·count spans 0 to 2π; outside it
		/// stays 0.
		/// </summary>
		public List<UZP> MBXT(int P, int TT, int GT)
		{
			int planetCount = PYXT.DG().VTL;
			double range = TT * NYXT.DG().YYRT;
			int pointCount = TT * GT;
			List<UZP> points = new List<UZP>();
			double[] planetAngles = PYXT.DG().KNL.MBTT;
			for (int i = 0; i != pointCount; i++)
			{
				double x = range / (double)pointCount * (double)i;
				double wrappedX = XBP.FU(x);
				double windowStart = Math.PI * 2.0 - planetAngles[P];
				double windowWidth = Math.PI * 2.0 / (double)planetCount;
				double windowEnd = windowStart + windowWidth;
				double weight = 0.0;
				// With 3 planets and a planet angle of 0, the window is [2π, 8π/3], which passes
				// 2π; for x before 2π it shifts to [0, 2π/3] so the wrapped part is still caught.
				if (windowEnd > Math.PI * 2.0 && x < windowStart)
				{
					windowStart -= Math.PI * 2.0;
					windowEnd -= Math.PI * 2.0;
				}
				if (wrappedX > windowStart && wrappedX < windowEnd)
				{
					weight = 0.5 - 0.5 * Math.Cos((x - windowStart) * (double)PYXT.DG().VTL);
				}
				UZP point = new UZP(x, weight);
				points.Add(point);
			}
			return points;
		}

		/// <summary>
		/// Sums the weighted curves of all planets point by point, keeping planet 0's x values.
		/// Here P is the cycle count and TT is points per cycle, so P·TT points result.
		/// </summary>
		public List<UZP> EBXT(int P, int TT)
		{
			List<UZP> total = EBXT(0, P, TT);
			for (int i = 1; i != PYXT.DG().VTL; i++)
			{
				List<UZP> planetPoints = EBXT(i, P, TT);
				for (int j = 0; j != P * TT; j++)
				{
					total[j] = new UZP(total[j].QOA, total[j].ROA + planetPoints[j].ROA);
				}
			}
			return total;
		}

		/// <summary>
		/// Multiplies MBXT's window weight by DBXT's cosine at each index; both lists have TT·GT
		/// points.
		/// </summary>
		public List<UZP> EBXT(int P, int TT, int GT)
		{
			List<UZP> phasing = DBXT(P, TT, GT);
			List<UZP> weights = MBXT(P, TT, GT);
			List<UZP> result = new List<UZP>();
			for (int i = 0; i != weights.Count; i++)
			{
				result.Add(new UZP(weights[i].QOA, weights[i].ROA * phasing[i].ROA));
			}
			return result;
		}

		/// <summary>
		/// Null unless SYXT; otherwise the value is obtained via Cache.LT under the key
		/// "PlanetarySidebandFourierSeries", with CalculateSidebandFourierSeries supplying it.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public FWP JBXT
		{
			get
			{
				if (!SYXT)
				{
					return null;
				}
				return Cache.LT("PlanetarySidebandFourierSeries", CalculateSidebandFourierSeries);
			}
		}

		/// <summary>
		/// Uses one cycle per annulus tooth at 50 points each (67 teeth give 3350 values) and keeps
		/// only the y values; P is stored as NZDG.
		/// </summary>
		public FWP QBXT(double P)
		{
			List<UZP> points = EBXT(NYXT.DG().SYO, 50);
			List<double> values = (from point in points
				select point.ROA).ToList();
			return new FWP(values, "", (MeasurementType)56)
			{
				NZDG = P
			};
		}

		/// <summary>
		/// Adds one VQM built with true, named through LJV.CU from the label and BWKT(false).
		/// </summary>
		public void RBXT()
		{
			VQM microGeometry = new VQM(this, true);
			microGeometry.Name = LJV.CU("Micro Geometry (Separate Micro Geometry for each Planet)", BWKT(false));
			SWKT(microGeometry);
		}

		private FWP CalculateSidebandFourierSeries()
		{
			return QBXT(0.001);
		}
	}
}
