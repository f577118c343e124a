/*
 * Holds the per-flank micro geometry settings of a conical mesh and runs a tooth contact analysis
 * from them. Parameter setters, including the V-H check values, funnel into LTV, which resets the
 * run and status flags, empties the CMG cache and then calls LTV on UAMT.RAMT. The analysis object
 * BAMT is built lazily from the flank, the abstract LFV and WFV surfaces, the ease-off surface and
 * the pinion uv quadrilateral. YAMT runs it with progress, records its result in Status and clears
 * LAMT on a flagged result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	[Description("Conical Mesh Flank Micro Geometry Config")]
	public abstract class FTD : DynamicReportableProperty
	{
		#region Constructors

		protected FTD(QTD microGeometryConfig, ActiveConicalFlank drivenFlank)
		{
			RAMT = microGeometryConfig;
			ZRGT = drivenFlank;
		}

		protected FTD(XmlElement element, QTD flanks, ActiveConicalFlank drivenFlank)
			: this(flanks, drivenFlank)
		{
			// After HRV.UG has processed the element, an ease-off surface left in KFD still needs
			// the change handler that the NAMT setter would otherwise attach.
			HRV.UG(element, this);
			if (KFD != null)
			{
				KFD.NCG += XAMT;
			}
		}

		#endregion Constructors

		#region Public Properties

		[DynamicProperty("Perform V-H Check?")]
		[Category("V-H Check Parameters"), DescriptionAttribute("Specifies whether on not to perform the V-H Check calculation. The calculation results 'dh' and 'dv' are the required horizontal ('Delta E' direction) and vertical ('Delta Xp' direction) movements for the V-H check.")]
		public bool AAMT
		{
			get
			{
				return AFD;
			}
			set
			{
				AFD = value;
				LTV();
			}
		}

		[Category("V-H Check Parameters"), DescriptionAttribute("Sets the change in vertical location of the mean contact point as a percentage of the wheel tip to fillet flank boundary, allowing the resulting contact pattern to be easily moved to the edge of the tooth. The calculation results 'dh' and 'dv' are the required horizontal ('Delta E' direction) and vertical ('Delta Xp' direction) movements for the V-H check.")]
		public double IAMT
		{
			get
			{
				return FFD;
			}
			set
			{
				FFD = value;
				LTV();
			}
		}

		[Category("V-H Check Parameters"), DescriptionAttribute("Sets the change in horizontal location of the mean contact point as a percentage of the wheel face width, allowing the resulting contact pattern to be easily moved to the edge of the tooth. The calculation results 'dh' and 'dv' are the required horizontal ('Delta E' direction) and vertical ('Delta Xp' direction) movements for the V-H check.")]
		public double PAMT
		{
			get
			{
				return XFD;
			}
			set
			{
				XFD = value;
				LTV();
			}
		}

		[ExpandableProperty("Specified Ease Off Surface"), Description("Specifies the ease off surface. Defined as the difference of the actual surface to the base design (not the conjugate surface) in  the direction of the normals of the base design")]
		public TOU NAMT
		{
			// The surface is created on first read through the setter, so the new surface also
			// gets the change handler.
			get
			{
				if (KFD == null)
				{
					NAMT = new TOU(UAMT.RAMT);
				}

				return KFD;
			}
			// Moves XAMT from the old surface to the new one, so a replaced surface no longer
			// triggers invalidation and a null value leaves no handler.
			set
			{
				if (KFD != null)
				{
					KFD.NCG -= XAMT;
				}

				KFD = value;

				if (KFD != null)
				{
					KFD.NCG += XAMT;
				}
			}
		}

		public HAL Status
		{
			get
			{
				// Status is rebuilt only on the first read after BFV clears OFD; OAMT creates a
				// new HAL and lets GXV fill it.
				OAMT();

				return DXT;
			}
		}

		public bool VAMT
		{
			get
			{
				OAMT();

				return PFD;
			}
			set
			{
				PFD = value;
			}
		}

		public bool LAMT
		{
			get
			{
				// Reports false whenever VAMT is false, regardless of the stored NFD.
				if (!VAMT)
				{
					return false;
				}

				return NFD;
			}
			set
			{
				NFD = value;
			}
		}

		public UGD BAMT
		{
			get
			{
				// Cached until KAMT empties CMG or YAMT drops this key after an abort, so
				// parameter changes reach the next analysis; FD takes the V-H check flag as it
				// stands at creation.
				string key = "GeneralisedTCAResult";
				if (!CMG.FT(key, out UGD temp))
				{
					UGD tca = new HDD(ZRGT, CMUT, LFV, WFV, YFV, CAMT.NIMT,
						PAMT, IAMT, NAMT, FAMT);
					tca.CD = 15;
					tca.FD = AAMT;
					CMG.set_CT(key, (temp = tca));
				}
				return temp;
			}
		}

		public bool ZAMT
		{
			get
			{
				return VFD;
			}
			set
			{
				VFD = value;
			}
		}

		public TaskProgress SAMT
		{
			get
			{
				return IFD;
			}
			set
			{
				IFD = value;
			}
		}

		public ATD UAMT
		{
			get
			{
				return (ATD)RAMT.JTGT[0];
			}
		}

		public WIU CMUT
		{
			get
			{
				return RAMT.MFW.CMUT;
			}
		}

		public OTD CAMT
		{
			get
			{
				return (OTD)RAMT.QTGT;
			}
		}

		public LNU QTGT
		{
			get
			{
				return CAMT.MFW;
			}
		}

		public RNU GAGT
		{
			get
			{
				return CMUT.GAGT;
			}
		}

		public RNU DAGT
		{
			get
			{
				return QTGT.DAGT;
			}
		}

		public OBM FAMT
		{
			get
			{
				// Reorders the pinion corners for a default TDD as 0, 3, 2, 1, keeping the first
				// corner and reversing the direction of travel; OKCT must return at least four
				// corners.
				string key = "PinionUVRangeQuadrilateral";
				if (!CMG.FT(key, out OBM quadrilateral))
				{
					List<UZP> corners = GAGT.OKCT(new TDD());

					List<UZP> temp = new List<UZP>
					{
						GAGT.UCCT(corners[0]),
						GAGT.UCCT(corners[3]),
						GAGT.UCCT(corners[2]),
						GAGT.UCCT(corners[1])
					};

					CMG.set_CT(key, (quadrilateral = new OBM(temp)));
				}

				return quadrilateral;
			}
		}

		public QTD RAMT
		{
			get
			{
				return CFD;
			}
			set
			{
				CFD = value;
			}
		}

		public virtual PPU YFV
		{
			get
			{
				return new PPU();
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

		#endregion Public Properties

		#region Public Methods

		public virtual void BFV()
		{
			OFD = false;
			VAMT = true;
			LAMT = true;
		}

		public void KAMT()
		{
			ZAMT = true;
			BFV();
			CMG.AT();
		}

		/// <summary>
		/// Resets this config and its cache first, then passes the invalidation on to UAMT.RAMT.
		/// </summary>
		public void LTV()
		{
			KAMT();
			UAMT.RAMT.LTV();
		}

		#endregion Public Methods

		#region Protected Methods

		protected virtual void GXV(HAL status)
		{
		}

		#endregion Protected Methods

		#region MeshAnalysisFlankConfig (Abstract)

		public abstract UJG LFV
		{
			get;
		}

		public abstract UJG WFV
		{
			get;
		}

		public abstract void ZHV(XmlElement element, string subtag);

		public abstract PRE ZFV
		{
			get;
		}

		public abstract PRE SFV
		{
			get;
		}

		public abstract PRE HXV(bool useWheel);

		public abstract PRE TXV
		{
			get;
		}

		#endregion MeshAnalysisFlankConfig (Abstract)

		#region Private Methods

		/// <summary>
		/// Runs when the ease-off surface reports a change and hands the invalidation to UAMT.CAMT.
		/// </summary>
		private void XAMT(object sender, EventArgs e)
		{
			UAMT.CAMT.LTV();
		}

		public void OAMT()
		{
			if (!OFD)
			{
				OFD = true;
				DXT = new HAL();
				GXV(DXT);
			}
		}

		/// <summary>
		/// Restores NullTaskProgress after the run, so SAMT does not keep the caller's progress
		/// object.
		/// </summary>
		public void WAMT(TaskProgress progress)
		{
			SAMT = progress;
			YAMT(progress);
			SAMT = TaskProgress.NullTaskProgress;
		}

		public void YAMT(TaskProgress progress)
		{
			SAMT = progress;
			try
			{
				// The run is skipped when VAMT is false; the finally block still updates ZAMT.
				if (!VAMT)
				{
					return;
				}

				if (BAMT == null)
				{
					LAMT = false;
					return;
				}

				BAMT.YG = SAMT;
				BAMT.FG();

				// On abort the cached result is dropped and Status is left untouched, and the
				// finally block leaves ZAMT true.
				if (SAMT != null && SAMT.IsAborting)
				{
					CMG.AT("GeneralisedTCAResult");
					return;
				}

				Status.FZRG(BAMT.RD);
				// Clears LAMT, so later reads report false until BFV sets it again.
				if (BAMT.RD.EHGT)
				{
					LAMT = false;
				}
			}
			finally
			{
				ZAMT = SAMT != null && SAMT.IsAborting;
			}
		}

		public virtual YOM DXV(bool validate, bool mergeNotes, bool session)
		{
			// The cast holds for a BAMT created by this class, which builds an HDD.
			return ((HDD)BAMT).PJ(validate);
		}

		#endregion Private Methods

		#region Non-Public Fields

		private QTD CFD;
		private ActiveConicalFlank MAG;

		[BJV("deltaVAsPercentOfTipToFilletFlankBoundary")]
		private double FFD;

		[BJV("deltaHAsPercentOfFaceWidth")]
		private double XFD;

		[BJV("performVHCheck")]
		private bool AFD;

		protected HGV CMG = new HGV();

		private TaskProgress IFD;
		private bool OFD;
		private HAL DXT;

		private TOU KFD;

		/// <summary>
		/// All three flags start true, which matches the state that KAMT and BFV set on
		/// invalidation.
		/// </summary>
		private bool PFD = true;
		private bool NFD = true;
		private bool VFD = true;

		#endregion Non-Public Fields
	}
}
