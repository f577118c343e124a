/*
 * Forms the base of a conical gear's micro geometry config, owning the flank measurement border,
 * turning any border change into LTV and adding a status message when the border is invalid for
 * the gear. Disposal and the IOO reset both dispose the project-level manufactured geometry held
 * in Cache before the base class runs.
 */
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
	[Description("Conical Gear Micro Geometry Config Base")]
	public abstract class QTD : TKG
	{
		protected QTD(RNU gear, OTD parent)
			: base(gear, parent)
		{
			// An edit made inside the border object must also invalidate this config, not only
			// replacement through the setter, which moves this handler to the new border.
			DAMT.MeasurementBorderChanged += LTV;
		}

		#region Public Properties

		public RNU MFW
		{
			get
			{
				return (RNU)base.MFW;
			}
		}

		[ExpandableProperty("Flank Measurement Border")]
		public TDD DAMT
		{
			get
			{
				return MFD;
			}
			set
			{
				// The value must not be null, because the handler is attached to it right away.
				MFD.MeasurementBorderChanged -= LTV;
				MFD = value;
				MFD.MeasurementBorderChanged += LTV;
				LTV();
			}
		}

		#endregion Public Properties

		#region Non-Public Methods

		protected override void updateStatus(HAL status)
		{
			base.updateStatus(status);

			// The message is formatted with this config's Name in place of {0}.
			if (!DAMT.ValidMeasurementBorders(MFW.QTGT))
			{
				status.JT(EFD, Name);
			}
		}

		#endregion Non-Public Methods

		#region Non-Public Fields

		[ParameterDescription("Name")]
		private static readonly TranslatableString1Parameter EFD = "Measurement Border for {0} is less than 0.6mm at tip or root";

		[BJV("_flankMeasurementBorder")]
		private TDD MFD = new TDD
		{
			PercentOfFaceWidthAtToe = 0.1,
			PercentOfFaceWidthAtHeel = 0.1,
			PercentOfWorkingDepthAtTip = 0.05,
			PercentOfWorkingDepthAtRoot = 0.05
		};

		#endregion Non-Public Fields

		#region IDisposable Members

		public override void Dispose()
		{
			GAMT();
			base.Dispose();
		}

		private void GAMT()
		{
			// Only a geometry object already in the cache is disposed, and nothing is built if the
			// key is absent.
			if (Cache.WT("ManufacturedGeometry", out object cachedProjectLevelGeometry))
			{
				((COM)cachedProjectLevelGeometry).Dispose();
			}
		}

		#endregion IDisposable Members

		#region ReportableProperty Members

		public override void IOO()
		{
			GAMT();
			base.IOO();
		}

		protected override void YGO(XmlElement element)
		{
			// Base data is read before HRV.UG processes this class's own tagged fields, such as
			// the border.
			base.YGO(element);
			HRV.UG(element, this);
		}

		#endregion ReportableProperty Members

		#region Properties (Abstract)

		public abstract IPU VFV
		{
			get;
		}

		#endregion Properties (Abstract)
	}
}
