using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;

namespace CALLEMEX
{
	[Description("ISO 6336 1996 Gear Single Flank Rating")]
	public class IBG : DBG
	{
		public IBG(FBG P, PBG TT) : base(P, TT) { }

		public new PBG FUV
		{
			get => (PBG)base.FUV;
			set => base.FUV = value;
		}

		// Z_W (ISO 6336-2:1996): 1.2 - (HB - 130) / 1700 for the softer gear of a pair, HB limited
		// to 130..470; 1 for the harder gear.
		protected override double NKV()
		{
			double hardness = Material.RADG;
			if (!(hardness < FUV.OTGT(this).Material.RADG))
				return 1;
			hardness = Math.Max(130, Math.Min(470, hardness));
			return 1.2 - (hardness - 130) / 1700;
		}

		// The derating of the material's curve: at its knee the reference values Z_L Z_V Z_R Z_W Z_X
		// (contact), Y_δrelT Y_RrelT Y_X (bending); over its static region the static values; the
		// curve takes them log-log in between, as each factor is taken at the flank's cycles
		// (ISO 6336-2, -3:1996).
		protected override double FailureProbability(FailureModes P)
		{
			switch (P)
			{
				case FailureModes.ContactStrength:
					return GHMT * EHMT * UHMT * DFDT * KHMT;
				case FailureModes.StaticContact:
					return THMT * DHMT * MHMT * DFDT * RHMT;
				case FailureModes.StaticBending:
					return ARV * BSUT * SSUT;
				default:
					return OSUT * YSUT * ZSUT;
			}
		}

		// σ_F0 per unit tangential load: Y_F Y_S Y_β / (b m_n) (ISO 6336-3:1996).
		protected override double HKV => HHMT;

		[SFL("Nominal Tooth Root Stress", "&sigma;<sub>F0</sub>", MeasurementType.Stress)]
		[Category("Bending")]
		public override double SRV => FUV.KDUT * HKV;
	}
}
