using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;
using WW.Cad.Model.Entities;
using WW.Cad.Model;

namespace CALLEMEX
{
	/// <summary>
	/// A drawing of the tooth shape of a gear.
	/// </summary>
	public sealed class ERM : UBM
	{
		#region Fields

		/// <summary>
		/// The left gear.
		/// </summary>
		private readonly KRM leftGear;

		/// <summary>
		/// The right gear.
		/// </summary>
		private readonly KRM rightGear;

		/// <summary>
		/// The tip path drawing pair.
		/// </summary>
		private readonly JRM tipPath;

		private readonly string name;

		/// <summary>
		/// Initializes a new instance of the <see cref="ERM" /> class.
		/// </summary>
		/// <param name="left">The left gear.</param>
		/// <param name="right">The right gear.</param>
		/// <param name="drawingName">Drawing name.</param>
		private ERM(KRM left, KRM right, string drawingName)
		{
			leftGear = left;
			rightGear = right;
			tipPath = new JRM(left, right, "Gear Shape");
			this.name = drawingName;
		}
		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets a new instance of the <see cref="ERM" /> class, with a single gear as left and right gear.
		/// </summary>
		/// <param name="gear">The gear.</param>
		/// <param name="drawingName">The name of the drawing (defaults to "Gear Shape").</param>
		public static ERM QXAT(KRM gear, string drawingName = "Gear Shape") => new ERM(gear, gear, drawingName);

		/// <summary>
		/// Gets a new instance of the <see cref="ERM" /> class.
		/// </summary>
		/// <param name="left">The left gear.</param>
		/// <param name="right">The right gear.</param>
		/// <param name="drawingName">The name of the drawing (defaults to "Gear Shape").</param>
		public static ERM RXAT(KRM left, KRM right, string drawingName = "Gear Shape") => new ERM(left, right, drawingName);

		/// <summary>
		/// Gets the name of the drawing set.
		/// </summary>
		public string YIY => this.name;

		/// <summary>
		/// Gets the number of teeth.
		/// </summary>
		private double ToothCount => this.leftGear.BT;

		/// <summary>
		/// Enumerates the left and right gears.
		/// </summary>
		private IEnumerable<KRM> Gears
		{
			get
			{
				yield return this.leftGear;
				yield return this.rightGear;
			}
		}

		/// <summary>
		/// Gets the object that holds the tip path drawing pair.
		/// </summary>
		#pragma warning disable CA1716 // Identifiers should not match keywords
		public JRM FXAT => this.tipPath;
		#pragma warning restore CA1716 // Identifiers should not match keywords

		/// <summary>
		/// Gets the angular offset of the tooth at a given index.
		/// </summary>
		/// <param name="index">The index.</param>
		private double ToothOffset(int index) => index * 2 * Math.PI / this.ToothCount;
		#endregion Properties

		#region Shared  Methods

		/// <summary>
		/// Determines whether this instance has finite tooth.
		/// </summary>
		public bool AXAT => this.Gears.All(gear => gear != null && gear.JG && gear.OT.HNUG.Min > 0);

		/// <summary>
		/// Gets zero or more tooth outlines.
		/// </summary>
		/// <param name="options">The colouring options.</param>
		/// <returns>TBM.</returns>
		public TBM IXAT(params string[] options)
		{
			TBM drawing = new TBM();
			if (this.Gears.All(gear => gear == null || !gear.JG))
			{
				return drawing;
			}
			// Only the first tooth is drawn with labels, so the diameter captions appear once
			// rather than on every copy.
			TBM firstTooth = this.FXAT.DAAT(true, options);
			drawing.EM(firstTooth);
			TBM tooth = this.FXAT.DAAT(false, options);

			// Tooth 0 is already drawn in place; copies start at index 1 and each is rotated by
			// one more pitch angle.
			for (int index = 1; index < this.ToothCount; index++)
			{
				// The unlabelled tooth is cloned before rotating so that every copy turns from the
				// same start position.
				TBM copy = (TBM)tooth.GU();
				copy.MU(this.ToothOffset(index));
				drawing.EM(copy);
			}
			return drawing;
		}
		#endregion Shared  Methods

		#region  Instance  Methods
		public VNM PXAT(double offset, double zStart, double zEnd, TOM sector)
		{
			VNM result = new VNM();
			CEN sites = new CEN();
			foreach (UZP site in this.OXAT)
			{
				sites.FGO(site.QOA, site.ROA);
			}
			// For this gear kind the site order is reversed so that the contour runs the same way
			// as for the other kind.
			if (this.leftGear.ZT)
			{
				sites.INUG();
			}
			JLM contour = new JLM(sites, zStart, zEnd);
			VNM outline = new VNM();
			outline.FGO(contour);
			List<QZP> upperPoints = contour.UXIT();
			// Closes the upper contour at zStart by adding the radial projections at distance
			// |offset| of its last and first points.
			upperPoints.Add(UZP.SOIT(JZP.EG(upperPoints[upperPoints.Count - 1]).LUUG(), Math.Abs(offset)).WOIT(zStart));
			upperPoints.Add(UZP.SOIT(JZP.EG(upperPoints[0]).LUUG(), Math.Abs(offset)).WOIT(zStart));
			List<QZP> lowerPoints = contour.DXIT();
			// Lower points are reversed so that the closing points, added last-then-first, join
			// the outline the same way as the upper side.
			lowerPoints.Reverse();
			lowerPoints.Add(UZP.SOIT(JZP.EG(lowerPoints[lowerPoints.Count - 1]).LUUG(), Math.Abs(offset)).WOIT());
			lowerPoints.Add(UZP.SOIT(JZP.EG(lowerPoints[0]).LUUG(), Math.Abs(offset)).WOIT());
			outline.FGO(new FVM(lowerPoints));
			outline.FGO(new FVM(upperPoints));
			VNM offsetOutline = new VNM();
			offsetOutline.FGO(outline);
			CEN offsetSites = new CEN();
			// The offset contour joins the radial projections of the last and first sites, giving
			// the outer edge of the section.
			offsetSites.FGO(UZP.SOIT(Math.Abs(offset), sites.WT().LUUG()));
			offsetSites.FGO(UZP.SOIT(Math.Abs(offset), sites.DG().LUUG()));
			JLM offsetContour = new JLM(offsetSites, zStart, zEnd);
			offsetOutline.FGO(offsetContour);
			MOM pattern = new MOM(offsetOutline);
			int firstTooth = 0;
			int lastTooth = (int)this.ToothCount;
			double pitchAngle = 2 * Math.PI / this.ToothCount;
			if (sector.MT)
			{
				// Tooth indices cover the sector; ceiling on the end takes in a partly covered
				// tooth. Example: 20 teeth gives 18° pitch, so a sector from 10° spanning 30°
				// gives teeth 0 to 3.
				firstTooth = (int)(sector.ET / pitchAngle);
				lastTooth = (int)Math.Ceiling((sector.ET + sector.JT) / pitchAngle);
				// Swapped so that a negative sector span still gives a rising index range.
				if (firstTooth > lastTooth)
				{
					int swap = firstTooth;
					firstTooth = lastTooth;
					lastTooth = swap;
				}
				else if (firstTooth == lastTooth)
				{
					lastTooth = firstTooth + 1;
				}
			}
			// Min and Max keep the loop bounds ascending even when no sector applies.
			for (int i = Math.Min(firstTooth, lastTooth); i < Math.Max(firstTooth, lastTooth); i++)
			{
				double angle = XBP.FU(i * pitchAngle);
				QLP rotation = new QLP(EZP.ZVOT, angle);
				pattern.WRIT(rotation);
			}
			// End caps are added only for a partial sector; a full ring of teeth has no open ends
			// to close.
			if (pattern.LRIT.Count > 0 && pattern.LRIT.Count < this.ToothCount)
			{
				CEN startSites = new CEN();
				startSites.FGO(sites.WT());
				startSites.FGO(UZP.SOIT(Math.Abs(offset), sites.WT().LUUG()));
				JLM startContour = new JLM(startSites, zStart, zEnd);
				CEN endSites = new CEN();
				endSites.FGO(UZP.SOIT(Math.Abs(offset), sites.DG().LUUG()));
				endSites.FGO(sites.DG());
				JLM endContour = new JLM(endSites, zStart, zEnd);
				// Which end cap meets the last pattern element depends on the site order, which
				// was reversed above for this gear kind.
				if (this.leftGear.ZT)
				{
					endContour.AZL = pattern.LRIT.WT();
					startContour.AZL = pattern.LRIT[0];
				}
				else
				{
					startContour.AZL = pattern.LRIT.WT();
					endContour.AZL = pattern.LRIT[0];
				}
				result.FGO(startContour);
				result.FGO(endContour);
			}
			result.FGO(pattern);
			return result;
		}
		#endregion  Instance  Methods

		#region  GearProfileDefinition  Implementation

		/// <summary>
		/// Gets sites on the left flank of the most counter-clockwise tooth.
		/// </summary>
		public CEN NXAT => this.VXAT(new DoubleRange(0.0, Math.PI * 2.0));

		/// <summary>
		/// Gets sites on the circumference.
		/// </summary>
		public CEN OXAT => this.FXAT.HAAT(true);
		#endregion  GearProfileDefinition  Implementation

		/// <summary>
		/// Gets sites on the teeth.
		/// </summary>
		/// <param name="range">The circumferential range for wish to find sites.</param>
		/// <returns>CEN.</returns>
		public CEN VXAT(DoubleRange range)
		{
			CEN toothSites = this.FXAT.SXAT;
			UZP centre = UZP.KOA;
			CEN sites = new CEN();
			// Pitch angle in radians; 24 teeth gives 2π/24, about 0.2618.
			double pitchAngle = 2d * Math.PI / this.ToothCount;
			for (int i = 0; i < this.ToothCount; i++)
			{
				// A tooth's sites are added only when its angular position falls within the
				// requested range.
				if (range.ContainsDistance(i * pitchAngle))
				{
					double angle = i * pitchAngle;
					foreach (UZP site in toothSites)
					{
						sites.FGO(HZP.PT(site, centre, angle));
					}
				}
			}

			// For a full-turn range the last site is added again, closing the loop.
			if (XBP.UD(range.Spread, Math.PI * 2.0))
			{
				sites.FGO(sites.DG());
			}
			return sites;
		}

		/// <summary>
		/// Generates a vector drawing of teeth: the teeth themselves, which the drawing renders into its composite.
		/// </summary>
		public VYM EOV(params string[] options) => new VYM(this.IXAT());

		public string DrawingName => this.YIY;

		public List<LYM> BLJT => new List<LYM>();


		public DxfModel LXAT()
		{
			DxfModel dxfModel = new DxfModel();
			Proflare profile = this.FXAT.OEAT.IG;
			// With no right-hand gear profile the model is returned empty.
			if (GSM.XC(profile, null))
			{
				return dxfModel;
			}
			// When the two extents, the root and the root form diameter (an internal gear's outer radii), are equal
			// (within 1e-9) the outline TG is left out of the export.
			double firstExtent = Math.Abs((profile.IsInternal ? profile.JE : profile.EE) * 2.0);
			double secondExtent = Math.Abs((profile.IsInternal ? profile.KE : profile.QE) * 2.0);
			for (int i = 0; i < this.ToothCount; i++)
			{
				double angle = Math.PI * 2.0 * i / this.ToothCount;
				foreach (bool isRight in IQV.EG)
				{
					KRM gear = (isRight ? this.rightGear : this.leftGear);
					// The right flank is exported mirrored, so one side profile serves both flanks
					// of each tooth.
					bool mirrored = isRight;
					this.AddOutline(dxfModel, gear.OT, angle, mirrored);
					if (gear.HG.DPUG())
					{
						this.AddOutline(dxfModel, gear.HG, angle, mirrored);
					}
					if (!XBP.WG(firstExtent, secondExtent, 1E-09))
					{
						this.AddOutline(dxfModel, gear.TG, angle, mirrored);
					}
					if (gear.DG.DPUG())
					{
						this.AddOutline(dxfModel, gear.DG, angle, mirrored);
					}
					if (gear.FG)
					{
						// Arc outlines are sampled at 4 points before being exported as polylines.
						this.AddOutline(dxfModel, gear.XG.HM(4, true), angle, mirrored);
					}
					this.AddOutline(dxfModel, gear.AG.HM(4, true), angle, mirrored);
					if (gear.ST.DPUG())
					{
						this.AddOutline(dxfModel, gear.ST, angle, mirrored);
					}
				}
			}
			return dxfModel;
		}

		private void AddOutline(DxfModel model, IEnumerable<UZP> points, double angle, bool mirrored)
		{
			int count = points.Count();
			// Three or more points become a polyline, two a single line, and fewer than two are
			// skipped.
			if (count > 2)
			{
				KFV layer = SCV.DD.DIQG;
				ZGE polyline = (mirrored ? new ZGE(points).XPIT() : new ZGE(points));
				model.Entities.Add(polyline.FPIT(angle).APIT(layer).CPIT());
			}
			else if (count == 2)
			{
				NBM line = new NBM(points);
				if (mirrored)
				{
					line.CR();
				}
				line.MU(angle);
				line.PG(model);
			}
		}
	}
}
