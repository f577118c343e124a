using CALLEMEX.GleasonCALLEMEXLink;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CALLEMEX
{
    /// <summary>
    /// ISO Mesh Single Flank Rating
    /// </summary>
    [Description("ISO 10300 Mesh Single Flank Rating")]
    public abstract class CPG<TT>
        : DOG where TT : TPG
    {
        #region CONSTRUCTOR

        /// <summary>
        /// Creates a flank rating.
        /// </summary>
        /// <param name="knapsack">The parameters used for the rating</param>
        protected CPG(VPG<TT> knapsack) : base(knapsack) { }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// The Parameters used for rating the pair of cylindrical gears
        /// </summary>
        public VPG<TT> PKGT
        {
            // The base stores the parameters as a less specific type. The cast throws
            // InvalidCastException if anything other than a VPG<TT> was assigned there.
            get { return (VPG<TT>)base.PKGT; }
            set { base.PKGT = value; }
        }

        /// <summary>
        /// The pinion geometry and properties used for the rating
        /// </summary>
        public WPG<TT> ZKGT
        {
            // The cast throws InvalidCastException if the base holds a pinion object that is not a
            // WPG<TT>.
            get { return (WPG<TT>)base.ZKGT; }
            set { base.ZKGT = value; }
        }

        /// <summary>
        /// The wheel geometry and properties used for the rating
        /// </summary>
        public WPG<TT> SKGT
        {
            // The cast throws InvalidCastException if the base holds a wheel object that is not a
            // WPG<TT>.
            get { return (WPG<TT>)base.SKGT; }
            set { base.SKGT = value; }
        }

        /// <summary>
        /// The properties of the overall quality of the pin and whl
        /// </summary>
        protected MPG<TT> QDDT => PKGT.BPGT;

        /// <summary>
        /// Virtual Contact Ratio of virtual cylindrical gears
        /// </summary>
        public double SHDT => Cache.LT<double>("VirtualContactRatio", () => QDDT.SHDT);

        /// <summary>
        /// Virtual transverse contact ratio of virtual cylindrical gears
        /// </summary>
        protected double RDDT => Cache.LT<double>("virtualTransverseContactRatio", () => QDDT.FYGT);

        /// <summary>
        /// Face width of virtual cylindrical gears
        /// </summary>
        protected double OMV => Cache.LT<double>("faceWidthOfVirtualCylindricalGears", () => QDDT.GTDT);

        /// <summary>
        /// Effective face width of virtual cylindrical gears
        /// </summary>
        private double EffectiveFaceWidth => Cache.LT<double>("effectiveFaceWidthOfVirtualCylindricalGears", () => QDDT.TTDT);

        /// <summary>
        /// Mean spiral angle of the pinion
        /// </summary>
        protected double KDDT => ZKGT.IKGT.KDL;

        /// <summary>
        /// Mean spiral angle of the wheel
        /// </summary>
        protected double CDDT => SKGT.IKGT.KDL;

        /// <summary>
        /// Virtual helix angle of the virtual cylindrical gears
        /// </summary>
        protected double FDDT => Cache.LT<double>("virtalHelixAngle", () => QDDT.YHDT);

        /// <summary>
        /// Normal module of the virtual cylindrical gears
        /// </summary>
        protected double DTDT => Cache.LT<double>("normalModule", () => QDDT.VirtualWheel.UBO);

        /// <summary>
        /// Name of the pitch rating standard used
        /// </summary>
        [SFL("Rating Standard Name")]
        public override string TDV => "ISO 10300";

        /// <summary>
        /// Application factor following ISO formulation
        /// </summary>
        [SFL("Application Factor", "K<sub>A</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double VXTT => PKGT.VXTT;

        /// <summary>
        /// Nominal tangential force of the virtual cylindrical gears (transverse, at pitch diameter)
        /// </summary>
        [LHV("ISO 10300-1:2014", "2")]
        [SFL("Nominal Tangential Force Of Virtual Cylindrical Gear", "F<sub>vmt</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Force)]
        public double XDDT
        {
            get
            {
                // Converts the pinion tangential force to the virtual cylindrical gear by the
                // ratio of the virtual helix angle cosine to the pinion mean spiral angle cosine.
                // With equal angles the force is unchanged.
                double forcempt = ZKGT.ACDT * System.Math.Cos(FDDT) / System.Math.Cos(KDDT);
                return forcempt;
            }
        }

        /// <summary>
        /// Dynamic factor
        /// </summary>
        [LHV("ISO 10300-1:2014", "6")]
        [SFL("Dynamic Factor", "K<sub>V</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double PUV => (PKGT.QCDT ? ApplyHypoidOffset(WDDT) : ApplyHypoidOffset(XUDT));

        /// <summary>
        /// Scales a factor toward 1 as the relative hypoid offset grows. This is shared by the
        /// dynamic factor and both transverse load factors.
        /// </summary>
        private double ApplyHypoidOffset(double P)
        {
            // This is linear in the relative offset. At an offset of 0 the factor is returned
            // unchanged, and at 0.1 it becomes exactly 1. Example: P = 1.3 and offset 0.05 give
            // 1.3 - 0.3 * 0.5 = 1.15.
            double adjusted = P - (P - 1d) * IDDT / 0.1;
            // An offset above 0.1 would push the result below 1, so it is floored at 1. A factor
            // already below 1 is also lifted to 1.
            return System.Math.Max(1d, adjusted); 
        }
    

        /// <summary>
        /// Relative hypoid offset
        /// </summary>
        [LHV("ISO 10300-1:2014", "7")]
        [LHV("ISO 10300-1:2014", "35")]
        [SFL("Relative Hypoid Offset", "a<sub>rel</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double IDDT => 2 * System.Math.Abs(PKGT.DCDT) / SKGT.QEL;

        /// <summary>
        /// Dimensionless reference speed
        /// </summary>
        [LHV("ISO 10300-1:2014", "8")]
        [SFL("Dimensionless Reference Speed", "N", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double PDDT => System.Math.Abs(ZKGT.TTO) / NDDT;

        /// <summary>
        /// Resonance speed
        /// </summary>
        [SFL("Resonance Speed of Pinion", "N<sub>E1</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.AngularSpeed)]
        [LHV("ISO 10300-1:2014", "9")]
        public double NDDT => 1d / PKGT.WAGT.SYO * System.Math.Sqrt(VDDT / ODDT);
        
        /// <summary>
        /// Relative mass per unit face width
        /// </summary>
        [LHV("ISO 10300-1:2014", "10")]
        [SFL("Relative Mass per Unit Face Width", "m<sub>red</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.MassPerLength)]
        public double ODDT
        {
            get
            {
                double MassPinThole = ZKGT.OCDT;
                double MassWhlThole = SKGT.OCDT;
                // Reduced mass is product over sum, so it is smaller than either gear's value.
                // Example: 2 and 2 give 1. If both are zero the result is NaN.
                double MassSumThole = MassPinThole * MassWhlThole / (MassPinThole + MassWhlThole);
                return MassSumThole;
            }
        }

        /// <summary>
        /// Mean mesh stiffness per unit face width
        /// </summary>
        [SFL("Mean Mesh Stiffness", "c<sub>γ</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.StiffnessPerLength)]
        [LHV("ISO 10300-1:2014", "11")]
        public double VDDT
        {
            get
            {
                // The mean mesh stiffness is this fixed constant scaled by the stiffness
                // correction factor, so it tracks the specific load below the threshold.
                double Coefficient1 = 20000000000d;
                return Coefficient1 * LDDT;
            }
        }

        /// <summary>
        /// Correction factor for the average conditions of tooth stiffness
        /// </summary>
        [LHV("ISO 10300-1:2014", "12")]
        [SFL("Correction Factor Of Tooth Stiffness For Non Average Conditions", "C<sub>F</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double LDDT
        {
            get
            {
                double FaceLengthFactor = 1d;
                // This is the specific load: force times application factor over effective face
                // width. It equals SpecificLoad, which the Method C transverse factors compare
                // against the same 100000 threshold.
                double denom = XDDT * VXTT / EffectiveFaceWidth;
                // Below 100000 the factor falls linearly, and at or above it the factor stays 1.
                // Example: 50000 gives 0.5. A zero load makes the factor, and with it both
                // stiffnesses, zero.
                if (denom < 100000) { FaceLengthFactor = denom / 100000d; }
                return FaceLengthFactor;
            }
        }

        /// <summary>
        /// Dynamic factor (Method B)
        /// </summary>
        [SFL("Dynamic Factor for Method B", "K<sub>V-B</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double WDDT
        {
            get
            {
                double N1 = PDDT;
                // Sectors of the dimensionless speed N: up to 0.75 is sub-critical, up to 1.25 is
                // main resonance, up to 1.5 is intermediate, and above that is super-critical. The
                // checks must stay in ascending order.
                if (N1 <= 0.75d) { return YDDT; }
                if (N1 <= 1.25d) { return TUDT; }
                else if (N1 <= 1.5d) { return DUDT; }
                else { return GUDT; }
            }
        }

        /// <summary>
        /// Dynamic factor (Method B - sub-critical region)
        /// </summary>
        [SFL("Dynamic Factor for Method B (Sub Critical Sector)", "K<sub>V-B</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        [LHV("ISO 10300-1:2014", "14")]
        public double YDDT => PDDT * BDDT + 1d;

        /// <summary>
        /// Inner formula portion for the dynamic factor, Method B
        /// </summary>
        [SFL("Factor For Calculating The Dynamic Factor K<sub>V-B</sub>", "K", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        [LHV("ISO 10300-1:2014", "15")]
        public double BDDT => DynamicLoadRatio * CUDT + EUDT;

        /// <summary>
        /// This is face width times effective pitch deviation times single stiffness, over
        /// application factor and force. It is the same ratio in the sub-critical, main-resonance
        /// and super-critical formulas.
        /// </summary>
        private double DynamicLoadRatio => OMV * SDDT * HUDT / VXTT / XDDT;

        /// <summary>
        /// Effective pitch deviation
        /// </summary>
        [SFL("Effective Pitch Deviation", "f<sub>p,eff</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        [LHV("ISO 10300-1:2014", "16")]
        public double SDDT => VUDT - LUDT;

        /// <summary>
        /// Individual stiffness per unit face width
        /// </summary>
        [LHV("ISO 10300-1:2014", "17")]
        [SFL("Single Stiffness", "c'", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.StiffnessPerLength)]
        public double HUDT => 1.4E+10 * LDDT;

        /// <summary>
        /// Dynamic factor (Method B, Main resonance)
        /// </summary>
        [LHV("ISO 10300-1:2014", "18")]
        [SFL("Dynamic Factor for Method B (Main Resonance Sector)", "K<sub>V-B</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double TUDT => DynamicLoadRatio * CUDT + JUDT + 1;

        /// <summary>
        /// Dynamic factor (Method B, Super-critical)
        /// </summary>
        [LHV("ISO 10300-1:2014", "19")]
        [SFL("Dynamic Factor for Method B (Super Critical Sector)", "K<sub>V-B</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double GUDT => DynamicLoadRatio * FUDT + KUDT;

        /// <summary>
        /// Dynamic factor (Method B, Intermediate)
        /// </summary>
        [LHV("ISO 10300-1:2014", "20")]
        [SFL("Dynamic Factor for Method B (Intermediate Sector)", "K<sub>V-B</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double DUDT
        {
            get
            {
                double superCritical = GUDT;
                double mainResonance = TUDT;
                // Linear interpolation over the intermediate sector. At N = 1.25 it returns the
                // main resonance value, and at N = 1.5 the super-critical value. Example: at N =
                // 1.375 it gives the midpoint of the two.
                return superCritical + (mainResonance - superCritical) / 0.25d * (1.5d - PDDT);
            }
        }

        /// <summary>
        /// Dynamic factor influence factor
        /// </summary>
        [LHV("ISO 10300-1:2014", "Table 3")]
        [SFL("Cv1 Dynamic Factor Influence Factor", "c<sub>v1</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double UUDT => 0.32;

        /// <summary>
        /// Dynamic factor influence factor
        /// </summary>
        [LHV("ISO 10300-1:2014", "Table 3")]
        [SFL("Cv2 Dynamic Factor Influence Factor", "c<sub>v2</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double MUDT
        {
            get
            {
                // The switch at a virtual contact ratio of 2 applies to c_v2, c_v3, c_v4 and c_v6
                // alike. The constant branch is used at exactly 2.
                if (SHDT > 2d) { return 0.57d / (SHDT - 0.3d); } else { return 0.34d; }
            }
        }

        /// <summary>
        /// Dynamic factor influence factor
        /// </summary>
        [LHV("ISO 10300-1:2014", "Table 3")]
        [SFL("Cv3 Dynamic Factor Influence Factor", "c<sub>v3</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double EUDT
        {
            get
            {
                // For ratios just above 2 the denominator is about 0.44, giving about 0.218. That
                // is close to the 0.23 used at or below 2.
                if (SHDT > 2d) { return 0.096d / (SHDT - 1.56d); } else { return 0.23d; }
            }
        }

        /// <summary>
        /// Dynamic factor influence factor
        /// </summary>
        [LHV("ISO 10300-1:2014", "Table 3")]
        [SFL("Cv4 Dynamic Factor Influence Factor", "c<sub>v4</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double JUDT => SHDT > 2 ? (0.57d - .05d * SHDT) / (SHDT - 1.44d) : 0.9d;

        /// <summary>
        /// Dynamic factor influence factor
        /// </summary>
        [LHV("ISO 10300-1:2014", "Table 3")]
        [SFL("Cv5 Dynamic Factor Influence Factor", "c<sub>v5</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double QUDT => 0.47d;

        /// <summary>
        /// Dynamic factor influence factor
        /// </summary>
        [LHV("ISO 10300-1:2014", "Table 3")]
        [SFL("Cv6 Dynamic Factor Influence Factor", "c<sub>v6</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double RUDT => SHDT > 2d ? .12d / (SHDT - 1.74d) : 0.47d;

        /// <summary>
        /// Dynamic factor influence factor
        /// </summary>
        [LHV("ISO 10300-1:2014", "Table 3")]
        [SFL("Cv7 Dynamic Factor Influence Factor", "c<sub>v7</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double KUDT
        {
            get
            {
                // This has three bands. Above 2.5 the value is 1, above 1.5 it follows the sine
                // term, and otherwise it is 0.75. At a ratio of exactly 2 the sine term is zero,
                // giving 0.875.
                if (SHDT > 2.5) { return 1d; }
                else if (SHDT > 1.5d) { return .125 * System.Math.Sin(Math.PI * (SHDT - 2d)) + .875; }
                return 0.75d;
            }
        }

        /// <summary>
        /// Dynamic factor influence factor
        /// </summary>
        [LHV("ISO 10300-1:2014", "Table 3")]
        [SFL("Cv1,2 Dynamic Factor Influence Factor", "c<sub>v1,2</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double CUDT => UUDT + MUDT;

        /// <summary>
        /// Dynamic factor influence factor
        /// </summary>
        [SFL("Cv5,6 Dynamic Factor Influence Factor", "c<sub>v5,6</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        [LHV("ISO 10300-1:2014", "Table 3")]
        public double FUDT => QUDT + RUDT;

        /// <summary>
        /// Dynamic factor (Method C)
        /// </summary>
        [SFL("Dynamic Factor for Method C", "K<sub>V-C</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        [LHV("ISO 10300-1:2014", "21")]
        public double XUDT => System.Math.Pow(IUDT / (IUDT + System.Math.Sqrt(200d * AUDT)), -PUDT);

        /// <summary>
        /// Wheel tangential speed at outer end (heel) of reference cone
        /// </summary>
        [LHV("ISO 10300-1:2014", "22")]
        [SFL("Wheel Tangential Speed At Outer End (Heel) Of The Reference Cone", "v<sub>et2</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Speed)]
        public double AUDT
        {
            get
            {
                double Radius2 = SKGT.IKGT.IZO.IQL;
                // The wheel speed is scaled by the wheel IIUT-independent IQL value over the wheel
                // QEL value. This converts it to the outer end of the reference cone.
                double PitchVelocity_heel = (WUDT * Radius2) / SKGT.QEL;
                return PitchVelocity_heel;
            }
        }

        /// <summary>
        /// Auxiliary factor A for calculating the dynamic factor K<sub>v-c</sub>
        /// </summary>
        [LHV("ISO 10300-1:2014", "23")]
        [SFL("Auxiliary Factor A For Calculating The Dynamic Factor K<sub>V-C</sub>", "A", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double IUDT => 50d + 56d * (1d - PUDT);

        /// <summary>
        /// Auxiliary factor X for calculating the dynamic factor K<sub>v-c</sub>
        /// </summary>
        [SFL("Auxiliary Factor X For Calculating The Dynamic Factor K<sub>V-C</sub>", "X", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        [LHV("ISO 10300-1:2014", "24")]
        public double PUDT => 0.25d * System.Math.Pow(NUDT - 4d, 0.667);


        /// <summary>
        /// Gear accuracy grade (ISO 17485 standard)
        /// </summary>
        [SFL("Accuracy Grade According To ISO 17485", "B", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        [LHV("ISO 10300-1:2014", "25")]
        public double NUDT
        {
            get
            {
                // The reference length follows the gear that supplies the larger pitch deviation.
                // The pinion is chosen only when its deviation is the one used. When both
                // deviations are equal, the pinion value is used.
                double Radius2 = SKGT.IKGT.IZO.IIUT; if (VUDT == ZKGT.VCDT) { Radius2 = ZKGT.IKGT.IZO.IIUT; }
                // This is a continuous, unrounded grade derived from the pitch deviation, the
                // reference length and the normal module. A larger deviation gives a higher grade
                // number.
                var grade = 4d + 2.88539d * System.Math.Log((VUDT * 1000d) / (0.003 * Radius2 + 0.3 * DTDT + 0.005));
                return (grade);
            }
        }


        /// <summary>
        /// Maximum probable wheel tangential speed at outer end (heel) of reference cone
        /// </summary>
        [LHV("ISO 10300-1:2014", "26")]
        [SFL("Max Wheel Tangential Speed At Outer End (Heel) Of The Reference Cone", "v<sub>et2,max</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Speed)]
        public double OUDT => KWP.RT(IUDT + (13 - NUDT)) / 200;

        /// <summary>
        /// Pitch deviation to be used
        /// </summary>
        [SFL("Max Single Pitch Deviation", "f<sub>pt</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double VUDT => System.Math.Max(ZKGT.VCDT, SKGT.VCDT);

        /// <summary>
        /// Running-In Allowance
        /// </summary>
        [LHV("ISO 10300-1:2014", "44")]
        [SFL("Running-In Allowance", "y<sub>α</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double LUDT => 0.5d * (RunningInAllowanceOf(ZKGT) + RunningInAllowanceOf(SKGT));

        /// <summary>
        /// The wheel tangential speed
        /// </summary>
        public double WUDT => SKGT.NCDT;

        /// <summary>
        /// A sub-method for obtaining the running-in allowance based on the material class
        /// </summary>
        /// <param name="wpg">The gear to get the allowance for</param>
        private double RunningInAllowanceOf(WPG<TT> wpg)
        {
            // Each ISO material class maps to one of three allowance rules.
            switch (wpg.LCDT)
            {
                case Materials.ISOMaterialClasses.Grade_MQ:
                case Materials.ISOMaterialClasses.Grade_ME:
                case Materials.ISOMaterialClasses.Grade_ML:
                case Materials.ISOMaterialClasses.Grade_MX:
                case Materials.ISOMaterialClasses.Grade_TCOQ:
                case Materials.ISOMaterialClasses.Grade_TCOE:
                case Materials.ISOMaterialClasses.SemiACTCO:
                case Materials.ISOMaterialClasses.SemiAQ:
                case Materials.ISOMaterialClasses.CASTCO:
                    return ThroughHardenedAllowance(wpg);
                case Materials.ISOMaterialClasses.CastIron:
                case Materials.ISOMaterialClasses.CastIron_Cont_Sur:
                    return HMDT; // Cast Iron
                case Materials.ISOMaterialClasses.BulkCHardSinMed:
                case Materials.ISOMaterialClasses.Carbonitrided:
                case Materials.ISOMaterialClasses.InductionHard:
                case Materials.ISOMaterialClasses.FlameHard:
                case Materials.ISOMaterialClasses.Nitrided:
                    return TMDT; // Case Hardened/Nitrided Gears
                default:
                    // A material class outside the listed cases throws. Any new class has to be
                    // added to one of the groups.
                    throw new Exception("Bad Gear Finish");
            }
        }

        /// <summary>
        /// The running-in allowance for thru-hardened steel wheels
        /// </summary>
        [LHV("ISO 10300-1:2014", "41")]
        [SFL("Wheel Running-In Allowance For Through Hardened Steels", "y<sub>α</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double BUDT => ThroughHardenedAllowance(SKGT);

        /// <summary>
        /// The running-in allowance for thru-hardened steel pinions
        /// </summary>
        [LHV("ISO 10300-1:2014", "41")]
        [SFL("Pinion Running-In Allowance For Through Hardened Steels", "y<sub>α</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double ZUDT => ThroughHardenedAllowance(ZKGT);
        
        /// <summary>
        /// The running-in allowance of a through hardened steel gear
        /// </summary>
        /// <param name="wpg">The gear to get the allowance for</param>
        private double ThroughHardenedAllowance(WPG<TT> wpg)
        {
            // The deviation is multiplied by 10^6 for the formula and scaled back by 10^-6 at the
            // end. The stress value is scaled by 10^-6 in the same way.
            double BasicValue = VUDT * 1000000;
            double speed = WUDT;
            double stressLimit = (wpg.KPGT * 0.000001);
            // Example: a deviation of 20e-6 and KPGT of 1000e6 give 160 * 20 / 1000 = 3.2.
            double unlimitedAllowance = 160d * BasicValue / stressLimit;
            double DuraTool = unlimitedAllowance;

            // Above 5 up to 10 the allowance is capped at 12800 over the stress value, and above
            // 10 at 6400 over it. At 5 or below there is no cap. In the example above, 3.2 stays
            // below both caps.
            if (speed > 5 && speed <= 10) { DuraTool = System.Math.Min(12800d / stressLimit, unlimitedAllowance); }
            else if (speed > 10) { DuraTool = System.Math.Min(6400d / stressLimit, unlimitedAllowance); }

            // Returns to the deviation's own units. The example gives 3.2e-6.
            return DuraTool * 0.000001;
        }

        /// <summary>
        /// The running-in allowance for cast iron
        /// </summary>
        [LHV("ISO 10300-1:2014", "42")]
        [SFL("Running-In Allowance For Grey Cast Iron", "y<sub>α</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double HMDT
        {
            get
            {
                double BasicValue = VUDT * 1000000;
                double speed = WUDT;
                // Example: a deviation of 20e-6 gives 0.275 * 20 = 5.5. This is under both speed
                // caps of 22 and 11, so 5.5e-6 is returned.
                double DuraTool = 0.275 * BasicValue;
                if (speed > 5 && speed <= 10) { DuraTool = System.Math.Min(22, DuraTool); }
                else if (speed > 10) { DuraTool = System.Math.Min(11, DuraTool); }
                return DuraTool * 0.000001;
            }
        }

        /// <summary>
        /// The running-in allowance for nitrided and carburized gears
        /// </summary>
        [LHV("ISO 10300-1:2014", "43")]
        [SFL("Running-In Allowance For Case Hardened And Nitrided Gears", "y<sub>α</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double TMDT 
        {
            get
            {
                double BasicValue = VUDT * 1000000;
                // This rule has no speed dependence. Example: 20e-6 gives 1.5, and anything over 3
                // is capped at 3 before scaling back.
                double DuraTool = 0.075 * BasicValue;
                DuraTool = System.Math.Min(3.0, DuraTool);
                return DuraTool * 0.000001;
            }
        }

        /// <summary>
        /// The face load factor for contact
        /// </summary>
        [SFL("Face Load Factor (Contact)", "K<sub>Hβ</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double GMDT => PKGT.MCDT;

        /// <summary>
        /// The face load factor used in the ISO method C
        /// </summary>
        [SFL("Face Load Factor For Method C (Contact)", "K<sub>Hβ</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        [LHV("ISO 10300-1:2014", "27")]
        public double DMDT => PKGT.MCDT;

        /// <summary>
        /// The face load factor for bending
        /// </summary>
        [LHV("ISO 10300-1:2014", "28")]
        [SFL("Face Load Factor (Bending)", "K<sub>Fβ</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double UMDT => GMDT / MMDT;

        /// <summary>
        /// The lead and flank curvature factor for bending sresses
        /// </summary>
        [LHV("ISO 10300-1:2014", "29")]
        [SFL("Lengthwise Curvature Factor For Bending Stress", "K<sub>F0</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double MMDT
        {
            get
            {
                // When XBP.NG holds for both spiral angles at tolerance 1E-10, the curvature
                // formula is skipped. It uses the log of the sine of the wheel angle.
                bool StupidFlag = XBP.NG(KDDT, 1E-10) && XBP.NG(CDDT, 1E-10);

                // A cutter radius larger than the mean cone distance also gives a factor of 1.
                if (StupidFlag || CutterRadius > MeanConeDistance)
                {
                    return 1d;
                }

                // The exponent q is negative for wheel spiral angles between 0 and 90 degrees.
                double value = 0.211d * System.Math.Pow(JMDT / MeanConeDistance, EMDT) + 0.789d;

                // The result is clamped to the range [1, 1.15].
                if (value > 1.15d)
                {
                    return 1.15d;
                }

                return (value < 1d) ? 1d : value;
            }
        }

        /// <summary>
        /// An exponntial factor needed for determining the flank/lead curvature factor
        /// </summary>
        [LHV("ISO 10300-1:2014", "30")]
        [SFL("Exponent In The Formula For Lengthwise Curvature Factor", "q", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double EMDT => 0.279d / System.Math.Log10(System.Math.Sin(CDDT));


        /// <summary>
        /// The lengthwise tooth width of curvature radius for the gear
        /// </summary>
        [LHV("ISO 10300-1:2014", "31")]
        [SFL("Lengthwise Tooth Mean Radius Of Curvature", "ρ <sub>mβ</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Mass)]
        public double JMDT
        {
            get
            {
                CutterMethod CutMethod = SKGT.IKGT.BKDT;

                // Only two cutting methods are handled. Any other CutterMethod throws.
                if (CutMethod == CutterMethod.OneWidth)
                {
                    return CutterRadius;
                }
                else if (CutMethod == CutterMethod.TiltRollSkive)
                {
                    double coneDistance = MeanConeDistance;
                    double spiralAngle = CDDT;
                    double eta = CMDT;
                    // Combines cone distance, spiral angle, the intermediate angle and the cutter
                    // lead angle.
                    return coneDistance * System.Math.Cos(spiralAngle) * (System.Math.Tan(spiralAngle) + System.Math.Tan(eta) / (1 + System.Math.Tan(KMDT) * (System.Math.Tan(spiralAngle) + System.Math.Tan(eta))));
                }
                else
                {
                    throw new System.InvalidOperationException("Invalid Manufacture Method");
                }
            }
        }

        private double MeanConeDistance => SKGT.IKGT.KML;

        private double CutterRadius => SKGT.IKGT.MQL.OXV;

        private double BladeGroups => SKGT.IKGT.YKDT;


        /// <summary>
        /// The cutter lead angle
        /// </summary>
        [LHV("ISO 10300-1:2014", "32")]
        [SFL("Lead Angle Of Face Hobbing Cutter", "ν <sub>0</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        public double KMDT
        {
            get
            {
                double NormalModule = PKGT.YAGT.UBO;
                double bladeGroups = BladeGroups;
                // Math.Asin needs the argument in [-1, 1]. Module times blade groups over twice
                // the cutter radius must not exceed 1, or the result is NaN.
                return System.Math.Asin(NormalModule * bladeGroups / (2 * CutterRadius));
            }
        }

        /// <summary>
        /// An intermediate angle
        /// </summary>
        [SFL("η <sub>1</sub>", "η <sub>1</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle)]
        [LHV("ISO 10300-1:2014", "33")]
        public double CMDT
        {
            get
            {
                double Radius1 = MeanConeDistance;
                double Radius2 = CutterRadius;
                double RootPressure = CDDT;
                double ThickX = Radius1 * System.Math.Cos(RootPressure);
                // Law of cosines on the mean cone distance and the cutter radius, using the spiral
                // angle less the lead angle.
                double Thick = System.Math.Sqrt(KWP.RT(Radius1) + KWP.RT(Radius2) - 2 * Radius1 * Radius2 * System.Math.Sin(RootPressure - KMDT));
                double Thick2 = ThickX / Thick * (1 + BladeGroups / SKGT.IKGT.SYO * System.Math.Sin(SKGT.IKGT.IZO.GQL));
                // Math.Acos returns NaN if the ratio leaves [-1, 1].
                return System.Math.Acos(Thick2);
            }
        }

        /// <summary>
        /// The transverse load factor (contact)
        /// </summary>
        [LHV("ISO 10300-1:2014", "34")]
        [SFL("Transverse Load Factor for Contact", "K<sub>Hα</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double FMDT => PKGT.QCDT ? ApplyHypoidOffset(VMDT) : ApplyHypoidOffset(BMDT);

        /// <summary>
        /// The transverse load factor (Bending)
        /// </summary>
        [SFL("Transverse Load Factor for Bending Stress", "K<sub>Fα</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        [LHV("ISO 10300-1:2014", "34")]
        public double XMDT => PKGT.QCDT ? ApplyHypoidOffset(LMDT) : ApplyHypoidOffset(ZMDT);

        /// <summary>
        /// Transverse load factors for bevel gears with virtual contact ratio ≤ 2
        /// </summary>
        [LHV("ISO 10300-1:2014", "36")]
        [SFL("Transverse Load Factors for Bevel Gear with Virtual Contact Ratio Less or Equal to 2", "K<sub>H,Fα</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double AMDT => SHDT / 2 * (0.9 + 0.4 * TransverseLoadRatio());

        private double TransverseLoadRatio()
        {
            // The ratio uses the tangential force that already includes the application, dynamic
            // and face load factors.
            double N2 = VDDT * SDDT * OMV / PMDT;
            return N2;
        }

        /// <summary>
        /// The tangential force at mid-face width on the pitch cone
        /// </summary>
        [LHV("ISO 10300-1:2014", "37")]
        [SFL("Tangential Force At Mid-Face Width On The Pitch Cone", "F<sub>HntH</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Force)]
        public double PMDT => XDDT * VXTT * PUV * GMDT;

        /// <summary>
        /// Transverse load factors for spiral bevel gears with virtual contact ratio > 2
        /// </summary>
        [LHV("ISO 10300-1:2014", "38")]
        [SFL("Transverse Load Factor for Bevel Gear With Virtual Contact Ratio Greater Than 2", "K<sub>H,Fα</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double NMDT => 0.9 + 0.4d * System.Math.Sqrt(2d * (SHDT - 1d) / SHDT) * TransverseLoadRatio();

        /// <summary>
        /// Transverse load factors for spiral bevel and straddle spiral bevel gear
        /// </summary>
        protected double OMDT => (SHDT <= 2 ? AMDT : NMDT);

        /// <summary>
        /// Load factor for Method B (Contact)
        /// </summary>
        [LHV("ISO 10300-1:2014", "39")]
        [SFL("Preliminary Transverse Load Factor for Contact Method B", "K<sub>Hα-B</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double VMDT => EEV();

        /// <summary>
        /// Load factor for Method B (Bending)
        /// </summary>
        [LHV("ISO 10300-1:2014", "40")]
        [SFL("Transverse Load Factor for Bending Stress Method B", "K<sub>Fα-B</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double LMDT => JEV();

        private double SpecificLoad => XDDT * VXTT / EffectiveFaceWidth;

        private double GearTransverseLoadFactor(WPG<TT> wpg, bool bending)
        {
            double quality = NUDT;
            OPG geometry = wpg.IKGT;
            RZG material = wpg.SDV;

            // Uses the same 100000 specific-load threshold as the stiffness correction factor.
            bool highLoad = SpecificLoad >= 100000;
            if (material.UFV)
            {
                if (geometry.TCDT)
                {
                    if (highLoad)
                    {
                        // For quality grades above the last listed band, execution falls through
                        // to the formula value with a floor of 1.2.
                        if (quality <= 6) { return 1; } else if (quality <= 7d) { return 1.1; } else if (quality <= 8d) { return 1.2; }
                    }
                    double loadFactor = bending ? REV() : QEV();
                    return System.Math.Max(1.2, loadFactor);
                }
                else
                {
                    if (highLoad)
                    {
                        // The grade bands here are one step lower than when TCDT holds. Grades
                        // above 8 fall through to a floor of 1.4.
                        if (quality <= 5) { return 1; } else if (quality <= 6) { return 1.1; } else if (quality <= 7) { return 1.2; } else if (quality <= 8) { return 1.4; }

                    }
                    // The floor of 1.4 also applies to the HTDT value whenever the load is below
                    // the threshold.
                    return System.Math.Max(1.4, QDDT.HTDT);
                }
            }
            else
            {
                if (geometry.TCDT)
                {
                    if (highLoad)
                    {
                        // When UFV is false, each band allows a grade one step higher than in the
                        // UFV branch.
                        if (quality <= 7) { return 1; } else if (quality <= 8) { return 1.1; } else if (quality <= 9) { return 1.2; }
                    }
                    double loadFactor = bending ? REV() : QEV();
                    return System.Math.Max(1.2, loadFactor);
                }
                else
                {
                    if (highLoad)
                    {
                        if (quality <= 6) { return 1; } else if (quality <= 7) { return 1.1; } else if (quality <= 8) { return 1.2; } else if (quality <= 9) { return 1.4; }

                    }
                    return System.Math.Max(1.4, QDDT.HTDT);
                }
            }
        }
        /// <summary>
        /// The load factor (contact)
        /// </summary>
        [SFL("Preliminary Transverse Load Factor for Contact Method C", "K<sub>Hα-C</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double BMDT
        {
            get
            {
                double wheelFactor = GearTransverseLoadFactor(SKGT, false);
                double pinionFactor = GearTransverseLoadFactor(ZKGT, false);
                // The worse of the two gears governs the mesh.
                return System.Math.Max(wheelFactor, pinionFactor);
            }
        }

        /// <summary>
        /// The load factor (bending)
        /// </summary>
        [SFL("Transverse Load Factor for Bending Stress Method C", "K<sub>Fα-B</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Dimensionless)]
        public double ZMDT
        {
            get
            {
                double wheelFactor = GearTransverseLoadFactor(SKGT, true);
                // Uses the same band structure as contact. Only the formula fallback differs.
                double pinionFactor = GearTransverseLoadFactor(ZKGT, true);
                return System.Math.Max(wheelFactor, pinionFactor);
            }
        }

        private double PinionModulus => ZKGT.SDV.ELO;

        private double WheelModulus => SKGT.SDV.ELO;

        /// <summary>
        /// Factor Za or Zb for contact stresses
        /// </summary>
        [SFL("Elasticity Factor", "Z<sub>E</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.SqrtOfStress)]
        [LHV("ISO 10300-2:2014", "48")]
        public double ENGT
        {
            get
            {
                double PoissonsRatio1 = ZKGT.SDV.DWHT;
                double PoissonsRatio2 = SKGT.SDV.DWHT;
                // Depends on Math.PI, the Poisson ratios and the moduli of both gears. A zero
                // modulus on either gear makes the term infinite and the factor zero.
                return System.Math.Sqrt(1 / (Math.PI * ((1d - KWP.RT(PoissonsRatio1)) / PinionModulus + (1 - KWP.RT(PoissonsRatio2)) / WheelModulus)));
            }
        }

        /// <summary>
        /// Resultant modulus of elasticity
        /// </summary>
        [LHV("ISO 10300-2:2014", "52")]
        [SFL("Modulus Of Elasticity", "E", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Stress)]
        public double ELO
        {
            get
            {
                double MaterialModulus1 = PinionModulus;
                double MaterialModulus2 = WheelModulus;
                // Harmonic mean of the two moduli. Example: 210e9 and 105e9 give 140e9, and equal
                // moduli give that same modulus.
                return 2d * MaterialModulus1 * MaterialModulus2 / (MaterialModulus1 + MaterialModulus2);
            }
        }

        /// <summary>
        /// Mean relative roughness
        /// </summary>
        [LHV("ISO 10300-2:2014", "57")]
        [SFL("Mean Relative Roughness", "Rz<sub>10</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double TEDT => ((ZKGT.IKGT.OKDT + SKGT.IKGT.OKDT) / 2d) * System.Math.Pow(10d / (1000d * KEV()), 1d / 3d);

        /// <summary>
        /// Smallest radius of relative curvature of the two gears
        /// </summary>
        public double GEDT => System.Math.Min(ZKGT.SDV.RADG, SKGT.SDV.RADG);

        /// <summary>
        /// Whether both gears have the same radius of relative curvature
        /// </summary>
        public bool DEDT => XBP.WG(ZKGT.SDV.RADG, SKGT.SDV.RADG, 0.00000001);

        /// <summary>
        /// Gets a list of invalid properties
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Entries from the base class come first, then those of this class.
                foreach (var expr in base.invalidReportableProperties)
                {
                    yield return expr;
                }

                // QCDT means Method B is used, so Method C intermediate results are reported as
                // not applicable. Otherwise the Method B results are.
                if (PKGT.QCDT)
                {
                    yield return (() => XUDT);
                    yield return (() => AUDT);
                    yield return (() => IUDT);
                    yield return (() => PUDT);
                    yield return (() => NUDT);
                    yield return (() => OUDT);
                }
                else
                {
                    yield return (() => WDDT);
                    yield return (() => YDDT);
                    yield return (() => BDDT);
                    yield return (() => SDDT);
                    yield return (() => HUDT);
                    yield return (() => TUDT);
                    yield return (() => GUDT);
                    yield return (() => DUDT);
                }

                // The formula not selected by OMDT is listed. Above 2 that is the low-ratio
                // formula, and at or below 2 it is the high-ratio formula.
                if (SHDT > 2)
                {
                    yield return (() => AMDT);
                }
                else
                {
                    yield return (() => NMDT);
                }
            }
        }

        /// <summary>
        /// Preliminary transverse load factor for contact according to method B
        /// </summary>
        protected abstract double EEV();

        /// <summary>
        /// Transverse load factor for bending stress according to method B
        /// </summary>
        protected abstract double JEV();

        /// <summary>
        /// Transverse load factor for contact used by method C when the accuracy grade gives no fixed value
        /// </summary>
        protected abstract double QEV();

        /// <summary>
        /// Transverse load factor for bending used by method C when the accuracy grade gives no fixed value
        /// </summary>
        protected abstract double REV();

        /// <summary>
        /// Relative radius of curvature used for the mean relative roughness
        /// </summary>
        protected abstract double KEV();
        #endregion
    }
}
