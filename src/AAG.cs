/*
 * Computes a single flank scuffing rating for a gear mesh by combining the two gear ratings
 * exposed as ZKGT and SKGT, which are the base members narrowed to XAG. Every getter recomputes
 * its value on each read. The curvature BUV feeds the contact ellipse terms UOGT and MOGT, and
 * those feed the geometry factor VUV. The speed components KOGT, COGT, ROGT, FOGT and XOGT feed
 * both the speed sum YUV and the contact ratio factor OUV, and ZUV multiplies OUV, VUV and WUV
 * into a flash temperature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;

namespace CALLEMEX 
{
    [System.ComponentModel.Description("Klingelnberg Cyclo-Palloid Hypoid Mesh Single Flank Rating")]
    public sealed class AAG : CAG
    {
        public AAG(OAG P) : base(P) { }
        [CALLEMEX.Utility.Property.NamedObjectList("KN3030 Klingelnberg Gear Single Flank Ratings")]
        public IReadOnlyList<XAG> GCGT => DCGT<XAG>();
        /// <summary>
        /// Factory for the per-gear ratings; the argument must be an NAG or the cast throws
        /// InvalidCastException.
        /// </summary>
        protected override JFG HDV(QXG P)
        {
            var p = new XAG((NAG)P, this);
            return p;
        }
        /// <summary>
        /// Narrows the base ZKGT to XAG so members such as IKGT and BUV are reachable; a non-XAG
        /// value throws InvalidCastException, while null passes through unchanged.
        /// </summary>
        public new XAG ZKGT => (XAG)base.ZKGT;

        /// <summary>
        /// Same narrowing for SKGT.
        /// </summary>
        public new XAG SKGT => (XAG)base.SKGT;

        [System.ComponentModel.Description("See KN 3030 Section 10")]
        [SFL("Dynamic Factor", "K<sub>V</sub>", MeasurementType.Unknown)]
        public override double PUV
        {
            get
            {
                return 1;
            }
        }
        [System.ComponentModel.Description("See KN 3030 Section 10")]
        [SFL("Load Distribution Factor (Transverse)", "K<sub>&alpha;</sub>", MeasurementType.Unknown)]
        public override double NUV
        {
            get
            {
                return 1;
            }
        }
        [SFL("Relating Factor for the Thermal Flash Temperature", "C<sub>2</sub>", MeasurementType.Unknown)]
        [System.ComponentModel.Description("This value is given by Klingelnberg in KN 3030 and was derived from trials")]
        public override double SUV
        {
            get
            {
                const double C1 = 1.8;
                return C1;
            }
        }

        public override double LUV
        {
            get
            {
                double tS = 40000;

                return tS;
            }
        }

        [SFL("Tangential Speed Sum", "v<sub>&Sigma;C</sub>", MeasurementType.SurfaceSpeed)]
        [System.ComponentModel.Description("Sum of Tangential Speeds at Pitch Point")]
        public override double YUV
        {
            get
            {
                // Combines the depthwise KOGT and the lengthwise COGT components under one square
                // root.
                return Math.Sqrt(KOGT.RT() + COGT.RT());
            }
        }
        [System.ComponentModel.Description("Mean Coefficient Of Friction for Scuffing")]
        [SFL("Friction Coefficient", "&mu;<sub>B</sub>", MeasurementType.Unknown)]
        public override double WUV
        {
            get
            {
                // FiT is floored at 150000: a ratio of 90000 becomes 150000, while 200000 is kept.
                double FiT = Math.Max(QPGT / PKGT.UVGT, 150000);

                double da_1 = ZKGT.IKGT.KDL;

                // The 0.2 power makes the result respond only weakly to load, and BUV is scaled by
                // 1000 and FiT by 0.001 first, so the units of these inputs matter.
                double TBm = (0.045 * Math.Pow((VXTT * PUV * (FiT * (0.001)) * Math.Cos(da_1)) / (Math.Cos(SKGT.IKGT.KDL) * Math.Cos(PKGT.JBO) * YUV * (BUV * 1000)), 0.2)
                * (OKV / Math.Pow(WNGT * 1000, 0.05)));

                // Caps the coefficient at 0.2, so the result never exceeds 0.23: a TBm of 0.3
                // gives 1.15 * 0.2 = 0.23, and a TBm of 0.1 gives 0.115.
                double TB = Math.Min(TBm, 0.2);

                return 1.15 * TB;
            }
        }
        [System.ComponentModel.Description("Substitute Radius of Curvature at Pitch Point in Normal Section")]
        [SFL("Curvature Radius", "&sigmaf;<sub>Cn</sub>", MeasurementType.Length)]
        public override double BUV
        {
            get
            {
                // Combines the two radii like resistors in parallel: 10 and 40 give 400 / 50 = 8,
                // which is below the smaller positive radius.
                double rhoC = ((ZKGT.BUV * SKGT.BUV) / (ZKGT.BUV + SKGT.BUV));
                return rhoC;
            }
        }
        public List<double> UOGT
        {
            get
            {
                double rho3 = BUV;
                // Sum of both gears' KDL angles projected through sin(JBO); it enters Bo through
                // cos(2 * psangle).
                double psangle = (Math.Atan(Math.Tan(ZKGT.IKGT.KDL) * Math.Sin(PKGT.JBO)) + Math.Atan(Math.Tan(SKGT.IKGT.KDL) * Math.Sin(PKGT.JBO)));

                // Determine the length of the contact ellipse
                double Bo = rho3 * Math.Sqrt((1 / ZKGT.BUV.RT() + 1 / SKGT.BUV.RT() + 2 * Math.Cos(2 * psangle) / (ZKGT.BUV * SKGT.BUV)));

                // Defined only for Bo below 1: a Bo of exactly 1 gives negative infinity, and a
                // larger Bo gives NaN, which then flows into MOGT, VUV and ZUV.
                double Log1 = Math.Log(1 - Bo);
                double CCC;
                double DDD;
                // Two curve fits meet at Bo = 0.949; every Bo outside 0 to 0.949 takes the second
                // fit.
                if ((0 <= Bo) && (Bo <= 0.949))
                {
                    CCC = Log1 / (-1.53 + 0.333 * Log1 + 0.0467 * (Log1).RT());
                    DDD = Log1 / (1.525 - 0.86 * Log1 - 0.0993 * (Log1).RT());
                }
                else
                {
                    CCC = Math.Sqrt(-0.4567 - 0.4446 * Log1 + 0.1238 * (Log1).RT());
                    DDD = -0.333 + 0.2037 * Log1 + 0.0012 * (Log1).RT();
                }
                // Raising Euler's number to a power equals Math.Exp; MOGT reads index 0 as the
                // first value and index 1 as the second, so the list order matters.
                double eBO = Math.Pow(2.718281828459045, CCC);
                double eCO = Math.Pow(2.718281828459045, DDD);

                return new List<double> { eBO, eCO };
            }
        }
        public double MOGT
        {
            get
            {
                List<double> VarsOGT = UOGT;
                double BOGT = VarsOGT[0];
                double COGT = VarsOGT[1];
                // Inside this getter the local COGT hides the COGT property, so this line uses the
                // second UOGT value and not the lengthwise speed.
                double IGN = 2 * BOGT.RT() * COGT / 3;
                return IGN;
            }
        }
        [SFL("Geometry Factor", "X<sub>G</sub>", MeasurementType.Unknown)]
        [System.ComponentModel.Description("Takes into account the Hertzian pressure and the sliding speed at the pinion tooth tip")]
        public override double VUV
        {
            get
            {
                // Equal KDL angles on both gears make this sine, and so XG, zero.
                double FirstTerm = Math.Sin(ZKGT.IKGT.KDL - SKGT.IKGT.KDL);
                double SecondTerm = Math.Cos(SKGT.IKGT.KDL) * Math.Sqrt(BUV * 1000);
                // A negative product under either square root yields NaN.
                double ThirdTerm = Math.Sqrt(MOGT * Math.Sin(ZKGT.IKGT.KDL)) + Math.Sqrt(MOGT * Math.Cos(ZKGT.IKGT.KDL) * Math.Tan(SKGT.IKGT.KDL));
                double XG = FirstTerm / (SecondTerm * ThirdTerm);
                return XG;
            }
        }
        [SFL("Sliding Factor", "g*", MeasurementType.Unknown)]
        public double EOGT
        {
            get
            {
                double GLBBD = ZKGT.IKGT.SOGT;

                double GLBBE = SKGT.IKGT.SOGT;

                double W = (GLBBD.RT() + GLBBE.RT()) / (GLBBD.RT() + GLBBD * GLBBE);
                return W;
            }
        }
        public double JOGT
        {
            get
            {
                double phiO1 = ZKGT.IKGT.YOGT;
                double N1 = ZKGT.IUV;
                double sinDelta1 = ZKGT.IKGT.POGT;

                // Uses only ZKGT data; QOGT is the SKGT counterpart.
                double IN1 = 2 * phiO1 * N1 / sinDelta1;

                return IN1;
            }
        }
        public double QOGT
        {
            get
            {
                // Still takes YOGT from ZKGT, scaled by the ratio of the two WOGT sines.
                double IN2 = 2 * SKGT.IUV * ZKGT.IKGT.YOGT * Math.Sin(ZKGT.IKGT.WOGT) / (SKGT.IKGT.POGT * Math.Sin(SKGT.IKGT.WOGT));
                return IN2;
            }
        }
        public double ROGT
        {
            get
            {
                // The same projected angles appear in FOGT; ROGT takes their cosine parts and FOGT
                // their sine parts, and XOGT combines the two.
                double ritzelwinkel = Math.Atan(Math.Sin(PKGT.JBO) * Math.Tan(ZKGT.IKGT.KDL));
                double radwinkel = Math.Atan(Math.Sin(PKGT.JBO) * Math.Tan(SKGT.IKGT.KDL));
                double IO1 = JOGT * Math.Cos(ritzelwinkel);
                double IO2 = QOGT * Math.Cos(radwinkel);
                double x = (IO1 + IO2);
                return x;
            }
        }
        [SFL("Total Speed in Depthwise Direction", "v<sub>&Sigma;h</sub>", MeasurementType.SurfaceSpeed)]
        public double KOGT
        {
            get
            {
                // Clips ZKGT.IUV to the range 1 to 50: 0.5 becomes 1, 60 becomes 50 and 20 stays
                // 20.
                double DeltaN1 = DoubleRange.Clip(ZKGT.IUV, 1, 50);

                double Rk = 2 * DeltaN1 * Math.Cos(ZKGT.IKGT.KDL) * Math.Sin(PKGT.JBO);

                return Rk;
            }
        }
        [SFL("Total Speed in Lengthwise Direction", "v<sub>&Sigma;s</sub>", MeasurementType.SurfaceSpeed)]
        public double COGT
        {
            get
            {
                // Same clip as in KOGT, so both speed components share one bounded value.
                double DeltaN1 = DoubleRange.Clip(ZKGT.IUV, 1, 50);

                double PzLa1 = ZKGT.IKGT.KDL;
                double PzES = SKGT.IKGT.KDL;

                // Equal KDL values give zero, since sin(a) - sin(a)cos(a)/cos(a) = 0.
                double Uk = (DeltaN1 * ((Math.Sin(PzLa1) - (Math.Sin(PzES) * Math.Cos(PzLa1)) / Math.Cos(PzES))));
                return Uk;
            }
        }
        public double FOGT
        {
            get
            {
                double RitzelW = Math.Atan(Math.Sin(PKGT.JBO) * Math.Tan(ZKGT.IKGT.KDL));
                double RadW = Math.Atan(Math.Sin(PKGT.JBO) * Math.Tan(SKGT.IKGT.KDL));
                double IO1 = JOGT * Math.Sin(RitzelW);
                double IO2 = QOGT * Math.Sin(RadW);
                // Adds the ZKGT projection to the lengthwise speed and subtracts the SKGT
                // projection.
                double FO = COGT + IO1 - IO2;
                return FO;
            }
        }
        public double XOGT
        {
            get
            {
                double RO = ROGT;
                double FO = FOGT;
                double IKI = Math.Sqrt(RO.RT() + FO.RT());
                return IKI;
            }
        }
        [SFL("Contact Ratio Factor (Scuffing)", "X<sub>&epsilon;</sub>", MeasurementType.Unknown)]
        [System.ComponentModel.Description("Used for converting the local thermal flash temperature when the tip contact ratio is 1 to the mean thermal temperature for the actual tip contact ratio")]
        public override double OUV
        {
            get
            {
                double K = EOGT;
                double C = COGT;
                double X = XOGT;
                double C90 = PKGT.QVGT;
                // When XOGT equals COGT the bracket is 1 and the result is 1/sqrt(QVGT): a QVGT of
                // 1.5 gives about 0.816; EOGT scales how far X/C moves it.
                double XGES = 1 / Math.Sqrt(C90) * (1 + 0.5 * K * (X / C - 1));

                return XGES;
            }
        }
        [SFL("Integral Flash Temperature", "&Theta;<sub>fla int</sub>", MeasurementType.Temperature)]
        public override double ZUV
        {
            get
            {
                double CF = OUV * VUV / (LNGT * YRV);
                // PUV and NUV are both fixed at 1 here, so TWQ equals VXTT * SPGT.
                double TWQ = VXTT * PUV * SPGT * NUV;

                // Uses the unclipped ZKGT.IUV, unlike KOGT and COGT, and the capped WUV.
                double TOI = ((110 * Math.Sqrt(TWQ * QPGT / (Math.Cos(SKGT.IKGT.KDL) * Math.Cos(PKGT.JBO))) * Math.Sqrt(ZKGT.IUV) * CF) * WUV);
                return TOI;
            }
        }

   }
}
