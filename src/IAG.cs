using System;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// KN 3030 single flank rating of a Klingelnberg cyclo-palloid spiral bevel mesh. As the hypoid
    /// rating (AAG), but without offset: pinion and wheel have the same spiral angle, so there is no
    /// lengthwise sliding at the pitch point, and scuffing comes from the depthwise sliding at the
    /// pinion tip, taken on the virtual cylindrical gears.
    /// </summary>
    [System.ComponentModel.Description("Klingelnberg Cyclo-Palloid Spiral Bevel Mesh Single Flank Rating")]
    public sealed class IAG : CAG
    {
        public IAG(OAG P) : base(P) { }

        [System.ComponentModel.Description("See KN 3030 Section 10")]
        [SFL("Dynamic Factor", "K<sub>V</sub>", MeasurementType.Unknown)]
        public override double PUV => 1;

        [System.ComponentModel.Description("See KN 3030 Section 10")]
        [SFL("Load Distribution Factor (Transverse)", "K<sub>&alpha;</sub>", MeasurementType.Unknown)]
        public override double NUV => 1;

        /// <summary>
        /// C2 of the flash temperature: 1.5 for bevel gears (1.8 for hypoid gears).
        /// </summary>
        [SFL("Relating Factor for the Thermal Flash Temperature", "C<sub>2</sub>", MeasurementType.Unknown)]
        public override double SUV => 1.5;

        public override double LUV => 40000;

        // Normal pressure angle and base helix angle of the virtual cylindrical gears.
        private double NormalPressureAngle => ZKGT.IKGT.VirtualGear.QSGT;

        private double BaseHelixAngle => ZKGT.IKGT.VirtualGear.XSGT;

        /// <summary>
        /// Sum of the tangential speeds at the pitch point in the transverse section of the virtual
        /// cylindrical gears, 2 v<sub>mt</sub> sin α<sub>vt</sub>; with no offset there is no
        /// lengthwise part.
        /// </summary>
        [SFL("Tangential Speed Sum", "v<sub>&Sigma;C</sub>", MeasurementType.SurfaceSpeed)]
        [System.ComponentModel.Description("Sum of Tangential Speeds at Pitch Point")]
        public override double YUV => 2 * DoubleRange.Clip(ZKGT.IUV, 1, 50) * Math.Sin(ZKGT.IKGT.WOGT);

        /// <summary>
        /// Relative radius of curvature in the normal section at a point of the path of contact g
        /// from the pitch point towards the pinion tip: ρ<sub>1</sub> ρ<sub>2</sub> /
        /// (ρ<sub>1</sub> + ρ<sub>2</sub>) / cos β<sub>vb</sub>, ρ the transverse radii of the
        /// virtual cylindrical gears there.
        /// </summary>
        private double RelativeCurvatureRadius(double fromPitchPoint)
        {
            double pinion = PinionCurvatureRadius(fromPitchPoint);
            double wheel = WheelCurvatureRadius(fromPitchPoint);
            return pinion * wheel / ((pinion + wheel) * Math.Cos(BaseHelixAngle));
        }

        private double PinionCurvatureRadius(double fromPitchPoint) => 0.5 * ZKGT.IKGT.POGT * Math.Sin(ZKGT.IKGT.WOGT) + fromPitchPoint;

        private double WheelCurvatureRadius(double fromPitchPoint) => 0.5 * SKGT.IKGT.POGT * Math.Sin(ZKGT.IKGT.WOGT) - fromPitchPoint;

        [System.ComponentModel.Description("Substitute Radius of Curvature at Pitch Point in Normal Section")]
        [SFL("Curvature Radius", "&sigmaf;<sub>Cn</sub>", MeasurementType.Length)]
        public override double BUV => RelativeCurvatureRadius(0);

        /// <summary>
        /// Mean coefficient of friction (ISO TR 13989 form): 0.045 (w<sub>t</sub> K<sub>A</sub>
        /// K<sub>V</sub> / (v<sub>&Sigma;C</sub> ρ<sub>C</sub>))<sup>0.2</sup>
        /// η<sup>-0.05</sup> X<sub>R</sub>, the line load no less than 150 N/mm and the friction
        /// no more than 0.2, as in the hypoid rating.
        /// </summary>
        [System.ComponentModel.Description("Mean Coefficient Of Friction for Scuffing")]
        [SFL("Friction Coefficient", "&mu;<sub>B</sub>", MeasurementType.Unknown)]
        public override double WUV
        {
            get
            {
                double lineLoad = Math.Max(QPGT / PKGT.UVGT, 150000);
                double friction = 0.045 * Math.Pow(VXTT * PUV * lineLoad * 0.001 / (YUV * BUV * 1000), 0.2)
                    * (OKV / Math.Pow(WNGT * 1000, 0.05));
                return Math.Min(friction, 0.2);
            }
        }

        /// <summary>
        /// Geometry factor at the pinion tip, by Blok's flash temperature: the sliding speed over
        /// the sum of the square roots of the rolling speeds, over the square root of the relative
        /// radius of curvature (mm) there, (√(v<sub>1</sub>/v) − √(v<sub>2</sub>/v)) / √ρ; on the
        /// virtual cylindrical gears v<sub>i</sub>/v = 2ρ<sub>i</sub>/d<sub>vi</sub>.
        /// </summary>
        [SFL("Geometry Factor", "X<sub>G</sub>", MeasurementType.Unknown)]
        [System.ComponentModel.Description("Takes into account the Hertzian pressure and the sliding speed at the pinion tooth tip")]
        public override double VUV
        {
            get
            {
                double tip = ZKGT.IKGT.YOGT;
                double pinionSpeed = 2 * PinionCurvatureRadius(tip) / ZKGT.IKGT.POGT;
                double wheelSpeed = 2 * WheelCurvatureRadius(tip) / SKGT.IKGT.POGT;
                return Math.Abs(Math.Sqrt(pinionSpeed) - Math.Sqrt(wheelSpeed)) / Math.Sqrt(RelativeCurvatureRadius(tip) * 1000);
            }
        }

        /// <summary>
        /// Contact ratio factor (DIN 3990-4), from the addendum contact ratios ε<sub>1</sub>,
        /// ε<sub>2</sub> of the virtual cylindrical gears and their sum ε<sub>α</sub>.
        /// </summary>
        [SFL("Contact Ratio Factor (Scuffing)", "X<sub>&epsilon;</sub>", MeasurementType.Unknown)]
        [System.ComponentModel.Description("Used for converting the local thermal flash temperature when the tip contact ratio is 1 to the mean thermal temperature for the actual tip contact ratio")]
        public override double OUV
        {
            get
            {
                double e1 = ZKGT.IKGT.ZOGT;
                double e2 = SKGT.IKGT.ZOGT;
                double total = e1 + e2;
                double factor = 1.0 / (2 * total * e1);
                if (total < 1)
                {
                    return factor * (e1 * e1 + e2 * e2);
                }
                if (total < 2)
                {
                    if (e1 < 1 && e2 < 1)
                    {
                        return factor * (0.7 * (e1 * e1 + e2 * e2) - 0.22 * total + 0.52 - 0.6 * e1 * e2);
                    }
                    if (e1 >= 1 && e2 < 1)
                    {
                        return factor * (0.18 * e1 * e1 + 0.7 * e2 * e2 + 0.82 * e1 - 0.52 * e2 - 0.3 * e1 * e2);
                    }
                    return factor * (0.7 * e1 * e1 + 0.18 * e2 * e2 - 0.52 * e1 + 0.82 * e2 - 0.3 * e1 * e2);
                }
                if (e1 >= e2)
                {
                    return factor * (0.44 * e1 * e1 + 0.59 * e2 * e2 + 0.3 * e1 - 0.3 * e2 - 0.15 * e1 * e2);
                }
                return factor * (0.59 * e1 * e1 + 0.44 * e2 * e2 - 0.3 * e1 + 0.3 * e2 - 0.15 * e1 * e2);
            }
        }

        /// <summary>
        /// Integral flash temperature, as the hypoid rating: 110 μ √(K F<sub>mt</sub> /
        /// (cos β<sub>m</sub> cos α<sub>n</sub>)) √v<sub>mt1</sub> X<sub>ε</sub> X<sub>G</sub> /
        /// (X<sub>Q</sub> X<sub>Ca</sub>).
        /// </summary>
        [SFL("Integral Flash Temperature", "&Theta;<sub>fla int</sub>", MeasurementType.Temperature)]
        public override double ZUV
        {
            get
            {
                double factors = OUV * VUV / (LNGT * YRV);
                double load = VXTT * PUV * SPGT * NUV;
                return 110 * Math.Sqrt(load * QPGT / (Math.Cos(SKGT.IKGT.KDL) * Math.Cos(NormalPressureAngle))) * Math.Sqrt(ZKGT.IUV) * factors * WUV;
            }
        }
    }
}
