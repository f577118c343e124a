/*
 * Specializes the IBG rating with two property overrides. XRV returns a fixed four-point UZP table
 * when FYUT matches material class 10 and SKV is true. ARV returns a linear function of NPGT for
 * class 10. In every other case, both properties defer to the base class.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System;

namespace CALLEMEX
{
    [System.ComponentModel.Description("DIN 3990 Gear Single Flank Rating")]
    public sealed class HWG : IBG
    {
        public HWG(FBG P, UWG TT) : base(P, TT)
        {

        }

        protected override TBP XRV
        {
            get
            {
                // Both conditions must hold; a class 10 material with SKV false still gets
                // base.XRV.
                if (FYUT.ZKV(Materials.ISOMaterialClasses.Class10) && FYUT.SKV)
                    return new TBP(new UZP[]
          {
          new UZP(300000000, 8.33e-05),
          new UZP(400000000, 4.45e-05),
          new UZP(500000000, 2.81e-05),
          new UZP(600000000, 1.94e-05),
          });
                else
                    return base.XRV;
            }
        }

        [System.ComponentModel.Description("A value of 1 will be shown when using a Custom SN Curve and the 'Apply Derating Factors to Custom SN Curve' on the gear's material is deselected.")]
        [SFL("Relative Notch Sensitivity Factor for Static Stress", MeasurementType.Unitless)]
        public override double ARV
        {
            get
            {
                // A false HasRangeFactorsBending or a NaN DJV yields 1 before any material check.
                if (!HasRangeFactorsBending)
                    return 1;
                if (double.IsNaN(DJV))
                    return 1;

                // Example: NPGT = 1 gives 0.07 + 0.86 = 0.93, and base.ARV is never consulted for
                // class 10.
                if (FYUT.ZKV(Materials.ISOMaterialClasses.Class10))
                    return 0.07 * NPGT + 0.86;
                return base.ARV;
            }
        }
    }
}
