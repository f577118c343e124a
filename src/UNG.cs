/*
 * Computes the ISO 10300 Method B1 single-flank rating values for one gear member on top of
 * WPG<GPG>. Contact values are taken from the IPG exposed as BODT. The root-bending chain is built
 * here from cutter data and the virtual gear. That chain runs from edge radius, protuberance and
 * the three constructor coefficients through the auxiliary E, G, H and the iterated angle θ to
 * chordal thickness, fillet radius and moment arm, and from there to the form, stress-correction
 * and notch factors that feed DVDT. IsNonGenerated switches most geometry formulas between two
 * branches and also decides which reported properties are invalid. Apart from LGV nothing here
 * caches, so each property read recomputes its whole chain, including θ.
 */
using CALLEMEX.MathUtility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.GleasonCALLEMEXLink;
using CALLEMEX.Materials;
namespace CALLEMEX
{
    #region ISO 10300 - Method B1
    /// <summary>
    /// Sealed Method B1 rating that hands its stresses and factors to WPG through the protected
    /// overrides below.
    /// </summary>
    [Description("ISO 10300 Single Flank Rating Method B1")]

    public sealed class UNG : WPG<GPG>
    {
        #region Member Fields
        /// <summary>
        /// Read once from the OPG in the constructor and never changed afterwards, so every flank
        /// formula below shares the same three coefficients.
        /// </summary>
        private readonly double toolAddendum;
        private readonly double profileShiftCoefficient;
        private readonly double thicknessModificationCoefficient;
        #endregion
        #region Constructors

        public UNG(OPG P, CPG<GPG> TT) : base(P, TT)
        {
            toolAddendum = P.HCDT;
            profileShiftCoefficient = P.SKDT;
            thicknessModificationCoefficient = P.ZKDT;
        }
        #endregion


        private double ToolAddendum=> toolAddendum;

        /// <summary>
        /// Returns EKL when the requested flank matches CCDT (drive with CCDT true, or coast with
        /// CCDT false) and JKL otherwise. AuxiliaryE picks DMCT or UMCT by the same rule, so the
        /// two selections must change together.
        /// </summary>
        private double CutterEdgeRadius(bool driveFlank)=>(driveFlank &&CCDT || !CCDT &&!driveFlank)? IKGT.MQL.EKL: IKGT.MQL.JKL;

        private double NormalPressureAngle(bool driveFlank)=>VirtualGear.THDT(driveFlank);

        private double ProfileShiftCoefficient=> profileShiftCoefficient;

        private double ThicknessModificationCoefficient=>  thicknessModificationCoefficient;

        private double VirtualNumberOfTeeth(bool driveFlank)=>VirtualGear.OSGT(driveFlank);

        /// <summary>
        /// True only when ECDT is not Gear_Manual and CCDT is false. Every choice between the two
        /// formula sets, and the invalid-property list, depends on this flag.
        /// </summary>
        private bool IsNonGenerated=>PKGT.ECDT != GearMemberManufacturingProcess.Gear_Manual && CCDT == false;

        /// <summary>
        /// A direct cast, so an NKDT that is not a GPG throws InvalidCastException on first use.
        /// </summary>
        private GPG VirtualGear=>(GPG)IKGT.NKDT;


        private double VirtualTipDiameter(bool driveFlank)=>VirtualGear.BSGT(driveFlank);

         /// <summary>
         /// The 'as' cast yields null when FUV is not an IPG, and every read through BODT would
         /// then throw NullReferenceException.
         /// </summary>
         public IPG BODT=>FUV as IPG;
        /// <summary>
        /// Cached per failure mode. Pitting, contact (as the gear ratings ask it, WPG.WGV), static
        /// contact and reverse bending read the contact stress from BODT; every other mode returns MFDT.
        /// </summary>
        public override double LGV(FailureModes P)=>Cache.LT("CalculatedStressFor"+ (int)P,()=>
            (P==FailureModes.Pitting|| P==FailureModes.Contact|| P==FailureModes.StaticContact|| P==FailureModes.Bending_Reverse)?BODT.KJDT:MFDT);

        /// <summary>
        /// AEV hands ZODT and IEV hands SLDT to the base class.
        /// </summary>
        protected override double AEV()=>ZODT;
        protected override double IEV()=>SLDT;
        #region Clauses
        [SFL("Permissible Contact Stress Method B1", "σ<sub>HP-B1</sub>",  MeasurementType.Stress)]
        [LHV("ISO 10300-2:2014", "4")]
        public double ZODT
        {
            get
            {
                // Two of the six factors come from the IPG and four are inherited. The order of
                // multiplication does not matter, and any zero factor makes the result zero.
                double primaryFactor = BODT.IQDT;
                double secondaryFactor = BODT.UQDT;
                double  
               conditionFactor = DFDT;
                double  limitFactor = YJV ;
                return KPGT * limitFactor * primaryFactor * GFDT * conditionFactor * secondaryFactor;
            }
        }
        [LHV("ISO 10300-2:2014", "A 2")]

        [SFL("Permissible Contact Stress Use Bevel Slip Factor Method B1", "σ<sub>HP-B1</sub>", MeasurementType.Stress)]
        public double SODT
        {
            get
            {
                // CCDT selects XQDT over AQDT. Because the result scales ZODT, SODT follows every
                // change in ZODT.
                double slipFactor = CCDT ? BODT.XQDT : BODT.AQDT;
                return ZODT * slipFactor;
            }
        }
        #endregion

        /// <summary>
        /// Routed through the base WGV for Pitting. HVDT below instead divides SODT by BODT.CJDT
        /// directly, without WGV.
        /// </summary>
        [LHV("ISO 10300-2:2014", "5")]
        [SFL("Safety Factor (Contact) For Method B1", "S<sub>H-B1</sub>",  MeasurementType.Multiplier)]
        public double MKGT=>WGV(FailureModes.Pitting);

        [LHV("ISO 10300-2:2014", "5")]
        [SFL("Safety Factor (Contact) Use Bevel Slip Factor For Method B1", "S<sub>H-B1</sub>",  MeasurementType.Multiplier)]
        public double HVDT=>SODT / BODT.CJDT;

        private double VirtualBaseDiameter(bool driveFlank)=>VirtualGear.HHDT(driveFlank);
        #region Clauses
        /// <summary>
        /// PEV below exposes DVDT to the base class as the nominal value.
        /// </summary>
        [LHV("ISO 10300-3:2014", "1")]
        [SFL("Tooth Root Stress (Method B1)", "σ<sub>F-B1</sub>",  MeasurementType.Stress)]
        public double GVDT =>MFDT;
        #endregion


        [LHV("ISO 10300-3:2014", "2")]
        [SFL("Nominal Value Of Root Stress (Method B1)", "σ<sub>F0-B1</sub>",  MeasurementType.Stress)]
        public double   DVDT
        {
            get
            {
                double tangentialForce = BODT.XDDT;
                double faceWidth = BODT.MJDT.GTDT;
                // The form factor follows IsNonGenerated through SelectedToothFormFactor, while
                // NPGT always uses the FCDT flank.
                double formFactor = SelectedToothFormFactor;
                double stressCorrection = NPGT;
                double contactRatioFactor = BODT.OQDT;
                double bevelSpiralFactor = BODT.VQDT;
                double loadSharingFactor = BODT.TRDT;
                // Force is divided by face width and by DTDT, then multiplied by five factors.
                // Example: force 10000, width 30 and DTDT 5 give 66.67; with form factor 2.0,
                // correction 1.8 and the other three at 1, the result is 240.
                var nominalStress = tangentialForce / faceWidth / DTDT * formFactor * stressCorrection * contactRatioFactor * bevelSpiralFactor * loadSharingFactor;
                return nominalStress;
            }
        }

        /// <summary>
        /// PEV supplies DVDT and NEV supplies EWDT to WPG.
        /// </summary>
        protected override double PEV()=> DVDT; 
        protected override double NEV()=>EWDT; 
        #region Clauses
        [LHV("ISO 10300-3:2014", "3")]
        [SFL("Permissible Tooth Root Stress Method B1", "σ<sub>FP-B1</sub>", MeasurementType.Stress)]
        public double UVDT =>EFDT;
        #endregion

        [ LHV("ISO 10300-3:2014", "5")]
        [SFL("Safety Factor (Bending) For Method B1", "S<sub>F-B1</sub>", MeasurementType.Multiplier)]
        public double UKGT => WGV(FailureModes.Bending_Root);


        [LHV("ISO 10300-3:2014", "6")]
        [SFL("Tooth Form Factor For Generated Gear", "Y<sub>Fa</sub>",  MeasurementType.Unitless)]
        public double MVDT
        {
            get
            {
                   return ToothFormFactor(FCDT);
            }
        }

        private double ToothFormFactor(bool driveFlank)
        {
            // Computes 6·(moment arm/DTDT) divided by KWP.RT of (chordal thickness/DTDT). The
            // thickness is the mean over both flanks, while the moment arm is taken for the
            // requested flank only.
            var formFactor = 6 * BendingMomentArm(driveFlank) / DTDT / KWP.RT(RootChordalThickness / DTDT);
            // Generated teeth get the extra factor cos(load application angle)/cos(XCDT);
            // non-generated teeth keep the plain ratio.
            if (!IsNonGenerated)
            {
                formFactor *= Math.Cos(LoadApplicationAngle(driveFlank))/ Math.Cos(XCDT(driveFlank));
            }
            return formFactor ;
        }

        /// <summary>
        /// OLDT and MVDT both call ToothFormFactor(FCDT), and the IsNonGenerated test inside that
        /// method does the real branching. This switch keeps the value tied to whichever property
        /// is reported as valid.
        /// </summary>
        private double SelectedToothFormFactor
        {
            get
            {
                if (IsNonGenerated)
                {
                    return OLDT;
                }
                return MVDT;
            }
        }

        [LHV("ISO 10300-3:2014", "7")]
        [SFL("Auxiliary Quantities E For Generated Gear Drive Flank", "E<sub>D</sub>",  MeasurementType.Unitless)]
        public double QVDT => AuxiliaryE(true);
        [LHV("ISO 10300-3:2014", "7")]
        [SFL("Auxiliary Quantities E For Generated Gear Coast Flank", "E<sub>C</sub>", MeasurementType.Unitless)]
        public double RVDT => AuxiliaryE(false);


        private double AuxiliaryE(bool driveFlank)
        {
            // Non-generated gears use the XCDT angle; generated ones use the virtual gear's THDT
            // angle.
            var pressureAngle = IsNonGenerated ? XCDT(driveFlank) : NormalPressureAngle(driveFlank);
            double protuberance;
            // Uses the same flank/CCDT pairing as CutterEdgeRadius, so protuberance and edge
            // radius are always taken from the same side.
            if (CCDT&&driveFlank || !CCDT && !driveFlank)
            {
                protuberance = IKGT.MQL.DMCT;
            }
            else
            {
                protuberance = IKGT.MQL.UMCT;
            }
            var edgeRadius = CutterEdgeRadius(driveFlank);
            // Example: DTDT 5, thickness coefficient 0, addendum 6.25, angle 20°, edge radius 1,
            // protuberance 0 gives 3.927 − 2.275 − 0.700 ≈ 0.952.
            var auxiliaryE = (Math.PI / 4d - ThicknessModificationCoefficient) * DTDT - ToolAddendum * Math.Tan(pressureAngle) - (edgeRadius * (1 - Math.Sin(pressureAngle)) - protuberance) / Math.Cos(pressureAngle);
            return auxiliaryE;
        }

        [LHV("ISO 10300-3:2014", "8")]
        [SFL("Auxiliary Quantities G For Drive Side", "G<sub>D</sub>",  MeasurementType.Unitless)]
        public double CVDT => AuxiliaryG(true);
        [ SFL("Auxiliary Quantities G For Coast Side", "G<sub>C</sub>",  MeasurementType.Unitless),LHV("ISO 10300-3:2014", "8")]
        public double FVDT => AuxiliaryG(false);

        /// <summary>
        /// Continuing the example: 1/5 − 6.25/5 + 0 = −1.05. A negative G is normal when the
        /// addendum exceeds the edge radius.
        /// </summary>
        private double AuxiliaryG(bool driveFlank) => CutterEdgeRadius(driveFlank) / DTDT - ToolAddendum / DTDT + ProfileShiftCoefficient;
        [SFL("Auxiliary Quantities H For Drive Side", "H<sub>D</sub>",  MeasurementType.Unitless),LHV("ISO 10300-3:2014", "9")]
        public double AVDT => AuxiliaryH(true);
         
        [LHV("ISO 10300-3:2014", "9")]
        [SFL("Auxiliary Quantities H For Coast Side", "H<sub>C</sub>", MeasurementType.Unitless)]
        public double IVDT => AuxiliaryH(false);


        /// <summary>
        /// Continuing with zv 30 and E/DTDT 0.1904: 2/30·(1.5708 − 0.1904) − 1.0472 ≈ −0.955.
        /// </summary>
        private double AuxiliaryH(bool driveFlank) => 2d / VirtualNumberOfTeeth(driveFlank) *( Math.PI/ 2d - AuxiliaryE(driveFlank) / DTDT)-Math.PI/3d;

        [SFL("Auxiliary Quantities θ For Drive Side", "θ<sub>D</sub>",  MeasurementType.Unitless), LHV("ISO 10300-3:2014", "10")]
        public double NVDT => AuxiliaryTheta(true);
        [SFL("Auxiliary Quantities θ For Coast Side", "θ<sub>C</sub>", MeasurementType.Unitless), LHV("ISO 10300-3:2014", "10")]
        public double OVDT => AuxiliaryTheta(false);
        /// <summary>
        /// θ is the angle at which factor·tanθ − H − θ is zero. With factor 2·(−1.05)/30 = −0.07
        /// and H −0.955, the residual is near zero at θ ≈ 0.872 rad.
        /// </summary>
        private double AuxiliaryTheta(bool driveFlank)
        {
            // tan has poles at ±π/2 inside this range, so the residual is not continuous over the
            // whole interval.
            var range= new DoubleRange(-Math.PI, Math.PI);
          var factor = 2d * AuxiliaryG(driveFlank) / VirtualNumberOfTeeth(driveFlank);
            var auxiliaryH = AuxiliaryH(driveFlank);
            var solver = new IRN((theta, arguments) => factor * Math.Tan(theta) - auxiliaryH - theta , range, 1E-9, 1E-8);
            // QD is given π/6 before FU is read. A new IRN is built on each call, and several
            // properties call this method, so every read repeats the iteration.
            solver.QD(Math.PI / 6); var result=solver.FU();
            return result;
        }
        #region Clauses
        [ LHV("ISO 10300-3:2014", "11")]
        [SFL("Tooth Root Chordal Thickness Per Flank For Generated Gear Drive Flank", "s<sub>FnD</sub>", MeasurementType.Length)]
        public double LVDT=>RootChordalThicknessPerFlank(true);

        [SFL("Tooth Root Chordal Thickness Per Flank For Generated Gear Coast Flank", "s<sub>FnC</sub>", MeasurementType.Length), LHV("ISO 10300-3:2014", "11")]
        public double WVDT=>RootChordalThicknessPerFlank(false);

        private double RootChordalThicknessPerFlank(bool driveFlank)
        {
            if (IsNonGenerated)
            {
                // Non-generated thickness is π·DTDT − 2E − √3·ρ. Example: DTDT 5, E 0.952 and ρ 1
                // give 15.708 − 1.904 − 1.732 ≈ 12.07.
                return Math.PI * DTDT - 2 * AuxiliaryE(driveFlank) - 2 * CutterEdgeRadius(driveFlank) * Math.Cos(Math.PI / 6);
            }
            else
            {
                var theta = AuxiliaryTheta(driveFlank);
                // Generated example with zv 30, θ 0.872, G −1.05 and ρ/DTDT 0.2: 30·sin(0.175) ≈
                // 5.229, and √3·(−1.632 − 0.2) ≈ −3.174, so the thickness is 5·2.055 ≈ 10.28.
                return DTDT * (VirtualNumberOfTeeth(driveFlank) * Math.Sin(Math.PI / 3 - theta) + Math.Sqrt(3) * (AuxiliaryG(driveFlank) / Math.Cos(theta) - CutterEdgeRadius(driveFlank) / DTDT));
            }
        }

        [LHV("ISO 10300-3:2014", "12")]
        [SFL("Tooth Root Chordal Thickness For Generated Gear", "s<sub>Fn</sub>", MeasurementType.Length)]
        public double BVDT => 0.5 * (LVDT + WVDT);

        /// <summary>
        /// ALDT and BVDT both average RootChordalThicknessPerFlank over the two flanks, so both
        /// branches give the same number. The branch inside that method is what follows
        /// IsNonGenerated.
        /// </summary>
        private double RootChordalThickness => IsNonGenerated ? ALDT : BVDT;

        [LHV("ISO 10300-3:2014", "13")]
        [SFL("Root Fillet Radius For Generated Gear Drive Flank", "ρ<sub>FD</sub>",  MeasurementType.Length)]
        public double SVDT => RootFilletRadius(true);
        [SFL("Root Fillet Radius For Generated Gear Coast Flank", "ρ<sub>FC</sub>", MeasurementType.Length), LHV("ISO 10300-3:2014", "13")]
        public double HLDT => RootFilletRadius(false);

        private double RootFilletRadius(bool driveFlank)
        {
            var radius = CutterEdgeRadius(driveFlank);
            if (!IsNonGenerated)
            {
                var theta = AuxiliaryTheta(driveFlank);
                var auxiliaryG = AuxiliaryG(driveFlank);
                // Generated teeth add 2·KWP.RT(G)·DTDT/cosθ divided by (zv·KWP.RT(cosθ) − 2G). If
                // that denominator reaches zero the radius becomes infinite, and NotchParameter
                // then becomes zero.
                radius += 2 * KWP.RT(auxiliaryG) * DTDT / Math.Cos(theta) / (VirtualNumberOfTeeth(driveFlank) *
                    KWP.RT(Math.Cos(theta))
                    - 2d * auxiliaryG);
            }
            return radius;
        }

        [LHV("ISO 10300-3:2014", "14")]
        [SFL("Bending Moment Arm For Generated Gear", "h<sub>Fa</sub>", MeasurementType.Length)]
        public double GLDT=>BendingMomentArm(FCDT);

        private double BendingMomentArm(bool driveFlank)
        {
            if (IsNonGenerated)
            {
                var  tanAngle= Math.Tan(XCDT(driveFlank));
                // Computes ha − ρ/2 + DTDT − (π/4 + xsm − tanα)·DTDT·tanα, with α taken from XCDT
                // for the requested flank.
                return ToolAddendum - CutterEdgeRadius(driveFlank) / 2 + DTDT - (Math.PI / 4d + ThicknessModificationCoefficient - tanAngle) * DTDT * tanAngle;
            }
            else
            {
                var theta = AuxiliaryTheta(driveFlank);

                var auxiliaryG = AuxiliaryG(driveFlank);
                var auxiliaryAngle = AuxiliaryAngle(driveFlank);
                // Computes DTDT/2 times (the tip term (cosγ − sinγ·tan αFan)·dva/DTDT, minus
                // zv·cos(60° − θ), minus G/cosθ, plus ρ/DTDT), with γ from AuxiliaryAngle.
                var momentArm = DTDT / 2d * ((Math.Cos(auxiliaryAngle) - Math.Sin(auxiliaryAngle) * Math.Tan(LoadApplicationAngle(driveFlank))) * VirtualTipDiameter(driveFlank) / DTDT - VirtualNumberOfTeeth(driveFlank) * Math.Cos(Math.PI / 3 - theta) - auxiliaryG / Math.Cos(theta) + CutterEdgeRadius(driveFlank) / DTDT);
                return momentArm;
            }
        }

        [LHV("ISO 10300-3:2014", "15")]
        [SFL("Load Application Angle At Tooth Tip Of Virtual Cylindrical Gear (Method B1)", "α<sub>Fan</sub>", MeasurementType.Angle)]
        public double ULDT=> LoadApplicationAngle(FCDT);

        /// <summary>
        /// FEV and XEV pass IQDT and UQDT to the base. ZODT reads the same two values, so both
        /// paths stay in step.
        /// </summary>
        protected override double FEV() => BODT.IQDT; 
        protected override double XEV() => BODT.UQDT; 

        /// <summary>
        /// Both terms depend on TipPressureAngle, so a bad base-to-tip diameter ratio corrupts the
        /// load angle as well.
        /// </summary>
        private double LoadApplicationAngle(bool driveFlank) => TipPressureAngle(driveFlank) - AuxiliaryAngle(driveFlank);

        [SFL("Normal Pressure Angle At Tooth Tip", "α<sub>an</sub>", MeasurementType.Angle),LHV("ISO 10300-3:2014", "16")]
        public double ELDT=> TipPressureAngle(FCDT);

        /// <summary>
        /// Math.Acos returns NaN when the base diameter exceeds the tip diameter, and 0 when the
        /// two are equal.
        /// </summary>
        private double TipPressureAngle(bool driveFlank) => Math.Acos(VirtualBaseDiameter(driveFlank) / VirtualTipDiameter(driveFlank));

       [LHV("ISO 10300-3:2014", "17")]
        [SFL("Auxiliary Angle For Tooth Form And Tooth Correction Factor", "γ<sub>a</sub>", MeasurementType.Angle)]
        public double QLDT => AuxiliaryAngle(FCDT);

        private double AuxiliaryAngle(bool driveFlank)
        {
            var pressureAngle = NormalPressureAngle(driveFlank);
            // The first term is (π/2 + 2·(x·tanα + xsm))/zv. With x and xsm at 0 and zv 30 it is
            // π/60 ≈ 0.0524 rad, before the two NU terms are added.
            return 1 / VirtualNumberOfTeeth(driveFlank) * (Math.PI / 2d + 2d * (ProfileShiftCoefficient * Math.Tan(pressureAngle) + ThicknessModificationCoefficient)) + XBP.NU(pressureAngle) - XBP.NU(TipPressureAngle(driveFlank));
        }

        [LHV("ISO 10300-3:2014", "18")]
        [SFL("Tooth Root Chordal Thickness Per Flank For Non-Generated Gear Drive Flank", "s<sub>FnD</sub>", MeasurementType.Length)]
        public double KLDT=>RootChordalThicknessPerFlank(true);

       [SFL("Tooth Root Chordal Thickness Per Flank For Non-Generated Gear Coast Flank", "s<sub>FnC</sub>", MeasurementType.Length), LHV("ISO 10300-3:2014", "18")]
        public double CLDT=>RootChordalThicknessPerFlank(false);

        [LHV("ISO 10300-3:2014", "19")]
        [SFL("Auxiliary Quantities E For Non-Generated Gear Drive Flank", "E<sub>D</sub>",  MeasurementType.Unitless)]
        public double FLDT =>AuxiliaryE(true);

        [SFL("Auxiliary Quantities E For Non-Generated Gear Coast Flank", "E<sub>C</sub>",  MeasurementType.Unitless), LHV("ISO 10300-3:2014", "19")]
        public double XLDT => AuxiliaryE(false);

        [LHV("ISO 10300-3:2014", "20")]
        [SFL("Tooth Root Chordal Thickness For Non-Generated Gear", "s<sub>Fn</sub>", MeasurementType.Length)]
        public double ALDT => 0.5 * (KLDT + CLDT);

        [LHV("ISO 10300-3:2014", "21")]
        [SFL("Root Fillet Radius For Non-Generated Gear Drive Flank", "ρ<sub>FD</sub>",  MeasurementType.Length)]
        public double ILDT=>RootFilletRadius(true);
        [SFL("Root Fillet Radius For Non-Generated Gear Coast Flank", "ρ<sub>FC</sub>", MeasurementType.Length), LHV("ISO 10300-3:2014", "21")]
        public double PLDT => RootFilletRadius(false);

        [LHV("ISO 10300-3:2014", "22")]
        [SFL("Bending Moment Arm For Non-Generated Gear", "h<sub>Fa</sub>", MeasurementType.Length)]
        public double NLDT => BendingMomentArm(FCDT);

        [LHV("ISO 10300-3:2014", "23")]
        [SFL("Tooth Form Factor For Non-Generated Gear", "Y<sub>Fa</sub>",  MeasurementType.Unitless)]
        public double OLDT => ToothFormFactor(FCDT);
        #endregion


        #region Clauses
        [LHV("ISO 10300-3:2014", "24")]
        [SFL("Stress Correction Factor", "Y<sub>Sa</sub>", MeasurementType.Unitless)]
        public double NPGT => StressCorrectionFactor(FCDT);

        private double StressCorrectionFactor(bool driveFlank)
        {
            var notchParameter = NotchParameter(driveFlank);
            var lengthRatio = LengthRatio(driveFlank);

            // Example: L 1.5 and q 2 give 1.395·2^(1/2.743) ≈ 1.395·1.288 ≈ 1.80.
            return (1.2 + 0.13 * lengthRatio) * Math.Pow(notchParameter, 1 / (1.21 + 2.3 / lengthRatio));
        }

        [LHV("ISO 10300-3:2014", "25")]
        [SFL("L<sub>a</sub>", "L<sub>a</sub>",  MeasurementType.Unitless)]
        public double LLDT => LengthRatio(FCDT);

        /// <summary>
        /// Divides the mean chordal thickness of both flanks by the moment arm of the requested
        /// flank. A zero moment arm makes L infinite.
        /// </summary>
        private double LengthRatio(bool driveFlank) => RootChordalThickness / BendingMomentArm(driveFlank);
        [LHV("ISO 10300-3:2014", "26")]
        [SFL("Notch Parameter", "q<sub>s</sub>",  MeasurementType.Unitless)]
        public double YLDT => NotchParameter(FCDT);

        /// <summary>
        /// Example: thickness 10.28 and fillet radius 2 give q ≈ 2.57. A zero fillet radius gives
        /// infinity.
        /// </summary>
        private double NotchParameter(bool driveFlank) => RootChordalThickness / 2d / RootFilletRadius(driveFlank);
        #endregion

        /// <summary>
        /// Roughness is in metres: the 1E-6 and 4E-5 limits below pair with the 1 μm and 40 μm
        /// labels on the factor properties.
        /// </summary>
        private double MeanRoughness => IKGT.VKDT;
        #region Clauses
        [LHV("ISO 10300-3:2014", "36-41")]
        [SFL("Relative Surface Condition Factor for Method B1", "Y<sub>R,relT-B1</sub>",  MeasurementType.Unitless)]
        public double SLDT
        {
            get
            {
                // The material class picks one of three formula pairs. Below 1E-6 a constant is
                // returned, up to 4E-5 a power law is used, and rougher values throw. Any unlisted
                // class throws "Bad Steel Type".
                switch (LCDT)
                {
                    case ISOMaterialClasses.General_Through_Hardened_Steels:
                    case ISOMaterialClasses.Through_Hardened_Wrought_Steels:
                    case ISOMaterialClasses.Normalized_Steels:
                    case ISOMaterialClasses.Pearlitic_Forged_Steels:
                    case ISOMaterialClasses.Pearlitic_Cast:
                    case ISOMaterialClasses.Pearlitic_Sintered_Steels:
                    case ISOMaterialClasses.General_Case_Hardened_Steels:
                    case ISOMaterialClasses.Case_Hardened_Wrought_Steels:


                        if (MeanRoughness < 1E-6) return HWDT;
                        if (MeanRoughness <= 4E-5) return DWDT;
                        else
                            throw new Exception("Bad Flank Roughness");

                    case ISOMaterialClasses.General_Non_Hardened_Steels:
                    case ISOMaterialClasses.Non_Hardened_Wrought_Steels:
                        if (MeanRoughness < 1E-6) return TWDT;
                        if (MeanRoughness <= 4E-5) return UWDT;
                        else
                            throw new Exception("Bad Flank Roughness");

                    case ISOMaterialClasses.Grey_Cast_Iron_ASTM_Class_20_35:
                    case ISOMaterialClasses.Grey_Cast_Iron_ASTM_Class_40_60_Grade1:
                    case ISOMaterialClasses.Grey_Cast_Iron_ASTM_Class_40_60_Grade2:
                    case ISOMaterialClasses.General_NitridedAndNitroCarburized_Forged_Steels:
                    case ISOMaterialClasses.General_NitridedAndNitroCarburized_Cast_Steels:
                        if (MeanRoughness < 1E-6) return GWDT;
                        // This group uses a strict < 4E-5, so exactly 4E-5 throws here while the
                        // two groups above accept it.
                        if (MeanRoughness < 4E-5) return MWDT;
                        else
                            throw new Exception("Bad Flank Roughness");

                    default:

                        throw new Exception("Bad Steel Type");
                }
            }
        }
        /// <summary>
        /// These constants are returned for the below-1E-6 range without reading the roughness.
        /// </summary>
        [LHV("ISO 10300-3:2014", "36")]
        [SFL("Relative Surface Condition Factor For Through Hardened And Case Hardened Steels (Mean Roughness < 1μm)", "Y<sub>R,relT</sub>",  MeasurementType.Unitless)]
        public double HWDT => 1.12;
        [LHV("ISO 10300-3:2014", "37")]
        [SFL("Relative Surface Condition Factor For Non-Hardened Steels (Mean Roughness < 1μm)", "Y<sub>R,relT</sub>",  MeasurementType.Unitless)]
        public double TWDT => 1.07;
        [SFL("Relative Surface Condition Factor For Grey Cast Iron, Nitrided And Nitro Carburized Steels (Mean Roughness < 1μm)", "Y<sub>R,relT</sub>",  MeasurementType.Unitless), LHV("ISO 10300-3:2014", "38")]
        public double GWDT => 1.025;

        /// <summary>
        /// Multiplying by 1000000 converts to μm before 1 is added. Example: 10 μm gives 11^0.1 ≈
        /// 1.271, so the factor is 1.674 − 0.529·1.271 ≈ 1.002.
        /// </summary>
        [LHV("ISO 10300-3:2014", "39")]
        [SFL("Relative Surface Condition Factor For Through Hardened And Case Hardened Steels ( 1μm =< Mean Roughness =< 40μm)", "Y<sub>R,relT</sub>",  MeasurementType.Unitless)]
        public double DWDT => 1.674 - 0.529 * Math.Pow((1000000 * MeanRoughness + 1), 0.1);

        [SFL("Relative Surface Condition Factor For Non-Hardened Steels ( 1μm =< Mean Roughness =< 40μm)", "Y<sub>R,relT</sub>",  MeasurementType.Unitless), LHV("ISO 10300-3:2014", "40")]
        public double UWDT => 5.306 - 4.203 * Math.Pow((1000000 * MeanRoughness + 1), 0.01);

        [LHV("ISO 10300-3:2014", "41")]
        [SFL("Relative Surface Condition Factor For Grey Cast Iron, Nitrided And Nitro Carburized Steels ( 1μm =< Mean Roughness =< 40μm)", "Y<sub>R,relT</sub>",  MeasurementType.Unitless)]
        public double MWDT => 4.299 - 3.259 * Math.Pow((1000000 * MeanRoughness + 1), 0.005);

        [ LHV("ISO 10300-3:2014", "42")]
        [SFL("Relative Notch Sensitivity Factor For Method B1", "Y<sub>δ,relT-B1</sub>",  MeasurementType.Unitless)]
        public double EWDT
        {
            get
            {
                // A new TBG is built from SDV on each read, and its UT serves as the material
                // factor in both square roots.
                var materialFactor = new TBG(SDV).UT;
                var stressDrop = JWDT;
                var referenceStressDrop = 1.2;
                // Equals 1 when the stress drop matches the 1.2 reference. For a positive material
                // factor it is above 1 for larger drops and below 1 for smaller ones. A negative
                // product under a root gives NaN.
                return (1 + Math.Sqrt(materialFactor *1000* stressDrop)) / (1 + Math.Sqrt(materialFactor * 1000*referenceStressDrop));
            }
        }
        /// <summary>
        /// Uses the FCDT flank. q 2.5 gives exactly the 1.2 reference used in EWDT, so EWDT is 1
        /// there.
        /// </summary>
        [LHV("ISO 10300-3:2014", "43")]
        [SFL("Relative Stress Drop In Notch Root", "Χ <sup>X</sup>",  MeasurementType.Unitless)]
        public double JWDT => 0.2 * (1 + 2 * NotchParameter(FCDT));
        #endregion
        #region Reportable Properties
        /// <summary>
        /// Iterator: base entries are yielded first, then twelve generated-only properties for
        /// non-generated gears or nine non-generated ones otherwise. IsNonGenerated is read only
        /// when enumeration reaches it, not when the property is fetched.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                if (this.IsNonGenerated)
                {
                    yield return () => this.MVDT;
                    yield return () => this.BVDT;
                    yield return () => this.LVDT;
                    yield return () => this.WVDT;
                    yield return () => this.SVDT;
                    yield return () => this.HLDT;
                    yield return () => this.QVDT;
                    yield return () => this.RVDT;
                    yield return () => this.GLDT;
                    yield return () => this.ELDT;
                    yield return () => this.ULDT;
                    yield return () => this.QLDT;
                }
                else
                {
                    yield return () => this.OLDT;
                    yield return () => this.ALDT;
                    yield return () => this.KLDT;
                    yield return () => this.CLDT;
                    yield return () => this.ILDT;
                    yield return () => this.PLDT;
                    yield return () => this.FLDT;
                    yield return () => this.XLDT;
                    yield return () => this.NLDT;
                }

            }
        }
        #endregion
    }
    #endregion
}
