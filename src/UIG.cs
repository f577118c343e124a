/*
 * Rates a spiral bevel mesh for single flank scoring, building a DIG rating for each gear and
 * reading most scoring inputs from PKGT. The dynamic factor is chosen from both gears' WBDT
 * values, and the scoring temperature factor from PKGT.BBDT. SLGT and TWGT combine geometry,
 * torque intensity and speed in inch-pound-Fahrenheit units, converting to SI only at the end.
 * UWGT, GWGT and the instantaneous contact width build on each other in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [Description("Gleason Spiral Bevel Mesh Single Flank Rating")]
    public sealed class UIG
        : JIG
    {
        public UIG(RIG parent) : base(parent)
        {
        }

        [NamedObjectList("Gleason Bevel Gear Single Flank Ratings")]
        public IReadOnlyList<DIG> GCGT => DCGT<DIG>();
        /// <summary>
        /// ZKGT and SKGT narrow the base gear ratings to DIG, so a non-DIG value in the base
        /// property makes the getter throw.
        /// </summary>
        public DIG ZKGT
        {
            get => (DIG) base.ZKGT;
            set => base.ZKGT = value;
        }
        public DIG SKGT
        {
            get => (DIG) base.SKGT;
            set => base.SKGT = value;
        }
        /// <summary>
        /// Every gear rating is created as DIG, so the gear passed in must be a QIG or the cast
        /// throws.
        /// </summary>
        protected override JFG HDV(QXG gear) => new DIG((QIG) gear, this);
        [SFL("Allowable Scoring Index", "T<sub>a</sub>",
            MeasurementType.Temperature)]
        public double ILGT => PKGT.ILGT;
        [SFL("Safety Factor Scoring", "L<sub>R</sub>",
            MeasurementType.Number)]
        public double PLGT => PKGT.PLGT;
        [SFL("Rating Standard Name")]
        public override string TDV => "Gleason";
        public override double FMV
        {
            get
            {
                // Unit factor applies only when both gears have WBDT of at least 11 and SKGT's MYO
                // is below the LQG threshold.
                if (Math.Min(ZKGT.IKGT.WBDT, SKGT.IKGT.WBDT) >= 11)
                {
                    if (SKGT.IKGT.MYO < LQG.LYY.AZTT) return UnitDynamicFactor;
                    return AveragedDynamicFactor;
                }
                return FullDynamicFactor;
            }
        }
        private double UnitDynamicFactor => 1;
        /// <summary>
        /// Averages 1 with the full factor, so it always lies between the full factor and 1. With
        /// AAGT about 30.9 (square root about 5.56), full is about 0.707 and averaged about 0.854.
        /// </summary>
        private double AveragedDynamicFactor => .5 * (1 + Math.Sqrt(5.55938126 / (5.55938126 + Math.Sqrt(Math.Abs(AAGT)))));
        private double FullDynamicFactor => Math.Sqrt(5.55938126 / (5.55938126 + Math.Sqrt(Math.Abs(AAGT))));

        protected override double XMV()
        {
            var temp = PKGT.BBDT;
            // At or below 160 °F the factor is 1. Above it, (460 + °F)/620 equals 1 at exactly 160
            // °F, so the two branches meet. For example, 200 °F gives 660/620, about 1.065.
            if (temp <= UnitConversions.FahrenheitToCelsius(160)) return 1;
            return (460 + UnitConversions.CelsiusToFahrenheit(temp)) / 620;
        }

        public double LLGT => PKGT.LLGT;
        public double WLGT => PKGT.WLGT;
        public double YLGT => PKGT.YLGT;
        public double BLGT => PKGT.BLGT;
        public double ZLGT => PKGT.ZLGT;
        [SFL("Temperature Rise At Critical Point Of Contact", "&Delta;T<sub>G</sub>",
            MeasurementType.TemperatureDifference)]
        public double SLGT
        {
            get
            {
                var temp = EWGT/SKGT.XWGT*Math.Sqrt(PKGT.FBGT)*Math.Pow(ScoringTorqueIntensity, 0.75)
                           *(UnitConversions.MicroInchesToMetres(50)/(UnitConversions.MicroInchesToMetres(50)
                                                                      - ZKGT.IKGT.TGB))
                           *Math.Pow(GYGT, 0.6875)*Math.Pow(Math.Abs(UnitConversions
                               .RadiansPerSecondToRPM(ZKGT.IKGT.TTO)), 0.3125);
                return UnitConversions.FahrenheitDeltaToCelsius(temp);
            }
        }

        /// <summary>
        /// Pinion torque in lb·in is scaled by TGUG(YBDT) and ZUTT, then divided by TGUG(PUV) and
        /// the HYGT width in inches.
        /// </summary>
        private double ScoringTorqueIntensity => UnitConversions.NewtonMetreToPoundInch(ZKGT.IKGT.TZO)*OverridableBase<double>.TGUG(PKGT.YBDT)
                               *ZUTT/(OverridableBase<double>.TGUG(PUV)*UnitConversions.MetresToInches(PKGT.HYGT));
        [SFL("Scoring Factor", "X", MeasurementType.NonDimensional)]
        public double TWGT
        {
            get
            {
                // A non-NaN CBGT overrides the computed scoring factor.
                if (!double.IsNaN(PKGT.CBGT)) return PKGT.CBGT;
                var temp = 2.5*PKGT.FBGT/ZKGT.IKGT.SDV.XWGT;
                temp *= Math.Pow(GYGT,0.6875);
                temp *= Math.Sqrt(Math.PI/4)*LLGT*WLGT*YLGT;
                temp /= Math.Sqrt(ZKGT.AWGT/ZKGT.FLGT) + JWGT*Math.Sqrt(SKGT.AWGT/SKGT.FLGT);
                return temp;
            }
        }
        /// <summary>
        /// Result is in inches. DWGT converts it to metres.
        /// </summary>
        public double GWGT => 6*LLGT*UnitConversions.MetresToInches(BLGT)/(Math.PI*PKGT.FBGT)
            *Math.Sqrt(UWGT*OverridableBase<double>.TGUG(PKGT.YBDT)*ZUTT/(OverridableBase<double>.TGUG(PUV)*UnitConversions.MetresToInches(PKGT.HYGT)));
        [SFL("Contact Ellipse Width (Instantaneous)", "b", MeasurementType.Displacement)]
        public double DWGT => UnitConversions.InchesToMetres(GWGT);

        public double UWGT
        {
            get
            {
                // Takes the smaller of the BBO stress ratio and the square of the NBO stress
                // ratio, both in psi. MWGT then reads the result as lb·in.
                var temp = UnitConversions.PascalToPSI(ZKGT.BBO)/ZKGT.WWGT;
                var temp2 = UnitConversions.PascalToPSI(ZKGT.NBO)/ZKGT.YWGT;
                return Math.Min(temp, temp2*temp2);
            }
        }
        [SFL("Assumed Maximum Pinion Torque", "T<sub>PA</sub>",
            MeasurementType.Torque)]
        public double MWGT => UnitConversions.PoundInchToNewtonMetre(UWGT);

        [SFL("Geometry Factor G", MeasurementType.NonDimensional)]
        public double EWGT => PKGT.EWGT;

        [SFL("Thermal Factor", "C<sub>G</sub>", MeasurementType.NonDimensional)]
        public double JWGT => PKGT.JWGT;

        [SFL("Load Factor Scoring", "C<sub>3</sub>", MeasurementType.NonDimensional,
            Shorthand = "Load Factor")]
        public double QWGT => PKGT.QWGT;

        public double RWGT => PKGT.RWGT;


        /// <summary>
        /// KWGT simply repeats RWGT.
        /// </summary>
        public double KWGT => RWGT;
    }
}
