/*
 * Builds two views of a gear cutter from the cutter object passed in: a line-and-mesh drawing of
 * its tooth tops, and a lazily built solid model. The constructor calls CreateDrawingObjects at
 * once. It makes one tooth cell from the cutter's flank sections, repeats it by whole multiples of
 * the tooth pitch YYRT, and adds end outlines and an optional body. GetSolid builds the solid only
 * when GKL or the copy constructor first asks for it, then caches it in the solid field. Per tooth
 * it sweeps section points over the width to make surfaces, and collects their front and back
 * edges to close the two end faces. YTM holds a few static profile formulas.
 */
using CALLEMEX.MathUtility;
using CALLEMEX.Geometry;
using CALLEMEX.Gears;
using System.Collections.Generic;
using System.Linq;
using System;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.UtilityGUI;

namespace CALLEMEX
{
	/// <summary>
	/// A drawing of a cutter.
	/// </summary>
	public sealed class WTM : VNM
	{
		/// <summary>
		/// The cutter supplies all geometry; both constructors keep the same instance rather than a
		/// copy of its data.
		/// </summary>
		private readonly DZU cutter;
		/// <summary>
		/// Null until GetSolid first runs, then reused by every later call and shared with copies
		/// made through the copy constructor.
		/// </summary>
		private FGE solid;
		/// <summary>
		/// Joining tolerance passed to each LGE that the solid-building methods create.
		/// </summary>
		private const double Tolerance = 1e-6;
		private const int TipCirclePointCount = 10;
		private const int RootCirclePointCount = 10;
		private const int FilletPointCount = 10;
		private const int MainProfilePointCount = 10;
		private const int DefaultPointCount = 10;
		/// <summary>
		/// When true, only the teeth inside the GUI drawing angle range are drawn, and the body is
		/// drawn as a partial sweep.
		/// </summary>
		private readonly bool limitToDrawingRange;
		/// <summary>
		/// Read by Placement, so it must be set through DTGT before GKL is called for the rotation
		/// to apply.
		/// </summary>
		private int index;
		/// <summary>
		/// Edges and root lines no longer than this are treated as zero length and left out of the
		/// solid.
		/// </summary>
		private readonly double minimumLength = 1E-5;

		/// <summary>
		/// Constructs an instance of this type.
		/// </summary>
		public WTM(DZU P, bool TT)
		{
			cutter = P;
			limitToDrawingRange = TT;
			// Every drawing object is built here, so later changes to the cutter are not reflected
			// in this drawing.
			CreateDrawingObjects();
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		public WTM(WTM P) : base(P) 
		{
			this.cutter = P.cutter;
			// Forces the source to build and cache its solid first, so the copy and the source
			// share that one solid.
			this.solid = P.GetSolid();
		}

		public int DTGT
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		/// <summary>
		/// Returns a deep copy of this drawing.
		/// </summary>
		public override COM HKL()
		{
			var copy = new WTM(this);
			return copy;
		}

		public override PGE GKL(TaskProgress P)
		{
			// Builds and caches the solid on the first call only, so later calls are cheap.
			var solidModel = GetSolid();

			var drawing = new OGE(solidModel);

			// Placement is evaluated now from the current DTGT value.
			drawing.LT(Placement);

			P.IncrementProgress(1);

			return drawing;
		}

		public override void DKL(GOM P, DrawingLayer TT, string GT = "")
		{
			// Only an RTM style gets special treatment; any other style falls through to the plain
			// base call.
			var cutterDrawing = P as RTM;
			if (cutterDrawing != null)
			{
				GOM template = KUL.DT(P);
				// The colour is cleared on the copied template, so each of the three calls below
				// sets its own colour: grey for "Tooth" items and one flank colour each for the
				// left and right named items.
				template.ORIT = System.Drawing.Color.Empty;

				base.DKL(template, TT, System.Drawing.Color.Gray, "Tooth");

				// Left
				base.DKL(template, TT, WCG.Color(cutterDrawing.WFL, GearFlanks.FlankA), JMV.ST(CylindricalFlanks.Left));

				// Right
				base.DKL(template, TT, WCG.Color(cutterDrawing.YFL, GearFlanks.FlankB), JMV.ST(CylindricalFlanks.Right));
				// Returns early so the generic call below does not draw the items a second time.
				return;
			}
			base.DKL(P, TT, GT);
		}

		#region Drawing from caches

		/// <summary>
		/// Populates drawing objects in this instance.
		/// </summary>
		private void CreateDrawingObjects()
		{
			// Tooth Thickness
			double toothThickness = 0.5 * Math.Abs(cutter.BRL) * cutter.ZBV;
			if (cutter.MOFT)
			{
				// For a cutter with MOFT set, the width-based estimate above is replaced. For
				// example, TWO = 10 and DTUT = 0.5 give 4.5.
				toothThickness = 0.5 * cutter.TWO - cutter.DTUT;
			}

			CEN apexLine = cutter.GSFT.OXAT;

			UZP point = VUV.DG<UZP>(apexLine);
			// The half width is capped just below the Y value of the apex line's DG point, so the
			// closing points never reach past the apex. Abs keeps it non-negative.
			double maxY = Math.Abs(Math.Min(toothThickness, point.XEY - 1e-9));

			var leftUpperLine = new CEN();
			var rightUpperLine = new CEN();
			var leftLowerLine = new CEN();
			var rightLowerLine = new CEN();
			var leftFlankLine = new CEN();
			var rightFlankLine = new CEN();

			JRM sections = cutter.GSFT.FXAT;
			leftUpperLine.ZXIT(sections.LEAT.XG.HM(sections.BXAT, true));
			rightUpperLine.ZXIT(sections.OEAT.XG.HM(sections.BXAT, true));
			leftFlankLine.ZXIT(sections.LEAT.EG);
			rightFlankLine.ZXIT(sections.OEAT.EG);
			leftLowerLine.ZXIT(sections.LEAT.AG.HM(sections.ZXAT, true));
			rightLowerLine.ZXIT(sections.OEAT.AG.HM(sections.ZXAT, true));

			leftUpperLine.VPUG();
			rightUpperLine.VPUG();
			leftFlankLine.VPUG();
			rightFlankLine.VPUG();
			leftLowerLine.VPUG();
			rightLowerLine.VPUG();

			// Only the right-hand lines get QNUG, so the right side is treated differently from
			// the left.
			rightLowerLine.QNUG();
			rightFlankLine.QNUG();
			rightUpperLine.QNUG();

			// When AGY is set, all six lines and the apex line also get INUG before any drawing
			// object is built from them.
			if (cutter.AGY)
			{
				leftUpperLine.INUG();
				rightUpperLine.INUG();
				leftLowerLine.INUG();
				rightLowerLine.INUG();
				leftFlankLine.INUG();
				rightFlankLine.INUG();
				apexLine.INUG();
			}

			#region Create drawing objects

			// A line at the apex level
			var apexDrawingLine = new JLM(apexLine, cutter.JRV, cutter.GHKT);

			// Left/Right flanks
			var flankMesh = new VNM();
			flankMesh.FGO(new JLM(leftFlankLine, cutter.JRV, cutter.GHKT) { Name = JMV.ST(CylindricalFlanks.Left) });
			flankMesh.FGO(new JLM(rightFlankLine, cutter.JRV, cutter.GHKT) { Name = JMV.ST(CylindricalFlanks.Right) });

			var toothMesh = new VNM();
			toothMesh.FGO(new JLM(leftUpperLine, cutter.JRV, cutter.GHKT));
			toothMesh.FGO(new JLM(rightUpperLine, cutter.JRV, cutter.GHKT));
			toothMesh.FGO(new JLM(leftLowerLine, cutter.JRV, cutter.GHKT));
			toothMesh.FGO(new JLM(rightLowerLine, cutter.JRV, cutter.GHKT));
			toothMesh.Name = "Tooth";

			// The points from UXIT are closed into a polygon by appending the last and first
			// points moved to height maxY, placed at z = JRV.
			List<QZP> upperPoints = apexDrawingLine.UXIT();
			QZP lastPoint = upperPoints[upperPoints.Count - 1];
			point = JZP.EG(ref lastPoint);
			point = UZP.SOIT(point.LUUG(), maxY);
			upperPoints.Add(point.WOIT(cutter.JRV));
			QZP firstPoint = upperPoints[0];
			point = JZP.EG(ref firstPoint);
			point = UZP.SOIT(point.LUUG(), maxY);
			upperPoints.Add(point.WOIT(cutter.JRV));

			// The lower points are reversed before closing. Their closing points are made with
			// WOIT and no z argument, unlike the upper ones.
			List<QZP> lowerPoints = apexDrawingLine.DXIT();
			lowerPoints.Reverse();
			lastPoint = lowerPoints[lowerPoints.Count - 1];
			point = JZP.EG(ref lastPoint);
			point = UZP.SOIT(point.LUUG(), maxY);
			lowerPoints.Add(point.WOIT());
			firstPoint = lowerPoints[0];
			point = JZP.EG(ref firstPoint);
			point = UZP.SOIT(point.LUUG(), maxY);
			lowerPoints.Add(point.WOIT());

			toothMesh.FGO(new FVM(lowerPoints));
			toothMesh.FGO(new FVM(upperPoints));

			var allCells = new VNM();
			allCells.FGO(toothMesh);
			allCells.FGO(flankMesh);

			// The tooth outline
			var toothOutline = new CEN();
			// Joins the two ends of the apex line at height maxY, the same height used to close
			// the polygons above.
			toothOutline.FGO(UZP.SOIT(maxY, VUV.WT<UZP>(apexLine).LUUG()));
			toothOutline.FGO(UZP.SOIT(maxY, VUV.DG<UZP>(apexLine).LUUG()));

			var toothOutlineDrawObject = new JLM(toothOutline, cutter.JRV, cutter.GHKT);
			allCells.FGO(toothOutlineDrawObject);
			toothOutlineDrawObject.Name = "Tooth";

			var toothTopDrawingItem = new MOM(allCells);

			// Angular start of tooth zero; the tooth range and the body sweep are both measured
			// from it.
			double drawStart = cutter.QTGT.DJFT(cutter, false, -1, 0d);

			int teethStart = 0;
			// When the reference tooth is shown, tooth zero is skipped in the loop and drawn in a
			// separate colour further down.
			bool drawToothOutlines = GuiSettings.Instance.ShowReferenceToothAndAxisOnCylindricalGears && WOL.CT(UVL.CylindricalToolDrawing);
			if (drawToothOutlines)
			{
				teethStart = 1;
			}
			int teethEnd = cutter.SYO - 1;

			if (limitToDrawingRange)
			{
				var range = new DoubleRange(GuiSettings.Instance.DrawingStartAngle, GuiSettings.Instance.DrawingStartAngle + GuiSettings.Instance.DrawingSweepAngle);
				if (cutter.AGY)
				{
					// Converts the GUI angle range to tooth indices. With AGY set, the index range
					// is widened outward (floor and ceiling); otherwise it is narrowed inward. For
					// example, Min = 0.3, drawStart = 0 and YYRT = 0.25 give 1 with floor and 2
					// with ceiling.
					teethStart = (int)Math.Floor((range.Min - drawStart) / cutter.YYRT);
					teethEnd = (int)Math.Ceiling((range.Max - drawStart) / cutter.YYRT);
				}
				else
				{
					teethStart = (int)Math.Ceiling((range.Min - drawStart) / cutter.YYRT);
					teethEnd = (int)Math.Floor((range.Max - drawStart) / cutter.YYRT);
				}
			}

			// The upper bound is inclusive. Each index adds one rotation of i * YYRT about the Z
			// axis to the same cell item.
			for (int i = teethStart; i <= teethEnd; i++)
			{
				EZP axis = EZP.ZVOT;
				var rotation = new QLP(ref axis, i * cutter.YYRT);
				toothTopDrawingItem.WRIT(rotation);
			}

			// Only for a partial ring of teeth. A full ring (SYO rotations or more) or an empty
			// one gets no end outlines.
			if (toothTopDrawingItem.LRIT.Count > 0 && toothTopDrawingItem.LRIT.Count < cutter.SYO)
			{
				var apexOutlinePos = new CEN();
				apexOutlinePos.FGO(VUV.WT<UZP>(apexLine));
				apexOutlinePos.FGO(UZP.SOIT(maxY, VUV.WT<UZP>(apexLine).LUUG()));

				var apexOutlinePosDrawObject = new JLM(apexOutlinePos, cutter.JRV, cutter.GHKT);

				var apexOutlineNeg = new CEN();
				apexOutlineNeg.FGO(UZP.SOIT(maxY, VUV.DG<UZP>(apexLine).LUUG()));
				apexOutlineNeg.FGO(VUV.DG<UZP>(apexLine));

				var apexOutlineNegDrawObject = new JLM(apexOutlineNeg, cutter.JRV, cutter.GHKT);

				// The side of the outline that lands on the last rotation and the side that lands
				// on the first rotation swap with AGY, matching the direction in which the teeth
				// advance.
				if (cutter.AGY)
				{
					apexOutlineNegDrawObject.AZL = VUV.WT<QLP>(toothTopDrawingItem.LRIT);
					apexOutlinePosDrawObject.AZL = toothTopDrawingItem.LRIT[0];
				}
				else
				{
					apexOutlinePosDrawObject.AZL = VUV.WT<QLP>(toothTopDrawingItem.LRIT);
					apexOutlineNegDrawObject.AZL = toothTopDrawingItem.LRIT[0];
				}

				apexOutlinePosDrawObject.Name = "Tooth";
				apexOutlineNegDrawObject.Name = "Tooth";

				FGO(apexOutlinePosDrawObject);
				FGO(apexOutlineNegDrawObject);
			}

			FGO(toothTopDrawingItem);

			// The reference tooth is added only when it was removed from the loop; a limited range
			// that starts at zero or below adds none.
			if (drawToothOutlines && teethStart > 0)
			{
				// A copy is made so that recolouring it does not change the cells drawn for the
				// other teeth.
				COM toothRef = allCells.HKL();
				toothRef.HSL = System.Drawing.Color.SaddleBrown;
				FGO(toothRef);
			}

			QLP placement = this.AZL;
			QZP placementOffset = placement.LJIT;
			var shift = new EZP(0, 0, cutter.JRV / 2.0);
			placement.LJIT = QZP.HVIT(ref placementOffset, ref shift);

			QLP rotationPlacement = this.AZL;
			EZP rotationAxis = this.AZL.ZVOT;
			rotationPlacement.HBDG(ref rotationAxis, drawStart);

			if (cutter.MOFT)
			{
				COM cutterDraw;
				if (limitToDrawingRange)
				{
					// The body width uses the larger and the smaller of the tooth width 2 * maxY
					// and |BRL|. The sweep start is given relative to drawStart.
					var totalWidth = Math.Max(Math.Abs(maxY * 2), Math.Abs(cutter.BRL));
					var reducedWidth = Math.Min(Math.Abs(maxY * 2), Math.Abs(cutter.BRL));
					double drawStartAngle = GuiSettings.Instance.DrawingStartAngle - drawStart;
					double sweepAngle = GuiSettings.Instance.DrawingSweepAngle;
					cutterDraw = QVM.KU(totalWidth, reducedWidth, cutter.UOFT, drawStartAngle, sweepAngle);
				}
				else
				{
					var totalWidth = Math.Max(Math.Abs(maxY * 2), cutter.BRL);
					var reducedWidth = Math.Min(Math.Abs(maxY * 2), cutter.BRL);
					cutterDraw = new SNM(totalWidth, reducedWidth, cutter.UOFT, true);
				}
				QLP cutterPlacement = cutterDraw.AZL;
				QZP cutterOffset = cutterPlacement.LJIT;
				// The body is centred at mid-width JRV / 2 and then shifted further along Z by
				// JOFT.
				var cutterShift = new EZP(0, 0, cutter.JRV / 2.0 + cutter.JOFT);
				cutterPlacement.LJIT = QZP.FUCT(ref cutterOffset, ref cutterShift);
				FGO(cutterDraw);
				cutterDraw.Name = "Tooth";
			}

			#endregion
		}
		#endregion

		private FGE GetSolid()
		{
			if (solid != null)
			{
				return solid;
			}

			// These edge lists are filled in tooth order and later joined into the front (z = 0)
			// and back (z = JRV) end faces.
			var frontEdges = new List<IOM>();
			var backEdges = new List<IOM>();

			var teeth = new FGE();

			var toothProfiles = CreateToothProfiles();

			for (int tooth = 0; tooth < cutter.SYO; tooth++)
			{
				double angle = cutter.YYRT * tooth;
				// Each tooth takes one pass per value in IQV.EG, giving both flanks from the same
				// surface builders, which negate X when mirrored is true.
				foreach (bool mirrored in IQV.EG)
				{
					var mainSurface = GetMainSurface(mirrored, angle);
					var filletSurface = GetFilletSurface(angle, mirrored);

					// JVIT(false, true) is used for the front edge and JVIT(false, false) for the
					// back edge. The same pair is used for the root circle surface.
					KDE filletBack = filletSurface.JVIT(false, false);
					KDE filletFront = filletSurface.JVIT(false, true);
					KDE mainBack = mainSurface.JVIT(false, false);
					KDE mainFront = mainSurface.JVIT(false, true);

					if (JTM.TT(cutter))
					{
						var rootCircleSurface = GetRootCircleSurface(angle, mirrored);

						frontEdges.Add(rootCircleSurface.JVIT(false, true));
						backEdges.Add(rootCircleSurface.JVIT(false, false));
					}

					frontEdges.Add(filletFront);
					frontEdges.Add(mainFront);
					backEdges.Add(filletBack);
					backEdges.Add(mainBack);
					if (cutter.NCL)
					{
						frontEdges.Add(CreateTransitionLine(angle, true, mirrored));
						backEdges.Add(CreateTransitionLine(angle, false, mirrored));
					}
				}

				// The root arc and root line join this tooth's two sides, so they are added once
				// per tooth and outside the flank loop.
				frontEdges.Add(CreateRootArc(angle, true));
				backEdges.Add(CreateRootArc(angle, false));

				if (HasRootLine())
				{
					frontEdges.Add(CreateRootLine(angle, true));
					backEdges.Add(CreateRootLine(angle, false));
				}

				// The tooth profiles are built once at angle zero and repeated per tooth through
				// CGE.GT with this tooth's angle.
				teeth.IT(CGE.GT(toothProfiles, angle));
			}

			var result = new FGE();
			result.IT(teeth);

			// The fillet flat borders and transitions exist only when HasFilletFlats holds; the
			// edge border is always added.
			if (HasFilletFlats)
			{
				result.IT(CreateStartFilletBorder());
				result.IT(CreateEndFilletBorder());
				result.IT(CreateFilletTransition(true));
				result.IT(CreateFilletTransition(false));
			}
			result.IT(CreateEdgeBorder());

			var front = CreateEndFace(true, frontEdges);
			result.IT(front);

			var back = CreateEndFace(false, backEdges);
			result.IT(back);

			// The solid is cached only after PT has run, so a build that throws leaves the cache
			// empty.
			result.PT();

			solid = result;
			return result;
		}

		private bool HasFilletFlats
		{
			get
			{
				// All three conditions must hold. A zero AOFT or an IOFT diameter whose half
				// reaches EdgeRadius means there are no flats.
				var hasFlats = cutter.AOFT != 0d
					&& cutter.MOFT
					&& cutter.IOFT / 2.0 < EdgeRadius;
				return hasFlats;
			}
		}

		private double FlatOffset
		{
			get
			{
				// Splits the width left over after UOFT equally between the two ends. For example,
				// JRV = 20 and UOFT = 12 give 4, so the flats cover z 0 to 4 and 16 to 20.
				if (HasFilletFlats)
					return 0.5 * (cutter.JRV - cutter.UOFT);
				else
					return 0;
			}
		}

		private FGE CreateToothProfiles()
		{
			var profiles = new FGE();
			foreach (bool mirrored in IQV.EG)
			{
				// Main profile
				CDE mainSurface = GetMainSurface(mirrored, 0);
				// These profiles are built at angle zero; GetSolid rotates them per tooth.
				profiles.IT(new NGE(mainSurface.SBTT));

				// Fillet profile
				CDE filletSurface = GetFilletSurface(0, mirrored);
				profiles.IT(new NGE(filletSurface.SBTT));

				// Root circle profile
				if (JTM.TT(cutter))
				{
					NGE rootCircleFlank = new NGE(GetRootCircleSurface(0, mirrored).SBTT);
					profiles.IT(rootCircleFlank);
				}
				
				// Transition profile
				if (cutter.NCL)
				{
					NGE transitionFlank = CreateTransitionProfile(mirrored);
					profiles.IT(transitionFlank);
				}
			}

			if (HasRootLine())
			{
				profiles.IT(CreateRootLines());
			}

			profiles.IT(CreateRootProfile());

			return profiles;
		}

		private NGE CreateEdgeBorder()
		{
			var circle = new BYM(UZP.KOA, EdgeRadius);
			var edge = new LGE(XGE.OT(circle), Tolerance);
			// The edge circle is copied to z = FlatOffset and z = JRV − FlatOffset. Without flats
			// these are simply the two end planes.
			var startOffset = new QZP(0, 0, FlatOffset);
			var start = CGE.TT(edge, ref startOffset);
			var endOffset = new QZP(0, 0, cutter.JRV - FlatOffset);
			var end = CGE.TT(edge, ref endOffset);
			var flatBorder = new NGE(new[] { start, end });
			return flatBorder;
		}

		private double EdgeRadius
		{
			get
			{
				// Pulls the edge radius in slightly when BRL is within this small distance of ZBV
				// * TWO, or above it. For example, ZBV = 2, TWO = 50 and BRL = 100 give a gap of
				// 0, which is at most 0.001, so the radius is 49.999.
				var tipEndDistance = cutter.ZBV * 0.0005;

				if (cutter.ZBV * cutter.TWO - cutter.BRL <= Math.Abs(tipEndDistance))
				{
					return cutter.BRL / 2.0 - tipEndDistance;
				}
				else
				{
					return cutter.BRL / 2.0;
				}
			}
		}

		private NGE CreateStartFilletBorder()
		{
			// The fillet circle runs from the front face (z = 0) to the start of the flat; the end
			// border below mirrors this at the back.
			var circle = new BYM(UZP.KOA, cutter.IOFT / 2);

			var edge = new LGE(XGE.OT(circle), Tolerance);
			var offset = new QZP(0, 0, FlatOffset);
			var shifted = CGE.TT(edge, ref offset);

			var flatBorder = new NGE(new[] { edge, shifted });
			return flatBorder;
		}

		private NGE CreateEndFilletBorder()
		{
			var circle = new BYM(UZP.KOA, cutter.IOFT / 2);

			var edge = new LGE(XGE.OT(circle), Tolerance);
			var startOffset = new QZP(0, 0, cutter.JRV - FlatOffset);
			var start = CGE.TT(edge, ref startOffset);
			var endOffset = new QZP(0, 0, cutter.JRV);
			var end = CGE.TT(edge, ref endOffset);

			var flatBorder = new NGE(new[] { start, end });
			return flatBorder;
		}

		private AGE CreateFilletTransition(bool atStart)
		{
			var filletCircle = new BYM(UZP.KOA, cutter.IOFT / 2);

			var filletEdge = new LGE(XGE.OT(filletCircle), Tolerance);
			// The same offset is applied to both circles, so the ring between the fillet circle
			// and the edge circle lies in one plane at the flat.
			var filletOffset = new QZP(0, 0, atStart ? FlatOffset : cutter.JRV - FlatOffset);
			var shiftedFillet = CGE.TT(filletEdge, ref filletOffset);
			var filletBorder = new LGE(shiftedFillet, Tolerance);

			var edgeCircle = new BYM(UZP.KOA, EdgeRadius);
			var edgeOffset = new QZP(0, 0, atStart ? FlatOffset : cutter.JRV - FlatOffset);

			var flatBorder = new AGE(CGE.TT(new LGE(XGE.OT(edgeCircle), Tolerance), ref edgeOffset));
			flatBorder = new AGE(flatBorder, filletBorder);

			return flatBorder;
		}

		private AGE CreateEndFace(bool front, List<IOM> edges)
		{
			// Edges whose endpoints lie within minimumLength of each other are dropped before
			// joining.
			var validEdges = edges.Where(HasLength).ToList();

			LGE joined = JNM.P(validEdges, true);

			var boundary = new LGE(joined, Tolerance);
			var offset = new QZP(0, 0, front ? 0 : cutter.JRV);
			double radius;
			// With flats, the end face stops at the fillet circle, because the flat ring covers
			// the part out to EdgeRadius.
			if (HasFilletFlats)
				radius = cutter.IOFT / 2;
			else
				radius = EdgeRadius;

			var circle = new BYM(UZP.KOA, radius);
			var outline = CGE.TT(new LGE(XGE.OT(circle), Tolerance), ref offset);

			var face = new AGE(outline);
			face = new AGE(face, boundary);
			return face;
		}

		private QZP GetFlankStart(double z, bool mirrored)
		{
			UZP flankPoint = cutter.WKL.KCL.LE;

			// The mirrored flank negates X. The point is then rotated by z * QZFT, so the start
			// line twists along the width.
			int sign = mirrored ? -1 : 1;

			var point = new QZP(flankPoint.QOA * sign, flankPoint.ROA, z);
			point = JZP.JT(ref point, z * cutter.QZFT);
			return point;
		}

		private QZP GetFlankEnd(double z, bool mirrored)
		{
			UZP flankPoint = cutter.WKL.KCL.GE;
			QZP point = flankPoint.WOIT(z);
			if (mirrored)
			{
				// Mirroring is done through JZP.VT about the X axis here rather than by negating
				// X, but the result is then rotated by z * QZFT the same way.
				point = JZP.VT(ref point, Axis.X);
			}
			point = JZP.JT(ref point, z * cutter.QZFT);
			return point;
		}

		private NGE CreateRootProfile()
		{
			// The radius is half the value taken from the KWHT override.
			double radius = OverridableBase<double>.TGUG(cutter.KWHT) / 2.0;

			var arcs = new List<LGE>();

			foreach (double z in GetWidthPositions())
			{
				QZP start = GetFlankStart(z, true);
				QZP end = GetFlankStart(z, false);

				var circle = new BYM(UZP.KOA, radius);

				var startAngle = JZP.UG(ref start);
				var endAngle = JZP.UG(ref end);

				// With AGY set, the end angle moves one pitch forward and the start and end order
				// swap, so the arc spans the gap to the next tooth instead of the space inside
				// this one.
				if (cutter.AGY)
				{
					endAngle += cutter.YYRT;
				}

				var arc = new XGE(circle, cutter.AGY ? startAngle : endAngle, cutter.AGY ? endAngle : startAngle);
				var offset = new QZP(0, 0, z);
				arcs.Add(new LGE(CGE.TT(arc, ref offset), Tolerance));
			}
			return new NGE(arcs.ToArray());
		}

		private KDE CreateRootArc(double angle, bool front)
		{
			double z = front ? 0 : cutter.JRV;
			double radius = OverridableBase<double>.TGUG(cutter.KWHT) / 2.0;

			QZP start = GetFlankStart(z, true);
			QZP end = GetFlankStart(z, false);

			var startAngle = JZP.UG(ref start);
			var endAngle = JZP.UG(ref end);

			if (cutter.AGY)
			{
				endAngle += cutter.YYRT;
			}

			// Check that it's not going beyond the 2*PI/0 line
			if (startAngle < 0 || endAngle < 0)
			{
				startAngle += 2 * Math.PI;
				endAngle += 2 * Math.PI;
			}

			double minAngle = Math.Min(startAngle, endAngle);
			var arc = new HBM(0, 0, radius, minAngle, Math.Max(startAngle, endAngle) - minAngle);

			UZP[] points = arc.HM(10, true);
			// The arc is built at the reference position and rotated to this tooth, then lifted to
			// the face's z.
			points = points.Select(o => HZP.PT(o, angle)).ToArray();
			List<QZP> spacePoints = points.Select(o => new QZP(o.QOA, o.ROA, z)).ToList();
			var rootArc = new KDE(spacePoints, 3);
			return rootArc;
		}

		private bool HasRootLine()
		{
			// Builds a trial line at angle zero on the front face and measures its length. Its
			// value is recomputed on every call, including once per tooth in GetSolid.
			var length = CreateRootLine(0, true).NT();
			return length > minimumLength;
		}

		private NGE CreateRootLines()
		{
			var firstSurface = JTM.TT(cutter) ? GetRootCircleSurface(0, true) : GetFilletSurface(0, true);
			var firstEdge = new XGE((IOM)firstSurface.JVIT(true, true), false);

			// Without AGY the second flank belongs to the next tooth, one pitch YYRT away.
			var secondAngle = cutter.AGY ? 0 : cutter.YYRT;
			var secondSurface = JTM.TT(cutter) ? GetRootCircleSurface(secondAngle, false) : GetFilletSurface(secondAngle, false);
			XGE secondEdge = new XGE((IOM)secondSurface.JVIT(true, true), false);

			var rootLines = new NGE(new[] { new LGE(firstEdge, Tolerance), new LGE(secondEdge, Tolerance) });
			return rootLines;
		}

		private NGE CreateTransitionProfile(bool mirrored)
		{
			var startPoints = new List<QZP>();
			foreach (double z in GetWidthPositions())
			{
				QZP point = GetFlankStart(z, mirrored);
				startPoints.Add(new QZP(point.QOA, point.ROA, z));
			}

			var endPoints = new List<QZP>();
			foreach (double z in GetWidthPositions())
			{
				QZP point = GetFlankEnd(z, mirrored);
				endPoints.Add(new QZP(point.QOA, point.ROA, z));
			}

			var startEdge = new XGE((IOM)new KDE(startPoints, 3), false);
			var endEdge = new XGE((IOM)new KDE(endPoints, 3), false);
			// The end edge is listed before the start edge.
			NGE transitionProfile = new NGE(new[] { new LGE(endEdge, Tolerance), new LGE(startEdge, Tolerance) });
			return transitionProfile;
		}

		private WOM CreateRootLine(double angle, bool front)
		{
			double z = front ? 0 : cutter.JRV;

			var helixFactor = cutter.QZFT;

			var flankPoint = JTM.TT(cutter)
				? VUV.DG<UZP>(JTM.GT(cutter, FlankSections.RootCircle, 10))
				: VUV.DG<UZP>(JTM.GT(cutter, FlankSections.FilletProfile, 10));

			var mirroredPoint = new UZP(-flankPoint.QOA, flankPoint.ROA);

			// The line joins the mirrored side of this tooth to the unmirrored side of the tooth
			// at nextAngle. Both points get the same helix twist for this z.
			var nextAngle = cutter.AGY ? angle : angle + cutter.YYRT;

			var point = new QZP(flankPoint.QOA, flankPoint.ROA, z);
			var end = JZP.JT(ref point, nextAngle + helixFactor * z);

			point = new QZP(mirroredPoint.QOA, mirroredPoint.ROA, z);
			var start = JZP.JT(ref point, angle + helixFactor * z);

			return new WOM(ref start, ref end);
		}

		private WOM CreateTransitionLine(double angle, bool front, bool mirrored)
		{
			double z = front ? 0 : cutter.JRV;

			QZP start = GetFlankStart(z, mirrored);
			QZP end = GetFlankEnd(z, mirrored);

			// Only the unmirrored flank without AGY is moved back one pitch, so it lines up with
			// the tooth it connects to.
			if (mirrored == false && cutter.AGY == false)
			{
				angle = angle - cutter.YYRT;
			}

			QZP point = new QZP(start[0], start[1], z);
			var rotatedStart = JZP.JT(ref point, angle);
			point = new QZP(end[0], end[1], z);
			var rotatedEnd = JZP.JT(ref point, angle);

			return new WOM(ref rotatedStart, ref rotatedEnd);
		}

		private CDE GetFilletSurface(double angle, bool mirrored)
		{
			return GetSectionSurface(FlankSections.FilletProfile, angle, mirrored);
		}
		private CDE GetRootCircleSurface(double angle, bool mirrored)
		{
			return GetSectionSurface(FlankSections.RootCircle, angle, mirrored);
		}

		private int GetPointCount(FlankSections section)
		{
			switch (section)
			{
				case FlankSections.FilletProfile:
					return FilletPointCount;
				case FlankSections.RootCircle:
					return RootCirclePointCount;
				case FlankSections.MainProfile:
					return MainProfilePointCount;
				case FlankSections.TipCircle:
					return TipCirclePointCount;
				default:
					return DefaultPointCount;
			}
		}

		private CDE GetSectionSurface(FlankSections section, double angle, bool mirrored)
		{
			// If the cutter has no points for the section, callers receive null.
			CEN sectionPoints = JTM.GT(cutter, section, GetPointCount(section));

			if (sectionPoints == null)
			{
				return null;
			}

			// The grid is fixed at 10 by 10, so neither the width positions nor the section points
			// may number more than ten.
			var points = new QZP[FilletPointCount, GetPointCount(section)];
			int row = 0;

			double helixFactor = cutter.QZFT;

			foreach (double z in GetWidthPositions())
			{
				int column = 0;
				foreach (UZP sectionPoint in sectionPoints)
				{
					int sign = mirrored ? -1 : 1;
					var point = new QZP(sign * sectionPoint.QOA, sectionPoint.ROA, z);
					// Each point gets the tooth angle plus the helix twist for its z.
					points[row, column] = JZP.JT(ref point, angle + helixFactor * z);
					column++;
				}
				row++;
			}
			var surface = new CDE(points);
			return surface;
		}

		private CDE GetMainSurface(bool mirrored, double angle)
		{
			var points = new QZP[FilletPointCount, RootCirclePointCount];
			int row = 0;
			foreach (double z in GetWidthPositions())
			{
				int column = 0;

				// Grids the radial positions from |QWO / 2| to |EBFT|. One end of that range is
				// taken from GetFlankEnd instead of JTM.P, so the surface uses the same point as
				// the transition edge.
				var range = new DoubleRange(Math.Abs(cutter.QWO / 2), Math.Abs(cutter.EBFT)).GriddedValues(RootCirclePointCount - 1, false);

				foreach (double position in range)
				{
					QZP point;
					if (cutter.AGY && position == range.First() || !cutter.AGY && position == range.Last())
					{
						point = GetFlankEnd(z, mirrored);
					}
					else
					{
						point = JTM.P(cutter, z, position, mirrored);
					}
					var spacePoint = new QZP(point.QOA, point.ROA, z);
					// Only the tooth angle is applied here; any helix twist must come from JTM.P
					// or GetFlankEnd.
					points[row, column] = JZP.JT(ref spacePoint, angle);
					column++;
				}
				row++;
			}
			var surface = new CDE(points);

			return surface;
		}

		#region Drawing Utilities
		private IEnumerable<double> GetWidthPositions()
		{
			// Width stations run from the front face at 0 to the back face at JRV. Every surface
			// and profile samples these same stations.
			var range = new DoubleRange(0, cutter.JRV);
			IEnumerable<double> positions = range.GriddedValues(RootCirclePointCount - 1, false);
			return positions;
		}

		private BBP Placement
		{
			get
			{
				double angle = 0.0;
				var indexedCutter = cutter as KUM;
				if (indexedCutter != null)
				{
					// Only KUM cutters get an angle. It is computed from DTGT, and all other
					// cutters are placed at angle zero.
					angle = indexedCutter.QSL(-indexedCutter.KNL.CBTT(DTGT));
				}
				return BBP.TEUG(-angle);
			}
		}

		private bool HasLength(IOM P)
		{
			// Measures the straight distance between the edge's two ends, not its length along the
			// curve.
			QZP start = P.KT();
			QZP end = P.CT();
			return JZP.NG(ref start, ref end) > minimumLength;
		}
		#endregion
	}

	public static class YTM
	{
		#region Profile manipulation

		public static double P(double P, double TT, double GT, double DT)
		{
			// Divides TT(P, GT, DT) by cos(TT). For example, P(2, 0, 4, 1) gives 1 / cos 0 = 1.
			double UT = YTM.TT(P, GT, DT) / Math.Cos(TT);
			return UT;
		}

		public static double TT(double P, double TT, double GT)
		{
			// Computes P · (TT − GT · P) / TT. For example, TT(2, 4, 1) = 2 · (4 − 2) / 4 = 1. A
			// TT of zero divides by zero.
			double DT = YTM.GT(P) * YTM.DT(P, TT, GT) / TT;
			return DT;
		}

		public static double GT(double P)
		{
			double TT = P;
			return TT;
		}

		public static double DT(double P, double TT, double GT)
		{
			double UT = TT - GT * P;
			return UT;
		}

		public static double UT(double P, double TT)
		{
			// Returns |P| · sin(TT). For example, UT(−3, π/6) = 1.5.
			return Math.Abs(P) * Math.Sin(TT);
		}

		#endregion Profile manipulation
	}
}
