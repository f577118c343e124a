/*
 * Exposes one conical wheel flank of a meshed manufacturing setup as a sampled surface, taking its
 * point grid from UAMT.VPMT and choosing the concave or convex variant from DAGT.MRCT for the held
 * flank. Corner points, the boundary outline and the uv-range quadrilateral are all derived from
 * that grid, and the outline and quadrilateral are memoised in CMG under keys that include the
 * grid size. Point queries convert coordinates through DAGT and build JJD points directly from the
 * same VPMT source.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
	[Description("Conical Meshed Wheel Flank Manufacturing Config")]
	public sealed class CTD : UJG
	{
		#region Constructors

		public CTD(MMD meshManufacturing, ActiveConicalFlank flank)
		{
			UAMT = meshManufacturing;
			ZRGT = flank;
		}

		#endregion Constructors

		#region Public Properties

		public MMD UAMT
		{
			get
			{
				return RFD;
			}
			set
			{
				RFD = value;
			}
		}

		public ActiveConicalFlank ZRGT
		{
			get
			{
				return MAG;
			}
			set
			{
				MAG = value;
			}
		}

		public RNU DAGT
		{
			get
			{
				return UAMT.DAGT;
			}
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Chooses the LG grid when the flank maps to Concave and the VG grid otherwise; the
		/// parameterless overload below follows the same rule.
		/// </summary>
		public JJD[,] MAMT(int bias, int profile)
		{
			if (DAGT.MRCT(ZRGT) == ConicalFlanks.Concave)
			{
				return UAMT.VPMT.LG(bias, profile);
			}

			return UAMT.VPMT.VG(bias, profile);
		}

		public JJD[,] MAMT()
		{
			if (DAGT.MRCT(ZRGT) == ConicalFlanks.Concave)
			{
				return UAMT.VPMT.LG();
			}

			return UAMT.VPMT.VG();
		}

		#endregion Public Methods

		#region ExtractedModelFlank Members

		public override KNM[] GSO(int heightResolutionFactor)
		{
			KNM[] points = UAMT.VPMT.QM(ZRGT, heightResolutionFactor);
			return points;
		}

		public override KNM VZO
		{
			get
			{
				// Each corner getter indexes a freshly requested MAMT() grid, where the first
				// index runs over bias rows and the second over profile columns.
				return MAMT()[MAMT().GetLength(0) - 1, MAMT().GetLength(1) - 1];
			}
		}

		public override KNM OZO
		{
			get
			{
				return MAMT()[MAMT().GetLength(0) - 1, 0];
			}
		}

		public override KNM PZO
		{
			get
			{
				return MAMT()[0, 0];
			}
		}

		public override KNM NZO
		{
			get
			{
				return MAMT()[0, MAMT().GetLength(1) - 1];
			}
		}

		public override double TSO
		{
			get
			{
				return 0.001 * DAGT.JRV;
			}
		}

		public override CBM LZO
		{
			get
			{
				return QAMT;
			}
		}

		public override CBM WZO(int bias, int profile)
		{
			return JAMT(bias, profile);
		}

		/// <summary>
		/// Converts uv to a UZP through DAGT.RCCT, then builds the point from its QOA component
		/// mapped by TCCT and its ROA component as given.
		/// </summary>
		public override KNM BZO(in QZP uv, bool useWheel)
		{
			UZP u = DAGT.RCCT(uv);
			double helixCoordinate = u.QOA;
			double heightCoordinate = u.ROA;

			JJD actualFlank = new JJD(UAMT.VPMT, ZRGT, DAGT.TCCT(helixCoordinate), heightCoordinate);
			return actualFlank;
		}

		public override KNM YZO(double profileCoordinate, double heightCoordinate)
		{
			JJD actualFlank = new JJD(UAMT.VPMT, ZRGT, DAGT.TCCT(profileCoordinate), heightCoordinate);
			return actualFlank;
		}

		/// <summary>
		/// Round trip: evaluates the flank point at xu, takes its UM coordinates and lets DAGT.ZZO
		/// convert them back.
		/// </summary>
		public override UZP ZZO(UZP xu)
		{
			QZP uv = YZO(xu.QOA, xu.ROA).UM;
			return DAGT.ZZO(ref uv);
		}

		public override GFV SZO
		{
			get
			{
				return SCV.SD;
			}
		}

		public override GFV HSO
		{
			get
			{
				return SCV.SD;
			}
		}

		public override RNU IZO
		{
			get
			{
				return DAGT;
			}
		}

		#endregion ExtractedModelFlank Members

		#region Private Methods

		/// <summary>
		/// Walks the grid border once without repeating a corner, giving 2*bias + 2*(profile - 2)
		/// points. For bias 3 and profile 4 it visits [0,0],[1,0],[2,0], then [2,1],[2,2], then
		/// [2,3],[1,3],[0,3], then [0,2],[0,1], which makes ten points.
		/// </summary>
		public List<JJD> EAMT(int bias, int profile)
		{
			string key = "WheelFlankOutline " + bias + " " + profile;
			if (!CMG.FT(key, out List<JJD> outline))
			{
				outline = new List<JJD>();

				JJD[,] surface = MAMT(bias, profile);
				for (int bi = 0; bi < bias; bi++)
				{
					outline.Add(surface[bi, 0]);
				}

				for (int pi = 1; pi < profile - 1; pi++)
				{
					outline.Add(surface[bias - 1, pi]);
				}

				for (int bi = bias - 1; bi >= 0; bi--)
				{
					outline.Add(surface[bi, profile - 1]);
				}

				for (int pi = profile - 2; pi > 0; pi--)
				{
					outline.Add(surface[0, pi]);
				}

				CMG.set_CT(key, outline);
			}

			return outline;
		}

		public CBM JAMT(int bias, int profile)
		{
			// Projects each outline point to its KX coordinates and wraps them in a CBM, cached
			// per grid size like the outline it is built from.
			string key = "WheelHVRange " + bias + " " + profile;
			if (!CMG.FT(key, out CBM quadrilateral))
			{
				List<JJD> outline = EAMT(bias, profile);

				List<UZP> uvOutline = outline.Select(P => P.KX).ToList();
				CMG.set_CT(key, (quadrilateral = new CBM(uvOutline)));
			}

			return quadrilateral;
		}

		public CBM QAMT
		{
			get
			{
				// The key carries no grid size because the size here always comes from UAMT.CAMT,
				// with BIMT used for bias and ZIMT for profile.
				string key = "WheelHVRange";
				if (!CMG.FT(key, out CBM quadrilateral))
				{
					CMG.set_CT(key, (quadrilateral = JAMT(UAMT.CAMT.BIMT, UAMT.CAMT.ZIMT)));
				}
				return quadrilateral;
			}
		}

		#endregion Private Methods

		#region Non-Public Fields

		private MMD RFD;
		private ActiveConicalFlank MAG;

		#endregion Non-Public Fields
	}
}
