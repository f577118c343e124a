namespace CALLEMEX
{
	using System.Linq;
	using CALLEMEX.Gears.GearDesigns.Bevel;
	using CALLEMEX.Materials;
	using CALLEMEX.Utility.Translation;

	/// <summary>
	/// Represents an Hypoid or Bevel Gear ratings, according to the AGMA Standards.
	/// </summary>
	[System.ComponentModel.Description("AGMA Gleason Conical Gear Set Rating")]
	public abstract class HVG : XOG
	{
		#region Fields

		private static readonly TranslatableString0Parameters misalignmentMethodNotSupported =
			(TranslatableString0Parameters)"The AGMA Rating Standard includes no option to calculate the Load Distribution Factor from the misalignment.";

		private static readonly TranslatableString0Parameters automotiveMountingNotSupported =
			(TranslatableString0Parameters)("The current Load Distribution Factor Method is 'Determined From Application and Mounting', The Gleason" +
											" Rating Standard includes no recommendation for an automotive application including two non-straddle mounted gears.");

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Create a new instance of the <see cref="HVG"/> class.
		/// </summary>
		/// <param name="P">The <see cref="LNU"/> associated with this GearSetRating.</param>
		/// <param name="TT">The <see cref="LDU"/> associated with this GearSetRating.</param>
		protected HVG(LNU P, LDU TT) : base(P, TT)
		{
		}

		protected HVG(LNU P, LDU TT, OverrideRatingMethods GT) : base(P, TT, GT)
		{
		}

		protected HVG(System.Xml.XmlElement P, LNU TT) : base(P, TT)
		{
		}

		#endregion Constructors

		#region Methods

		/// <inheritdoc />
		protected override void updateStatus(HAL status)
		{
			// The load distribution warnings are added to the status before the base class updates
			// it.
			checkLoadDistributionFactorMethods(status);
			base.updateStatus(status);
		}

		private void checkLoadDistributionFactorMethods(HAL status)
		{
			foreach (AGMAGleasonConicalGearMeshDesign mesh in ((DCU)MFW).JTGT)
			{
				// Each mesh is checked on its own, so this warning is added once for every mesh
				// that meets all five conditions.
				if (!LBDT && VBDT && mesh.LoadDistributionFactorMethodIndependent == CALLEMEX.Gears.GearDesigns.Conical.LoadDistributionFactorMethods.FromTable &&
					MFW.CDGT.TEB.TCUT == TransmissionApplications.Automotive && mesh.QBGT == 0)
				{
					status.ET(automotiveMountingNotSupported);
				}

				// Unlike the automotive check, this one ignores LBDT and depends only on VBDT and
				// the mesh's method.
				if (!VBDT && mesh.LoadDistributionFactorMethodIndependent == CALLEMEX.Gears.GearDesigns.Conical.LoadDistributionFactorMethods.FromMisalignment)
				{
					status.ET(misalignmentMethodNotSupported);
				}
			}
		}

		public bool VZDT
		{
			get
			{
				// True if either bending failure mode is selected. ZJG.P is called once for each
				// mode that gets tested.
				return ZJG.P(this).Contains(FailureModes.BendingFatigue) ||
						ZJG.P(this).Contains(FailureModes.StaticBending);
			}
		}

		public bool LZDT
		{
			get
			{
				return ZJG.P(this).Contains(FailureModes.MicroPitting) ||
						ZJG.P(this).Contains(FailureModes.ContactFatigue);
			}
		}

		#endregion Methods

		#region Properties
		public new AGMAGleasonConicalGearSetDesign MFW
		{
			get
			{
				// Throws InvalidCastException if the base MFW is not a AGMAGleasonConicalGearSetDesign.
				return (AGMAGleasonConicalGearSetDesign)base.MFW;
			}
		}
		public new System.Collections.Generic.IReadOnlyList<SOG> JTGT
		{
			get
			{
				// Builds a new list on every call, so changes to the result never reach the base
				// list. Cast throws if any element is not a SOG.
				return base.JTGT.Cast<SOG>().ToList();
			}
		}
		public new System.Collections.Generic.IReadOnlyList<BOG> NTGT
		{
			get
			{
				return base.NTGT.Cast<BOG>().ToList();
			}
		}

		private readonly CALLEMEX.Utility.Property.Overridable<double> bendingSizeFactor = new CALLEMEX.Utility.Property.Overridable<double>();

		private readonly CALLEMEX.Utility.Property.Overridable<double> contactSizeFactor = new CALLEMEX.Utility.Property.Overridable<double>();

		/// <summary>
		/// Size factor for bending, AGMA 2003: 0.4867 + 0.008339 m<sub>et</sub> (m<sub>et</sub> in mm, 1.6 to 50), 0.5 below 1.6 mm.
		/// </summary>
		public CALLEMEX.Utility.Property.Overridable<double> HLGT
		{
			get
			{
				double module = ((XOG)this).MFW.GBO * 1000;
				bendingSizeFactor.SetCalculatedValue(module < 1.6 ? 0.5 : 0.4867 + 0.008339 * System.Math.Min(module, 50));
				return bendingSizeFactor;
			}
		}

		/// <summary>
		/// Size factor for pitting, AGMA 2003: 0.00492 b + 0.4375 (b in mm, 12.7 to 114.3), 0.5 below and 1 above.
		/// </summary>
		public CALLEMEX.Utility.Property.Overridable<double> TLGT
		{
			get
			{
				double faceWidth = ((XOG)this).MFW.DAGT.JRV * 1000;
				contactSizeFactor.SetCalculatedValue(faceWidth < 12.7 ? 0.5 : faceWidth > 114.3 ? 1 : 0.00492 * faceWidth + 0.4375);
				return contactSizeFactor;
			}
		}

		#endregion Properties
	}
}
