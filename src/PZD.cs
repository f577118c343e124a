/*
 * Builds a finish cutter simulation and copies its tolerance bounds from the rough cutter
 * simulation. EGO may first swap the IYD for one rebuilt through SYD.ONJT. It then creates the
 * instance, runs GKQT<P>, and copies the bounds with SetUpTolerances.
 */
using System;
using System.ComponentModel;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX;

[Description("Finish Cutter Simulation")]
public sealed class PZD : NSD
{
	private static readonly TranslatableString0Parameters roughCutterHasErrors = "Rough Cutter simulation has errors.";

	private PZD(IYD P, JKD TT, FZD GT)
		: base(P, TT, GT, TT.FRET, false)
	{
	}

	public static PZD EGO<P>(DZU a, IYD TT, JKD GT, FZD DT) where P : RSD, new()
	{
		bool flag = typeof(P) == typeof(GSD);
		// This branch runs only for GSD gears when UOO is false. num starts as twice ZNJT and is
		// recomputed unless DHV.GT holds for the rough cutter's UKQT.
		if (flag && !TT.UOO)
		{
			double num = a.ZNJT * 2.0;
			if (!DHV.GT(GT.WJET.UKQT))
			{
				Proflare cutterSpec = GT.WJET.UKQT.BEQT;
				GSM cutterSection = cutterSpec.MainProfile;
				double operationLimit = GT.ERET;
				// An internal gear's involute ends at the root on its outer radius, signed as its diameters are.
				double cutterLimit = cutterSpec.IsInternal ? -cutterSpec.KE : cutterSpec.QE;
				double x = (double)a.ZBV * cutterSection.ER.XEY;
				// The range runs from ZBV times the main profile's ER.XEY up to the larger of the
				// cutter and operation limits. If ZNJT lies strictly inside, YDL is used;
				// otherwise num is twice the range's middle.
				DoubleRange doubleRange = new DoubleRange(x, Math.Max(cutterLimit, operationLimit));
				if (doubleRange.ContainsStrictly(a.ZNJT))
				{
					num = a.YDL;
				}
				else
				{
					num = doubleRange.Middle * 2.0;
				}
			}
			double adjustedValue = GT.ERET + OverridableBase<double>.TGUG(DT.AEJT.RCXT.GZTT) / 2.0 * CGM.IG(DT);
			// The cast throws InvalidCastException when TT is not an SYD.
			TT = ((SYD)TT).ONJT(DT, adjustedValue, num);
		}
		PZD pZD = new PZD(TT, GT, DT);
		NSD roughCutter = pZD.LHET.WJET;
		pZD.GKQT<P>();
		pZD.SetUpTolerances(roughCutter, a);
		return pZD;
	}

	private void SetUpTolerances(NSD source, DZU gear)
	{
		HSD minimum = this.FKQT(MQL.UNV, ToleranceExtents.Minimum);
		HSD average = this.FKQT(MQL.FPV, ToleranceExtents.Average);
		HSD maximum = this.FKQT(MQL.MNV, ToleranceExtents.Maximum);
		HSD nominal = this.FKQT(MQL.FPV, ToleranceExtents.Nominal);
		// The pairings cross over: DKQT takes source.MKQT, MKQT takes source.DKQT, and JKQT and
		// RKQT swap likewise. EKQT gets its own Maximum HSD instead of the shared one.
		DKQT.DUQT(gear, this, testOnly: false, source.MKQT, minimum);
		UKQT.DUQT(gear, this, testOnly: false, source.UKQT, average);
		MKQT.DUQT(gear, this, testOnly: false, source.DKQT, maximum);
		JKQT.JTQT(gear, this, testOnly: false, source.RKQT, minimum);
		QKQT.JTQT(gear, this, testOnly: false, source.QKQT, average);
		RKQT.JTQT(gear, this, testOnly: false, source.JKQT, maximum);
		EKQT.DUQT(gear, this, testOnly: false, source.EKQT, this.FKQT(MQL.MNV, ToleranceExtents.Maximum));
		KKQT.DUQT(gear, this, testOnly: false, source.KKQT, nominal);
		CKQT.JTQT(gear, this, testOnly: false, source.CKQT, nominal);
	}

	protected override void updateStatus(HAL status)
	{
		// When the rough cutter reports errors, only that message is added and the base checks are
		// skipped.
		if (WJET.Status.EHGT)
		{
			PXL.ET(status, roughCutterHasErrors);
		}
		else
		{
			base.updateStatus(status);
		}
	}
}
