using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	[Description("ISO 6336 2006 Gear Single Flank Rating")]
	public class OBG : DBG
	{
		List<ZYG> flankFractureAnalyses;

		public OBG(FBG P, LBG TT) : base(P, TT) { }

		public new LBG FUV
		{
			get => (LBG)base.FUV;
			set => base.FUV = value;
		}

		// Z_W (ISO 6336-2:2006): only the softer gear of a pair, HB limited to 130..470, with the
		// equivalent roughness R_zH of the mesh (3..16 um).
		protected override double NKV()
		{
			double hardness = Material.RADG;
			if (!(hardness < FUV.OTGT(this).Material.RADG))
				return 1;
			hardness = Math.Max(130, Math.Min(470, hardness));
			double roughness = Math.Max(3, Math.Min(16, FUV.GJMT * 1e6));
			return (1.2 - (hardness - 130) / 1700) * Math.Pow(3 / roughness, 0.15);
		}

		// The derating of the material's curve: at its knee the reference values Z_L Z_V Z_R Z_W Z_X
		// (contact), Y_δrelT Y_RrelT Y_X (bending); over its static region the static values; the
		// curve takes them log-log in between, as each factor is taken at the flank's cycles
		// (ISO 6336-2, -3:2006).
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

		// Y_B (ISO 6336-3:2006): 1.6 ln(2.242 h/s_R) for external gears with s_R/h below 1.2,
		// 1.15 ln(8.324 m_n/s_R) for internal gears with s_R/m_n below 3.5; otherwise 1.
		[SFL("Rim Thickness Factor", "Y<sub>B</sub>", MeasurementType.MechanicalStressFactors)]
		public double RYBT
		{
			get
			{
				double rim = Math.Abs(DTUT);
				if (double.IsNaN(rim) || rim <= 0)
					return 1;
				if (AGY)
					return rim / UBO >= 3.5 ? 1 : 1.15 * Math.Log(8.324 * UBO / rim);
				double depth = Math.Abs(HWO - TWO) / 2;
				return rim / depth >= 1.2 ? 1 : 1.6 * Math.Log(2.242 * depth / rim);
			}
		}

		// σ_F0 per unit tangential load: Y_F Y_S Y_β Y_B Y_DT / (b m_n) (ISO 6336-3:2006).
		protected override double HKV => HHMT * RYBT * FUV.DJMT;

		[SFL("Nominal Tooth Root Stress", "&sigma;<sub>F0</sub>", MeasurementType.Stress)]
		[Category("Bending")]
		public override double SRV => FUV.KDUT * HKV;

		// Tooth flank fracture (ISO/TS 6336-4) at each contact point of the line of action.
		public IReadOnlyList<ZYG> KYBT
		{
			get
			{
				if (flankFractureAnalyses == null)
					flankFractureAnalyses = IKGT.SBUT == null
						? new List<ZYG>()
						: EVG.XT(PLG.LYY.NEUT).Select(point => new ZYG(IKGT.SBUT, this, point)).ToList();
				return flankFractureAnalyses;
			}
		}

		[SFL("Maximum Material Exposure", "A<sub>FF</sub>", MeasurementType.Unitless)]
		public double JZUT => KYBT.Count == 0 ? double.NaN : KYBT.Max(analysis => analysis.JZUT);
	}
}
