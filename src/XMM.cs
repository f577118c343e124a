using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// The DIN 3967 allowance for cylindrical gear accuracy
    /// </summary>
    [Description("DIN 3967 System Of Gear Fits")]
    public sealed class XMM : QUL
    {
        /// <summary>Occurs when the tolerance or allowance has changed.</summary>
        public EventHandler AU;

        /// <summary>The nominal level of backlash</summary>
        [BJV("ToothThicknessReductionAllowance")]
        private DIN3967AllowanceSeries allowanceSeries = DIN3967AllowanceSeries.h;

        /// <summary>The tolerance for backlash</summary>
        [BJV("ToothThicknessTolerance")]
        private DIN3967ToleranceSeries toleranceSeries = DIN3967ToleranceSeries._25;

        /// <summary>Initializes a new instance of the <see cref="XMM"/> class.</summary>
        public XMM()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="XMM"/> class.</summary>
        /// <param name="P">The Xml Element containing the data</param>
        public XMM(XmlElement P)
        {
            // The fields are filled from the XML element; fields missing from it keep their
            // initializer defaults (h and 25).
            KUL.JT(this, P, (TaskProgress)null);
        }

        /// <summary>Initializes a new instance of the <see cref="XMM"/> class.</summary>
        /// <param name="P">The XMM to load the data from</param>
        public XMM(XMM P)
        {
            // Copies the data from the given instance; subscribers to AU on the source are not
            // part of the new instance.
            AUL.MT(this, P);
        }

        /// <summary>The reference diameter out of scope</summary>
        private static readonly TranslatableString0Parameters referenceDiameterOutOfScope = "Reference diameter out of scope of DIN 3967:1978.";

        /// <summary>The message that the influence of tooth thickness reduction must be considered</summary>
        private static readonly TranslatableString0Parameters thicknessReductionInfluence = "The influence of tooth thickness reduction on load carrying capacity must be considered (DIN 3967:1978).";

        /// <summary>The mean reference diameter limits in mm</summary>
        private static readonly LBP diameterLimits = new LBP(new double[] { 0.0, 0.01, 0.05, 0.125, 0.28, 0.56, 1.0, 1.6, 2.5, 4.0, 6.3, 10.0 });

        /// <summary>The N_a values in µm (DIN 3967:1978)</summary>
        private static readonly double[] allowanceA = new double[]
        {
            -100.0,
            -135.0,
            -180.0,
            -250.0,
            -330.0,
            -450.0,
            -600.0,
            -820.0,
            -1100.0,
            -1500.0,
            -2000.0
        };

        /// <summary>The N_ab values in µm (DIN 3967:1978)</summary>
        private static readonly double[] allowanceAB = new double[]
        {
            -85.0,
            -110.0,
            -150.0,
            -200.0,
            -280.0,
            -370.0,
            -500.0,
            -680.0,
            -920.0,
            -1250.0,
            -1650.0
        };

        /// <summary>The N_b values in µm (DIN 3967:1978)</summary>
        private static readonly double[] allowanceB = new double[]
        {
            -70.0,
            -95.0,
            -125.0,
            -170.0,
            -230.0,
            -310.0,
            -420.0,
            -560.0,
            -760.0,
            -1020.0,
            -1350.0
        };

        /// <summary>The N_bc values in µm (DIN 3967:1978)</summary>
        private static readonly double[] allowanceBC = new double[]
        {
            -58.0,
            -75.0,
            -105.0,
            -140.0,
            -190.0,
            -260.0,
            -340.0,
            -460.0,
            -620.0,
            -840.0,
            -1150.0
        };

        /// <summary>The N_c values in µm (DIN 3967:1978)</summary>
        private static readonly double[] allowanceC = new double[]
        {
            -48.0,
            -65.0,
            -85.0,
            -115.0,
            -155.0,
            -210.0,
            -290.0,
            -390.0,
            -520.0,
            -700.0,
            -940.0
        };

        /// <summary>The N_cd values in µm (DIN 3967:1978)</summary>
        private static readonly double[] allowanceCD = new double[]
        {
            -40.0,
            -54.0,
            -70.0,
            -95.0,
            -130.0,
            -175.0,
            -240.0,
            -320.0,
            -430.0,
            -580.0,
            -780.0
        };

        /// <summary>The N_d values in µm (DIN 3967:1978)</summary>
        private static readonly double[] allowanceD = new double[]
        {
            -33.0,
            -44.0,
            -60.0,
            -80.0,
            -110.0,
            -145.0,
            -200.0,
            -270.0,
            -360.0,
            -480.0,
            -640.0
        };

        /// <summary>The N_e values in µm (DIN 3967:1978)</summary>
        private static readonly double[] allowanceE = new double[]
        {
            -22.0,
            -30.0,
            -40.0,
            -56.0,
            -75.0,
            -100.0,
            -135.0,
            -180.0,
            -250.0,
            -330.0,
            -450.0
        };

        /// <summary>The N_f values in µm (DIN 3967:1978)</summary>
        private static readonly double[] allowanceF = new double[]
        {
            -10.0,
            -14.0,
            -19.0,
            -26.0,
            -35.0,
            -48.0,
            -64.0,
            -85.0,
            -115.0,
            -155.0,
            -210.0
        };

        /// <summary>The N_g values in µm (DIN 3967:1978)</summary>
        private static readonly double[] allowanceG = new double[]
        {
            -5.0,
            -7.0,
            -9.0,
            -12.0,
            -17.0,
            -22.0,
            -30.0,
            -41.0,
            -56.0,
            -75.0,
            -100.0
        };

        /// <summary>The TS_21 values in µm (DIN 3967:1978)</summary>
        private static readonly double[] tolerance21 = new double[]
        {
            3.0,
            5.0,
            6.0,
            8.0,
            10.0,
            12.0,
            16.0,
            20.0,
            25.0,
            30.0,
            40.0
        };

        /// <summary>The TS_22 values in µm (DIN 3967:1978)</summary>
        private static readonly double[] tolerance22 = new double[]
        {
            5.0,
            8.0,
            10.0,
            12.0,
            16.0,
            20.0,
            25.0,
            30.0,
            40.0,
            50.0,
            60.0
        };

        /// <summary>The TS_23 values in µm (DIN 3967:1978)</summary>
        private static readonly double[] tolerance23 = new double[]
        {
            8.0,
            12.0,
            16.0,
            20.0,
            25.0,
            30.0,
            40.0,
            50.0,
            60.0,
            80.0,
            100.0
        };

        /// <summary>The TS_24 values in µm (DIN 3967:1978)</summary>
        private static readonly double[] tolerance24 = new double[]
        {
            12.0,
            20.0,
            25.0,
            30.0,
            40.0,
            50.0,
            60.0,
            80.0,
            100.0,
            130.0,
            160.0
        };

        /// <summary>The TS_25 values in µm (DIN 3967:1978)</summary>
        private static readonly double[] tolerance25 = new double[]
        {
            20.0,
            30.0,
            40.0,
            50.0,
            60.0,
            80.0,
            100.0,
            130.0,
            160.0,
            200.0,
            250.0
        };

        /// <summary>The TS_26 values in µm (DIN 3967:1978)</summary>
        private static readonly double[] tolerance26 = new double[]
        {
            30.0,
            50.0,
            60.0,
            80.0,
            100.0,
            130.0,
            160.0,
            200.0,
            250.0,
            300.0,
            400.0
        };

        /// <summary>The TS_27 values in µm (DIN 3967:1978)</summary>
        private static readonly double[] tolerance27 = new double[]
        {
            50.0,
            80.0,
            100.0,
            130.0,
            160.0,
            200.0,
            250.0,
            300.0,
            400.0,
            500.0,
            600.0
        };

        /// <summary>The TS_28 values in µm (DIN 3967:1978)</summary>
        private static readonly double[] tolerance28 = new double[]
        {
            80.0,
            130.0,
            160.0,
            200.0,
            250.0,
            300.0,
            400.0,
            500.0,
            600.0,
            800.0,
            1000.0
        };

        /// <summary>The TS_29 values in µm (DIN 3967:1978)</summary>
        private static readonly double[] tolerance29 = new double[]
        {
            130.0,
            200.0,
            250.0,
            300.0,
            400.0,
            500.0,
            600.0,
            800.0,
            1000.0,
            1300.0,
            1600.0
        };

        /// <summary>The TS_30 values in µm (DIN 3967:1978)</summary>
        private static readonly double[] tolerance30 = new double[]
        {
            200.0,
            300.0,
            400.0,
            500.0,
            600.0,
            800.0,
            1000.0,
            1300.0,
            1600.0,
            2000.0,
            2400.0
        };

        /// <summary>
        /// Gets or sets the tooth thickness reduction series which is a measure of the relative size of the reduction in tooth thickness for the whole gear dependent on its running centre distance
        /// </summary>
        /// <value>The tooth thickness reduction series.</value>
        [Description("DIN 3967:1978 allowance series reference letter.")]
        public DIN3967AllowanceSeries NSXT
        {
            get
            {
                return allowanceSeries;
            }
            set
            {
                // Assigning the same series again is ignored, so subscribers are only told about
                // real changes.
                if (allowanceSeries != value)
                {
                    allowanceSeries = value;
                    // The event is raised after the field is updated, so handlers see the new
                    // series.
                    OnToleranceChanged();
                }
            }
        }

        /// <summary>Sets the Nominal Allowance using an enum</summary>
        /// <param name="P">The Nominal Allowance</param>
        public void OSXT(DIN3967AllowanceSeries P)
        {
            // This writes the field directly and never raises AU, so listeners are not told of the
            // change.
            allowanceSeries = P;
        }

        /// <summary>
        /// Gets or sets the tooth thickness allowance series which is a measure of the allowed band of variation in the tooth thickness
        /// </summary>
        /// <value>The tooth thickness allowance series.</value>
        [Description("DIN 3967:1978 tolerance series reference number, from 21 to 30, of which 24 to 27 is preferred.")]
        public DIN3967ToleranceSeries VSXT
        {
            get
            {
                return toleranceSeries;
            }
            set
            {
                if (toleranceSeries != value)
                {
                    toleranceSeries = value;
                    OnToleranceChanged();
                }
            }
        }

        /// <summary>Sets the Allowance using an enum</summary>
        /// <param name="P">The Allowance</param>
        public void LSXT(DIN3967ToleranceSeries P)
        {
            // This writes the field directly and never raises AU, so listeners are not told of the
            // change.
            toleranceSeries = P;
        }

        /// <summary>Called when a Tolerance or Allowance is changed</summary>
        private void OnToleranceChanged()
        {
            // With no subscribers, nothing happens.
            if (AU != null)
            {
                AU(this, new EventArgs());
            }
        }

        /// <summary>
        /// Calculates the DIN3961 tooth thickness reduction series dependent on the specified reference diameter.
        /// </summary>
        /// <returns>The DIN3961 tolerance value.</returns>
        /// <param name="P">The mean reference diameter in mm.</param>
        public double YSXT(EYM P)
        {
            // The same diameter band index is used for every allowance series, so every table must
            // stay in the same band order as diameterLimits.
            int index = FindDiameterIndex(P);
            double allowance;
            switch (NSXT)
            {
                case DIN3967AllowanceSeries.a:
                    allowance = allowanceA[index];
                    break;
                case DIN3967AllowanceSeries.ab:
                    allowance = allowanceAB[index];
                    break;
                case DIN3967AllowanceSeries.b:
                    allowance = allowanceB[index];
                    break;
                case DIN3967AllowanceSeries.bc:
                    allowance = allowanceBC[index];
                    break;
                case DIN3967AllowanceSeries.c:
                    allowance = allowanceC[index];
                    break;
                case DIN3967AllowanceSeries.cd:
                    allowance = allowanceCD[index];
                    break;
                case DIN3967AllowanceSeries.d:
                    allowance = allowanceD[index];
                    break;
                case DIN3967AllowanceSeries.e:
                    allowance = allowanceE[index];
                    break;
                case DIN3967AllowanceSeries.f:
                    allowance = allowanceF[index];
                    break;
                case DIN3967AllowanceSeries.g:
                    allowance = allowanceG[index];
                    break;
                case DIN3967AllowanceSeries.h:
                    // Series h has no table and always returns zero, whatever the diameter.
                    return 0.0;
                default:
                    throw JMV.EG<DIN3967AllowanceSeries>(NSXT);
            }
            // The tables hold negative values in µm; negating and scaling gives a positive value
            // in metres. For example, series f in band 0: -(-10.0) × 1.0E-06 = 1.0E-05.
            return -allowance * 1.0E-06;
        }

        /// <summary>
        /// Calculates the DIN3961 tolerance series for tooth thickness of the specified reference diameter.
        /// </summary>
        /// <returns>The DIN3961 tolerance value.</returns>
        /// <param name="P">The mean reference diameter in mm.</param>
        public double BSXT(EYM P)
        {
            // The band index is shared with YSXT, so allowance and tolerance always come from the
            // same diameter band.
            int index = FindDiameterIndex(P);
            double tolerance;
            switch (VSXT)
            {
                case DIN3967ToleranceSeries._21:
                    tolerance = tolerance21[index];
                    break;
                case DIN3967ToleranceSeries._22:
                    tolerance = tolerance22[index];
                    break;
                case DIN3967ToleranceSeries._23:
                    tolerance = tolerance23[index];
                    break;
                case DIN3967ToleranceSeries._24:
                    tolerance = tolerance24[index];
                    break;
                case DIN3967ToleranceSeries._25:
                    tolerance = tolerance25[index];
                    break;
                case DIN3967ToleranceSeries._26:
                    tolerance = tolerance26[index];
                    break;
                case DIN3967ToleranceSeries._27:
                    tolerance = tolerance27[index];
                    break;
                case DIN3967ToleranceSeries._28:
                    tolerance = tolerance28[index];
                    break;
                case DIN3967ToleranceSeries._29:
                    tolerance = tolerance29[index];
                    break;
                case DIN3967ToleranceSeries._30:
                    tolerance = tolerance30[index];
                    break;
                default:
                    throw JMV.EG<DIN3967ToleranceSeries>(VSXT);
            }
            // The tables hold µm, and this converts to metres. For example, series 25 in band 0:
            // 20.0 × 1.0E-06 = 2.0E-05.
            return tolerance * 1.0E-06;
        }

        /// <summary>
        /// Finds the index for the DIN 3967 tolerances dependent on the specified mean reference diameter
        /// </summary>
        /// <returns>The index for the DIN 3967 tolerance.</returns>
        /// <param name="P">The mean reference diameter.</param>
        private int FindDiameterIndex(EYM P)
        {
            // The sign is dropped, so a negative diameter from CGM.RT picks the same band as its
            // magnitude.
            double diameter = Math.Abs(CGM.RT(P));
            // There are 12 limits but each table has only 11 entries, one per band between
            // neighbouring limits.
            int index = diameterLimits.JT(diameter);
            // A diameter at or past the top limit is clamped to the last index instead of running
            // off the end of the arrays; SSXT warns separately about out-of-scope diameters.
            if (index >= diameterLimits.QT)
            {
                index = diameterLimits.QT - 1;
            }
            return index;
        }

        /// <summary>Validates the specified tooth thickness tolerance</summary>
        /// <param name="P">The message errors</param>
        /// <param name="TT">The tooth thickness specification</param>
        public void SSXT(FXL P, DZU TT)
        {
            // This only adds a warning; the table lookups still proceed with the clamped last
            // band.
            if (TT.YDL > diameterLimits.UT)
            {
                P.HVY(StatusItemSeverity.Warning, referenceDiameterOutOfScope);
            }
            // The reduction is expressed as a ratio against TT.UBO, so it carries no units; a zero
            // UBO would give infinity or NaN here.
            double reduction = (TT.MNFT - OverridableBase<double>.TGUG(TT.JSFT.WTXT.KOXT)) / TT.UBO;
            // A ratio of 0.005 or more adds an information message only; nothing is blocked.
            if (reduction >= 0.005)
            {
                P.HVY(StatusItemSeverity.Information, thicknessReductionInfluence);
            }
        }
    }
}
