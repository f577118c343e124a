using System;
using System.ComponentModel;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// The ISO1328 accuracy grade calculator for cylindrical gears
    /// </summary>
    [Description("ISO 1328 Accuracy Grader")]
    public sealed class AMM : HMM
    {
        /// <summary>Initializes a new instance of the <see cref="AMM"/> class.</summary>
        /// <param name="P">The iso formulaes to utilise</param>
        public AMM(JMM P) : base(P)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AMM"/> class.
        /// </summary>
        /// <param name="P">The iso data to utilise</param>
        /// <param name="TT">The calculated error in mm</param>
        public AMM(JMM P, double TT) : base(P, TT)
        {
        }

        /// <summary>The list of module range limits in mm</summary>
        private static readonly LBP moduleLimits = new LBP(new double[] { 0.5, 2.0, 3.5, 6.0, 10.0, 16.0, 25.0, 40.0, 70.0 });

        /// <summary>Gets the ISO accuracy grades.</summary>
        private IMM Grades
        {
            get
            {
                // The cast throws if FU.QRV holds any grade type other than IMM.
                return (IMM)FU.QRV;
            }
        }

        /// <summary>Gets the module in mm.</summary>
        private double Module
        {
            get
            {
                if (UsePreferredValues)
                {
                    // The module is snapped to a value from moduleLimits only when module,
                    // diameter and face width all pass the range check.
                    return moduleLimits.GT(XU);
                }
                return XU;
            }
        }

        private int? sectorPitches;

        /// <summary>
        /// The number of pitches k of the sector over which the cumulative pitch deviation is
        /// taken: z/8 (at least 2) unless given.
        /// </summary>
        public int GD
        {
            get => sectorPitches ?? Math.Max(2, (int)Math.Round(AU * Math.Cos(FU.MBO) / XU / 8));
            set => sectorPitches = value;
        }

        /// <summary>The list of reference diameter range limits in mm</summary>
        private static readonly LBP diameterLimits = new LBP(new double[] { 5.0, 20.0, 50.0, 125.0, 280.0, 560.0, 1000.0, 1600.0, 2500.0, 4000.0, 6000.0, 8000.0, 10000.0 });

        /// <summary>The list of face width range limits in mm</summary>
        private static readonly LBP faceWidthLimits = new LBP(new double[] { 4.0, 10.0, 20.0, 40.0, 80.0, 160.0, 250.0, 400.0, 650.0, 1000.0 });

        /// <summary>Gets the reference diameter in mm.</summary>
        private double Diameter
        {
            get
            {
                double diameter = Math.Abs(CGM.RT(FU));
                if (UsePreferredValues)
                {
                    // CGM.RT gives metres, and the value is converted to mm before the lookup,
                    // because the limits are in mm.
                    return diameterLimits.GT(diameter * 1000.0);
                }
                return diameter * 1000.0;
            }
        }

        /// <summary>Gets the face width in mm.</summary>
        public double HM
        {
            get
            {
                if (UsePreferredValues)
                {
                    // Rounding to 6 places before scaling to mm removes floating-point noise, so
                    // an exact limit such as 0.04 m does not land just beside 40 mm.
                    return faceWidthLimits.GT(Math.Round(IU, 6) * 1000.0);
                }
                return IU * 1000.0;
            }
        }

        /// <summary>The list of preferred accuracy grade diameters in mm</summary>
        private static LBP preferredDiameters = new LBP(new double[] { 5.0, 20.0, 50.0, 125.0, 280.0, 560.0, 1000.0 });

        /// <summary>Gets a value indicating whether the module, diameter and face width are of preferred values</summary>
        private bool UsePreferredValues
        {
            get
            {
                // When WU is set, actual values are always used and no snapping happens.
                if (WU)
                {
                    return false;
                }
                // All three checks must pass; if any one fails, all three inputs are used
                // unsnapped.
                bool result = moduleLimits.MT(XU) && diameterLimits.MT(Math.Abs(CGM.RT(FU)) * 1000.0) && faceWidthLimits.MT(IU * 1000.0);
                return result;
            }
        }

        /// <summary>The list of h values mm</summary>
        private static LBP heightValues = new LBP(new double[] { 0.2, 0.5, 0.8, 1.0, 1.5, 2.5, 4.0, 6.0, 10.0 });

        /// <summary>Rounds the result to iso tenth micrometers avoiding the likelyhood that midpoints will not round the way a user would expect.</summary>
        /// <param name="P">The result to round</param>
        /// <returns>The rounded result</returns>
        private double RoundToIso(double P)
        {
            // Values above 1E-05 m are rounded to 1 µm; smaller values are rounded to 0.5 µm. For
            // example, 4.26E-06 × 2 = 8.52E-06, which rounds to 9E-06, and halving gives 4.5E-06.
            if (P > 1E-05)
            {
                return Math.Round(P, 6, MidpointRounding.AwayFromZero);
            }
            return Math.Round(P * 2.0, 6, MidpointRounding.AwayFromZero) / 2.0;
        }


        /// <summary>
        /// Calculates the tooth to tooth pitch deviation.
        /// </summary>
        /// <value>The tooth to tooth pitch deviation in mm.</value>
        public override double BT
        {
            get
            {
                // The formula works in µm with module and diameter in mm. For example, with m = 2
                // and d = 50: 3.2√2 + 0.22√50 + 0.7 ≈ 4.53 + 1.56 + 0.7 = 6.78 µm.
                double deviation = 3.2 * Math.Sqrt(Module) + 0.22 * Math.Sqrt(Diameter) + 0.7;
                return deviation * 1E-06;
            }
        }

        /// <summary>
        /// Calculates the tooth to tooth symmetric pitch deviation.
        /// </summary>
        /// <value>The symmetric tooth to tooth pitch deviation in mm.</value>
        public override double ZT
        {
            get
            {
                double deviation = 0.1 * Math.Sqrt(Diameter) + 0.63 * Math.Sqrt(HM) + 4.2;
                return deviation * 1E-06;
            }
        }

        /// <summary>
        /// Calculates the the deviation of the pitch between two flanks of a tooth
        /// </summary>
        /// <value>The pitch deviation in mm.</value>
        public override double ST
        {
            get
            {
                double deviation = 0.3 * (Module + 0.4 * Math.Sqrt(Diameter)) + 4.0;
                return deviation * 1E-06;
            }
        }

        /// <summary>
        /// Calculates the cumulative pitch deviation.
        /// </summary>
        /// <value>The cumulative pitch deviation in mm.</value>
        public override double TG
        {
            get
            {
                // ST is turned back into µm before the addition. If GD is below 1, the square root
                // is taken of a negative number and gives NaN.
                double deviation = ST * 1000000.0 + 1.6 * Math.Sqrt((double)((GD - 1)) * Module);
                return deviation * 1E-06;
            }
        }

        /// <summary>
        /// Calculates the total cumulative pitch deviation.
        /// </summary>
        /// <value>The total cumulative pitch deviation in mm.</value>
        public override double HG
        {
            get
            {
                double deviation = 0.3 * Module + 1.25 * Math.Sqrt(Diameter) + 7.0;
                return deviation * 1E-06;
            }
        }

        /// <summary>
        /// Calculates the assessable profile slope deviation Hf_alpha1.
        /// </summary>
        /// <value>The assessable profile slope deviation in mm.</value>
        public override double DG
        {
            get
            {
                double deviation = 2.5 * Math.Sqrt(Module) + 0.17 * Math.Sqrt(Diameter) + 0.5;
                return deviation * 1E-06;
            }
        }

        /// <summary>
        /// Calculates the assessable profile slope deviation Hf_alpha2.
        /// </summary>
        /// <value>The assessable profile slope deviation in mm.</value>
        public override double UG
        {
            get
            {
                double deviation = 2.0 * Math.Sqrt(Module) + 0.14 * Math.Sqrt(Diameter) + 0.5;
                return deviation * 1E-06;
            }
        }

        /// <summary>
        /// Calculates the assessable helix slope deviation Hf_beta1.
        /// </summary>
        /// <value>The assessable helix slope deviation in mm.</value>
        public override double EG
        {
            get
            {
                double deviation = 0.07 * Math.Sqrt(Diameter) + 0.45 * Math.Sqrt(HM) + 3.0;
                return deviation * 1E-06;
            }
        }

        /// <summary>
        /// Calculates the assessable helix slope deviation Hf_H.
        /// </summary>
        /// <value>The assessable helix slope deviation in mm.</value>
        public override double JG
        {
            get
            {
                // The helix slope base value is identical to EG, so changing EG changes JG and GM
                // as well.
                return EG;
            }
        }

        /// <summary>
        /// The cumulative pitch deviation
        /// </summary>
        /// <value>Quality grade Fpk value</value>
        [Description("Calculated according to Clause 6.5 of ISO 1328-1:1995(E)")]
        public override double WT
        {
            get
            {
                // This cumulative value scales ZT by the helix grade, not the pitch grade.
                double deviation = ZT * CMM.OU(Grades.JXL);
                return KG(deviation);
            }
        }

        /// <summary>
        /// The single pitch deviation
        /// </summary>
        /// <value>Quality grade fpt value</value>
        [Description("Calculated according to Clause 6.4 of ISO 1328-1:1995(E)")]
        public override double LT
        {
            get
            {
                // This scales BT by the profile (EXL) grade.
                double deviation = BT * CMM.OU(Grades.EXL);
                return KG(deviation);
            }
        }

        /// <summary>
        /// The single pitch deviation
        /// </summary>
        /// <value>Quality grade fpt value</value>
        [Description("Calculated according to Clause 6.1 of ISO 1328-1:1995(E)")]
        public override double KT
        {
            get
            {
                double deviation = ST * CMM.OU(Grades.QXL);
                return KG(deviation);
            }
        }

        /// <summary>
        /// Cumulative Pitch Deviation
        /// </summary>
        /// <value>Quality grade Fpk value</value>
        [Description("Calculated according to Clause 6.2 of ISO 1328-1:1995(E)")]
        [SFL("Cumulative Pitch Deviation", "F<sub>pk</sub>", MeasurementType.Length, new UVL[]
        {

        })]
        public override double YT
        {
            get
            {
                double deviation = TG * CMM.OU(Grades.QXL);
                return KG(deviation);
            }
        }

        /// <summary>
        /// Total Cumulative Pitch Deviation
        /// </summary>
        /// <value>Quality grade Fp value</value>
        [Description("Calculated according to Clause 6.3 of ISO 1328-1:1995(E)")]
        [SFL("Total Cumulative Pitch Deviation", "F<sub>p</sub>", MeasurementType.Length, new UVL[]
        {

        })]
        public override double IT
        {
            get
            {
                double deviation = HG * CMM.OU(Grades.QXL);
                return KG(deviation);
            }
        }

        /// <summary>
        /// Total profile deviation
        /// </summary>
        /// <value>Quality grade F_alpha value</value>
        [Description("Calculated according to Section 7 of ISO 1328-2:1997(E). As stated in the standard actual values are used for the module and reference diameters in the formulae.")]
        public override double CT
        {
            get
            {
                // This uses XU and AU directly, so preferred-value snapping never applies, as the
                // description states; the result is rounded with RoundToIso, not KG.
                double deviation = (3.2 * XU + 1.01 * Math.Sqrt(AU) + 6.4) * CMM.OU(Grades.RXL);
                return RoundToIso(deviation * 1E-06);
            }
        }

        /// <summary>
        /// Total helix deviation
        /// </summary>
        /// <value>Quality grade F_beta value</value>
        [Description("Calculated according to Section 7 of ISO 1328-2:1997(E). As stated in the standard actual values are used for the module and reference diameters in the formulae.")]
        public override double FT
        {
            get
            {
                // This scales by the radial grade (RXL), the same as CT and XT.
                double deviation = (2.96 * XU + 0.01 * Math.Sqrt(AU) + 0.8) * CMM.OU(Grades.RXL);
                return RoundToIso(deviation * 1E-06);
            }
        }

        /// <summary>
        /// Runout
        /// </summary>
        /// <value>Quality grade Fr value</value>
        [Description("Calculated according to Section B.3 of ISO 1328-2:1997(E). As stated in the standard actual values are used for the module and reference diameters in the formulae.")]
        public override double XT
        {
            get
            {
                double deviation = (0.24 * XU + Math.Sqrt(AU) + 5.6) * CMM.OU(Grades.RXL);
                return RoundToIso(deviation * 1E-06);
            }
        }

        /// <summary>
        /// Helix form deviation
        /// </summary>
        /// <value>Quality grade Ff_beta value</value>
        [SFL("Helix Form Deviation", "f<sub>f&beta;</sub>", MeasurementType.Length, new UVL[]
        {

        })]
        public override double VT
        {
            get
            {
                double deviation = EG * CMM.OU(Grades.JXL);
                return KG(deviation);
            }
        }

        /// <summary>Gets the assessable helix slope deviation.</summary>
        /// <value>The helix slope deviation in MM.</value>
        [SFL("Helix Slope Deviation", "f<sub>H&beta;</sub>", MeasurementType.Length, new UVL[]
        {

        })]
        public override double OT
        {
            get
            {
                // This always equals the helix form deviation VT.
                return VT;
            }
        }

        /// <summary>Profile form deviation Ff_alpha</summary>
        [SFL("Profile Form Deviation", "f<sub>f&alpha;</sub>", MeasurementType.Length, new UVL[]
        {

        })]
        public override double PT
        {
            get
            {
                double deviation = DG * CMM.OU(Grades.EXL);
                return KG(deviation);
            }
        }

        /// <summary>
        /// Profile slope deviation
        /// </summary>
        /// <value>Quality grade FH_alpha value</value>
        [SFL("Profile Slope Deviation", "f<sub>H&alpha;</sub>", MeasurementType.Length, new UVL[]
        {

        })]
        public override double NT
        {
            get
            {
                double deviation = UG * CMM.OU(Grades.EXL);
                return KG(deviation);
            }
        }

        /// <summary>Gets the base pitch deviation.</summary>
        /// <param name="P">The iso grade</param>
        /// <returns>The iso grade deviation</returns>
        internal double GM(int P)
        {
            // The grade is passed in by the caller instead of being read from the stored grades.
            double deviation = ConvertToGrade(P, JG);
            return KG(deviation);
        }

        /// <summary>
        /// Converts the assessable helix slope deviation to the specified accuracy grade.
        /// </summary>
        /// <returns>The deviation for the quality grade.</returns>
        /// <param name="P">The desired ISO accuracy grade</param>
        /// <param name="TT">Slope deviation</param>
        private double ConvertToGrade(int P, double TT)
        {
            return TT * CMM.OU(P);
        }

        /// <summary>
        /// Gets the base pitch deviation.
        /// </summary>
        /// <value>Quality grade fpb value</value>
        [SFL("Base Pitch Deviation", "f<sub>pb</sub>", MeasurementType.Length, new UVL[]
        {

        })]
        public Overridable<double> UM
        {
            get
            {
                // The object returned by Grades.HHAT gets a freshly calculated value on every
                // read.
                Overridable<double> deviation = Grades.HHAT;
                // The calculated value is the single pitch deviation KT multiplied by the cosine
                // of CGM.UT(FU).
                deviation.SetCalculatedValue(this.KT * Math.Cos(CGM.UT(FU)));
                return deviation;
            }
            set
            {
                // Storing the value goes through IMM.HHAT, which only accepts it when TRGT reports
                // a difference.
                Grades.HHAT = value;
            }
        }

        /// <summary>
        /// Gets the name of the ISO standards.
        /// </summary>
        protected override string AT
        {
            get
            {
                return "ISO 1328-1:1995(E)/ISO 1328-2:1997(E)";
            }
        }
    }
}
