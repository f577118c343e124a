/*
 * Models a hypoid gear set made of one wheel and one or more pinions, and derives its cone
 * distances, offset angles, flank pressure angles, addendum limits, contact ratios and cutter
 * values from a few stored inputs and from properties of the gears and the mesh. Most results are
 * computed on each read. The exception is a 22-slot main geometry array that CalculateMainGeometry
 * solves by iteration and Cache keeps under "EQ". Many public values are single slots of that
 * array. A second, 217-slot array is built in one straight pass. updateValidityMessage checks the
 * design after the base checks and attaches fix suggestions, which are tested on a disposable copy
 * where needed.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

namespace CALLEMEX
{

    /// <summary>
    /// The wheel is taken as element 0 of NTGT (DAGT) and the first pinion as element 0 of IFCT
    /// (GAGT). Nearly every formula below reads one or both of them.
    /// </summary>
    [Description("Klingelnberg Cyclo-Palloid Hypoid Gear Set Design")]
    public sealed class KXU : SXU
    {
        /// <summary>
        /// Delegates to the two-int constructor with 49 for the wheel and 12 for the single pinion,
        /// so a default set gets a pinion named plain "Pinion".
        /// </summary>
        public KXU()
            : this(49, 12) { }

        /// <summary>
        /// Stored offset. It is returned by LJL and written only through LJL's setter, which also
        /// calls AWRT.
        /// </summary>
        [BJV("Offset")]
        double offset = 0.04;
        /// <summary>
        /// <c>Driving Flank Normal Pressure Angle</c>
        /// </summary>
        [BJV("DrivingFlankNormalPressureAngle")]
        double drivingFlankNormalPressureAngle = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(19);
        /// <summary>
        /// <c>Coasting Flank Normal Pressure Angle</c>
        /// </summary>
        [BJV("CoastingFlankNormalPressureAngle")]
        double coastingFlankNormalPressureAngle = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(21);

        /// <summary>
        /// Rebuilds the set from XML through the base constructor. The pressure-angle fields and
        /// offset keep their initialisers unless something the base does overwrites them.
        /// </summary>
        public KXU(XmlElement P)
            : base(P) { }

        /// <summary>
        /// base(P, TT) must already have produced at least the wheel, because DAGT reads element 0
        /// of NTGT and throws on an empty list.
        /// </summary>
        public KXU(int P, int TT)
            : base(P, TT)
        {
            // The wheel's JRV is set before DRKT runs, so DRKT sees 0.06 rather than whatever the
            // new AXU carried.
            DAGT.JRV = 0.06;
            DRKT();
        }

        /// <summary>
        /// Shared, translatable validity texts. The four are raised by updateValidityMessage for
        /// the principal geometry, cutter width and undercut checks.
        /// </summary>
        static readonly TranslatableString0Parameters PrincipalGeometryInvalidMessage = "Principal Geometry not valid according to KN 3029";
        static readonly TranslatableString0Parameters CutterBladeTooWideMessage = "The Tip Width of the Cutter Blade is too wide for the Tooth Gap Width profile and will cause Cut-Off to occur";
        static readonly TranslatableString0Parameters CutterBladeTooNarrowMessage = "The Tip Width of the Cutter Blade is too narrow and/or the Number of Starts is too low for the Tooth Gap Width profile and will leave ridges";
        static readonly TranslatableString0Parameters PinionUndercutMessage = "The Addendum Modification Factor is lower than that required to ensure the Pinion will not be undercut";

        [NamedObjectList("Klingelnberg Cyclo-Palloid Hypoid Gears", Interleave = true)]
      public IReadOnlyList<AXU> NTGT
        {
            get
            {
                // Builds a fresh list on every read by casting each base element to AXU. Any
                // element of another type makes Cast throw InvalidCastException when the list is
                // enumerated.
                return base.NTGT.Cast<AXU>().ToList();
            }

        }

        [NamedObjectList("Klingelnberg Cyclo-Palloid Hypoid Meshes", Interleave = true)]
      public IReadOnlyList<CXU> MWRT
        {
            get
            {
                // Meshes of the set, returned as CXU through EWRT.
                return EWRT<CXU>();
            }
        }

        protected override void IHL(JCU P, JCU TT, int GT, int DT)
        {
            // Builds a mesh between two gears, which must both be AXU or the casts throw. The
            // created object is not returned or kept by this method.
            new CXU((AXU)P, (AXU)TT, GT, DT);
        }

        public override CXG MHL(LDU P)
        {
            // Wraps the supplied LDU, which must be a UUU, in an NXG bound to this set. UHL builds
            // the same type from XML.
            return new NXG(this, (UUU)P);
        }

      public CXU CMUT
        {
            get
            {
                // The CCU that VUV.DG picks from JTGT, cast to CXU. CalculateMainGeometry and
                // CalculateAdditionalGeometry read its LBZ, ITCT and PTCT.
                return (CXU)VUV.DG<CCU>(JTGT);
            }
        }

      public AXU DAGT
        {
            // Wheel of the set: DDL adds the wheel (constructed with false) before any pinion.
            get { return NTGT[0]; }
        }

      public AXU GAGT
        {
            // First pinion, taken from IFCT and cast to AXU. All pinion-side formulas here use
            // only this one.
            get { return (AXU)IFCT[0]; }
        }

      public CXU XGKT
        {
            get
            {
                // Declared without override, so it hides base.XGKT. Code holding an SXU reference
                // still gets the base member, while KXU callers get the typed CXU.
                return (CXU)base.XGKT;
            }
        }

        /// <summary>
        /// Computed once and stored under its key. Later calls return the stored value from
        /// Cache.FT without recomputing.
        /// </summary>
        public override double DML()
        {
            double result;

            if (!Cache.FT("PointWidthOfSpreadBladeOfWheelCutter", out result))
            {
                // Both flank angles enter only through the sum of their tangents. With the default
                // 19° and 21° that sum is about 0.3443 + 0.3839 = 0.7282, scaled by 1.25 and URKT
                // and then subtracted from π/2 - 2·MRKT before multiplying by MML.
                result = MML * (Math.PI / 2 - 2 * MRKT - 1.25 * (Math.Tan(KEKT) + Math.Tan(CEKT)) * URKT);
                Cache["PointWidthOfSpreadBladeOfWheelCutter"] = result;
            }
            return result;
        }

        public override CXG UHL(XmlElement P)
        {
            return new NXG(P, this);
        }

        /// <summary>
        /// P becomes the wheel's SYO, and each entry of TT becomes one pinion's SYO, in array
        /// order.
        /// </summary>
        protected override void DDL(int P, params int[] TT)
        {
            AXU wheel = new AXU(this, false);
            wheel.SYO = P;
            wheel.Name = "Wheel";
            QDW(wheel);
            int index = 1;
            // Naming depends on the pinion count. With TT = {12} the single pinion is "Pinion";
            // with TT = {12, 13} they become "Pinion 1" and "Pinion 2", since index starts at 1
            // and rises after each name.
            foreach (int teeth in TT)
            {
                AXU pinion = new AXU(this, true);
                pinion.SYO = teeth;
                if (TT.Length > 1)
                    pinion.Name = "Pinion " + index;
                else
                    pinion.Name = "Pinion";
                index++;
                QDW(pinion);
            }
        }

        protected override double UML
        {
            get
            {
                // Fixed value for this design type, with no inputs.
                return 0.4;
            }
        }

        [SFL("Mean Normal Module", "m<sub>n</sub>", MeasurementType.Length)]
        [Category("Main")]
        public override double MML
        {
            // Derived from slot 6 of the main geometry, cos(RRKT)·eq[2]/DAGT.SYO. It therefore
            // changes whenever the iteration result changes.
            get { return RJKT[6]; }
            // MML is an output here, so any assignment throws, including assignments made through
            // a base-class reference.
            set { throw new Exception("Cannot set normal module for hypoid gear, it is determined by other values"); }
        }

        [Category("Main")]
        [SFL("Offset", "a<sub>v</sub>", MeasurementType.Length)]
        public override double LJL
        {
            // The backing field is updated first, so AWRT and anything it triggers read the new
            // offset.
            get { return offset; }
            set
            {
                offset = value;
                AWRT();
            }
        }

        [SFL("Normal Pressure Angle", "&alpha;<sub>n</sub>", MeasurementType.Angle)]
        [Browsable(false)]
        [Category("Main")]
        public override double JBO
        {
            // Mean of the two flank angles. With the default 19° and 21° this is 20°. SML returns
            // the same mean.
            get { return MeanNormalPressureAngle; }
            set { throw new Exception("Cannot set normal pressure angle for hypoid gear, it is determined by other values"); }
        }

        [SFL(@"Pinion Pitch Diameter", "d<sub>o1</sub>", MeasurementType.Length)]
     public double VMKT
        {
            // Slot 9 of the main geometry plus twice TEKT projected by the sine of the pinion's
            // GQL.
            get { return RJKT[9] + 2 * TEKT * Math.Sin(GAGT.GQL); }
        }

        [SFL(@"Angle Modification Applied to Pinion", "&theta;<sub>k1</sub>", MeasurementType.Angle)]
        public override double WJL
        {
            // Always 0, so every division by Math.Cos(WJL) in this class divides by 1, and every
            // SMKT·Math.Sin(WJL) term is 0.
            get { return 0; }
            set { throw new Exception("Angle Modification Disabled for Klingelnberg Hypoid Gear"); }
        }

        [SFL("Pinion Factor", "F", MeasurementType.U)]
     public double LMKT
        {
            // Slot 8 of the main geometry. CalculateMainGeometry starts it at 1 and recomputes it
            // each pass as cos(RRKT)/cos(eq[7]).
            get { return RJKT[8]; }
        }

        [SFL("Mean Offset Angle", "&zeta;", MeasurementType.Angle)]
     public double WMKT
        {
            // Slot 3 of the main geometry, the arcsine that brings LJL into the iteration.
            get { return RJKT[3]; }
        }

        [SFL("Mean Offset Angle On Crown Wheel Plane", "&zeta;'", MeasurementType.Angle)]
     public double YMKT
        {
            // Slot 5 of the main geometry. KML·sin of this gives BMKT.
            get { return RJKT[5]; }
        }

/// <summary>
/// <c>Angle Modification Applied to Wheel</c>
/// </summary>
        [SFL("Angle Modification Applied to Wheel", "&theta;<sub>k2</sub>", MeasurementType.Angle)]
        public override double JML
        {
            get
            {
                // Fixed at 0, which makes every Math.Cos(JML) factor 1 and every Math.Sin(JML)
                // term 0 in the wheel formulas.
                double result = 0;
                return result;
            }
        }

        [SFL(@"Number of Teeth Of Crown Wheel", "z<sub>p</sub>", MeasurementType.U)]
        public override double QML
        {
            // With JML at 0 this is DAGT.SYO / sin(DAGT.GQL). For example, 49 with GQL = 70° gives
            // 49 / 0.9397 ≈ 52.14.
            get { return DAGT.SYO * Math.Cos(JML) / Math.Sin(DAGT.GQL); }
        }

        public override double KML
        {
            get
            {
                // Slot 11 of the main geometry, eq[2] / (2·sin eq[21]), unscaled because cos(JML)
                // is 1.
                double result = RJKT[11] * Math.Cos(JML);
                return result;
            }
        }

        protected override double RML()
        {
            // Outer wheel value, half the wheel JRV beyond KML. With KML = 100 and JRV = 30 this
            // gives 115, while CML gives 85.
            double result = KML + DAGT.JRV * Math.Cos(JML) / 2;
            return result;
        }

        public override string MUO(SFL P)
        {
            // Only the property whose name YFL.MT resolves for GXCT gets this symbol. Every other
            // property falls through to the base symbol.
            if (((NFL)P).Name == YFL.MT(this, () => GXCT))
                return "R<sub>e</sub>";
            else
                return base.MUO(P);
        }

/// <summary>
/// <c>The distance from the point of intersection of the pitch cone (pitch plane) to the mid-point at the inner edge of the tooth face.</c>
/// </summary>
        [SFL("Wheel Inner Cone Distance", "R<sub>i</sub>", MeasurementType.Length)]
        public override double CML
        {
            get
            {

                // Half the wheel JRV short of KML, mirroring RML.
                double result = KML - DAGT.JRV * Math.Cos(JML) / 2;
                return result;
            }
        }

       [SFL("Offset Crown Wheel Plane", "a'<sub>v</sub>", MeasurementType.Length)]
      public double BMKT
        {
            get
            {
                // KML projected by the sine of YMKT. MEKT and EEKT divide this by CML and GXCT.
                double result = KML * Math.Sin(YMKT);
                return result;
            }
        }

       [SFL("Pinion Face Width Crown Wheel Plane", "b'<sub>1</sub>", MeasurementType.Length)]
      public double ZMKT
        {
            get
            {
                // Difference of two XBP.FM results, at GXCT and at CML, both against BMKT. The
                // cosine divisor is 1 because WJL is 0.
                double result = (XBP.FM(GXCT, BMKT) - XBP.FM(CML, BMKT)) / Math.Cos(WJL);
                return result;
            }
        }

       [SFL("Pinion Face Width Inside Portion", "b<sub>1A</sub>", MeasurementType.Length)]
      public double SMKT
        {
            get
            {
                // Same form as ZMKT, but measured from CML up to KML instead of up to GXCT.
                double result = (XBP.FM(KML, BMKT) - XBP.FM(CML, BMKT)) / Math.Cos(WJL);
                return result;
            }
        }

       [SFL("Additional Face Width on Pinion", "b<sub>x</sub>", MeasurementType.Length)]
      public double HEKT
        {
            get
            {
                // Half the amount by which the pinion's JRV exceeds ZMKT. It is negative when ZMKT
                // is larger.
                double result = (GAGT.JRV - ZMKT) / 2;
                return result;
            }
        }

      public double TEKT
        {
            get
            {
                // Pinion JRV less SMKT and HEKT. For example, JRV 32, ZMKT 30 and SMKT 14 give
                // HEKT = 1 and TEKT = 17. VMKT uses this value.
                double result = GAGT.JRV - SMKT - HEKT;
                return result;
            }
        }

       [SFL("Pinion Mean Cone Distance", "R<sub>m</sub>", MeasurementType.Length)]
      public double GEKT
        {
            get
            {
                // Slot 10 of the main geometry. The iteration stops when this slot agrees with
                // slot 19.
                double result = RJKT[10] * Math.Cos(WJL);
                return result;
            }
        }

       [SFL("Pinion Inner Cone Distance", "R<sub>i</sub>", MeasurementType.Length)]
      public double DEKT
        {
            get
            {
                // GEKT minus SMKT, because cos(WJL) is 1. UEKT then adds ZMKT back.
                double result = GEKT - SMKT * Math.Cos(WJL);
                return result;
            }
        }

       [SFL("Pinion Outer Cone Distance", "R<sub>e</sub>", MeasurementType.Length)]
      public double UEKT
        {
            get
            {
                // Equals GEKT - SMKT + ZMKT with WJL at 0.
                double result = DEKT + ZMKT * Math.Cos(WJL);
                return result;
            }
        }

       [SFL("Inner Offset Angle", "&zeta;'<sub>i</sub>", MeasurementType.Angle)]
      public double MEKT
        {
            get
            {
                // Math.Asin returns NaN when BMKT exceeds CML in size. That NaN then flows into
                // JEKT, AEKT, IEKT, IML and OEKT.
                double result = Math.Asin(BMKT / CML);
                return result;
            }
        }

       [SFL("Outer Offset Angle", "&zeta;'<sub>e</sub>", MeasurementType.Angle)]
      public double EEKT
        {
            get
            {
                // Same as MEKT but against GXCT. It feeds only QEKT.
                double result = Math.Asin(BMKT / GXCT);
                return result;
            }
        }

       [SFL("Spiral Angle at Inner Diameter Pinion", "&beta;<sub>i1</sub>", MeasurementType.Angle)]
      public double JEKT
        {
            get
            {
                // NRKT shifted by the inner offset angle. AEKT, IEKT, IML and OEKT all read it.
                double result = NRKT + MEKT;
                return result;
            }
        }

       [SFL("Spiral Angle at Outer Diameter Pinion", "&beta;<sub>e1</sub>", MeasurementType.Angle)]
      public double QEKT
        {
            get
            {
                double result = PRKT + EEKT;
                return result;
            }
        }

       [SFL("HW", "HW", MeasurementType.Length)]
     public override double FML
        {
            get
            {
                // Twice MRKT·MML, plus WRKT times the summed tangents of the two flank angles.
                double result = 2 * (MRKT * MML) + WRKT * (Math.Tan(KEKT) + Math.Tan(CEKT));
                return result;
            }
        }

        public void REKT()
        {
            // The angle is computed once, before either setter runs. Setting KEKT calls AWRT and
            // changes JBO, but CEKT still gets the same value. With 19°, 21° and WEKT = 2°, both
            // become 20° - 1° = 19°.
            double angle = JBO - WEKT / 2;
            KEKT = angle;
            CEKT = angle;
        }

        /// <summary>
        /// <c>Driving Flank Normal Pressure Angle</c>
        /// </summary>
        [SFL("Driving Flank Normal Pressure Angle", "&alpha;<sub>nZ</sub>", MeasurementType.Angle)]
        [Category("Main")]
      public double KEKT
        {
            get { return drivingFlankNormalPressureAngle; }
            set
            {
                // Field first, then AWRT, as with the offset. CEKT's setter follows the same
                // order.
                drivingFlankNormalPressureAngle = value;
                AWRT();
            }
        }

        /// <summary>
        /// <c>Coasting Flank Normal Pressure Angle</c>
        /// </summary>
        [Category("Main")]
        [SFL("Coasting Flank Normal Pressure Angle", "&alpha;<sub>nS</sub>", MeasurementType.Angle)]
      public double CEKT
        {
            get { return coastingFlankNormalPressureAngle; }
            set
            {
                coastingFlankNormalPressureAngle = value;
                AWRT();
            }
        }

        double MeanNormalPressureAngle
        {
            get
            {
                // Plain average, so moving one flank by 2° moves JBO, SML and
                // MeanNormalPressureAngle by 1°.
                double result = (KEKT + CEKT) / 2;
                return result;
            }
        }

        [SFL("Cutter Blade Tip Width", "s<sub>a0</sub>", MeasurementType.Length)]
        public override double AML
        {
            get
            {
                // Fixed fraction of AVGT. CalculateAdditionalGeometry copies it into slots 199 and
                // 200.
                double result = .35 * AVGT;
                return result;
            }
        }

        [SFL("Inner Pitch Cone Diameter", "d<sub>i1</sub>", MeasurementType.Length)]
      public double XEKT
        {
            get
            {
                // Twice DEKT times the sine of the pinion's GQL, undivided because cos(WJL) is 1.
                double result = 2 * DEKT * Math.Sin(GAGT.GQL) / Math.Cos(WJL);
                return result;
            }
        }

        [SFL("Inner Pitch Surface Diameter", "d<sub>iE1</sub>", MeasurementType.Length)]
      public double AEKT
        {
            get
            {
                // Pinion SYO times VRKT, divided by the cosine of JEKT. PML subtracts this from
                // XEKT.
                double result = GAGT.SYO * VRKT / Math.Cos(JEKT);
                return result;
            }
        }

       [SFL("Respective Cone Distance", "R<sub>iE1</sub>", MeasurementType.Length)]
      public double IEKT
        {
            get
            {
                // AEKT brought back to a cone distance through the pinion's GQL. OEKT uses it
                // alongside CML.
                double result = AEKT / (2 * Math.Sin(GAGT.GQL));
                return result;
            }
        }

        public override double IML
        {
            get
            {
                // Divides pinion SYO by three factors built from JEKT, JBO and the pinion's GQL.
                // OGKT scales this result by VRKT.
                double result = GAGT.SYO / ((1 - KWP.RT(Math.Sin(JEKT)) * KWP.RT(Math.Cos(JBO))) * Math.Cos(JEKT) * Math.Cos(GAGT.GQL));
                return result;
            }
        }

      public double PEKT
        {
            get
            {
                // OEKT is added on the driving flank and subtracted on the coasting flank, so PEKT
                // + NEKT always equals KEKT + CEKT.
                double result = KEKT + OEKT;
                return result;
            }
        }

      public double NEKT
        {
            get
            {
                double result = CEKT - OEKT;
                return result;
            }
        }

      public double OEKT
        {
            get
            {
                // Arctangent of a ratio built from inner values (IEKT, CML, JEKT, NRKT). WEKT uses
                // the same structure with the mean values GEKT, KML, GAGT.KDL and RRKT.
                double result = Math.Atan(Math.Tan(GAGT.GQL) * Math.Tan(DAGT.GQL) / Math.Cos(YMKT) * ((IEKT * Math.Sin(JEKT) - CML * Math.Sin(NRKT)) / (IEKT * Math.Tan(GAGT.GQL) + CML * Math.Tan(DAGT.GQL))));
                return result;
            }
        }

      public double OGKT
        {
            get
            {
                // Only the smaller of the two corrected flank angles, PEKT or NEKT, enters, so
                // whichever flank is steeper has no effect here.
                double result = 1.1 * URKT - VRKT * IML * KWP.RT(Math.Sin(Math.Min(PEKT, NEKT))) / (2 * MML);
                return result;
            }
        }

       [SFL("Minimum Addendum Modification Factor", MeasurementType.U)]
        public override double PML
        {
            get
            {
                // The SMKT term is 0 because WJL is 0. What remains is OGKT minus the XEKT-AEKT
                // gap, projected and divided by 2·MML.
                double result = OGKT - SMKT * Math.Sin(WJL) / MML - (XEKT - AEKT) * Math.Cos(GAGT.GQL) / (2 * MML);
                return result;
            }
        }

        public override double NML
        {
            get
            {
                // FHTT plus the margin OGKT - PML. When FHTT equals PML this reduces to OGKT.
                double result = FHTT + OGKT - PML;
                return result;
            }
        }

      /// <summary>
      /// <c>Settling Angle</c>
      /// </summary>
      [SFL(@"Settling Angle", "&lambda;", MeasurementType.U)]
      public override double OML
        {
            get
            {
                // The JML term drops out because sin 0 is 0. The result is taken over GXCT, using
                // only the driving flank angle KEKT.
                double result = ((WRKT + FHTT * MML + 0.5 * DAGT.JRV * Math.Sin(JML)) / Math.Tan(KEKT) + WRKT * Math.Tan(KEKT)) / GXCT;
                return result;
            }
        }

      [SFL("Pinion Helix Angle At Base Circle Of Virtual Gear", "&Beta;<sub>b1</sub>", MeasurementType.Angle)]
      public double VEKT
        {
            get
            {
                // Arcsine of the pinion's KDL sine scaled by the cosine of the mean pressure
                // angle. JCKT then turns it into VML.
                double result = Math.Asin(Math.Sin(GAGT.KDL) * Math.Cos(JBO));
                return result;
            }
        }

      [SFL("Virtual Number Of Pinion Teeth At Mean Cone Distance", "z<sub>n1</sub>", MeasurementType.U)]
      public override double VML
        {
            get
            {
                // JCKT and KCKT handle the pinion and wheel sides. Each is given the angle
                // computed just above it.
                double result = JCKT(VEKT);
                return result;
            }
        }

      [SFL("Tooth Tip Width For Reduction", "b'<sub>k</sub>", MeasurementType.Length)]
      public override double LML
        {
            get
            {
                // SMKT scaled by where 0.3·MML lies between GCKT and QCKT. It is undefined when
                // those two are equal.
                double result = SMKT * (.3 * MML - GCKT) / (QCKT - GCKT);
                return result;
            }
        }

       [SFL("Width Of Tooth Tip Chamfer", "b<sub>k</sub>", MeasurementType.Length)]
      public override double WML
        {
            get
            {
                // Adds HEKT to LML and divides by the cosine of RCKT - QKKT. DJKT uses the same
                // angle difference.
                double result = (LML + HEKT) / Math.Cos(RCKT - QKKT);
                return result;
            }
        }

       [SFL("Wheel Helix Angle At Base Circle Of Virtual Gear", "&Beta;<sub>b1</sub>", MeasurementType.Angle)]
      public double LEKT
        {
            get
            {
                // Wheel counterpart of VEKT, using RRKT in place of the pinion's KDL.
                double result = Math.Asin(Math.Sin(RRKT) * Math.Cos(JBO));
                return result;
            }
        }

       [SFL(@"Virtual Number Of Wheel Teeth At Mean Cone Distance", "z<sub>n2</sub>", MeasurementType.U)]
      public override double YML
        {
            get
            {
                double result = KCKT(LEKT);
                return result;
            }
        }

      public double WEKT
        {
            get
            {
                // Mean-point version of OEKT. REKT halves it, and YEKT and BEKT apply it with
                // opposite signs to the two flanks.
                double result = Math.Atan(Math.Tan(GAGT.GQL) * Math.Tan(DAGT.GQL) / Math.Cos(YMKT) * ((GEKT * Math.Sin(GAGT.KDL) - KML * Math.Sin(RRKT)) / (GEKT * Math.Tan(GAGT.GQL) + KML * Math.Tan(DAGT.GQL))));
                return result;
            }
        }

      public double YEKT
        {
            get
            {
                // As with PEKT and NEKT, YEKT + BEKT always equals KEKT + CEKT.
                double result = KEKT + WEKT;
                return result;
            }
        }

      public double BEKT
        {
            get
            {
                double result = CEKT - WEKT;
                return result;
            }
        }

      public double TDKT(double P)
        {
            // Shared by both flanks. ZEKT passes YEKT and SEKT passes BEKT, so only the angle
            // argument differs between the two ratios.
            double result = (GAGT.CQKT(P) + DAGT.CQKT(P)) / (Math.PI * Math.Cos(P)) * (1 - KWP.RT(Math.Sin(RRKT)) * KWP.RT(Math.Cos(P)));
            return result;
        }

        [SFL(@"Profile Contact Ratio In Transverse Section - Driving Flank", "&epsilon;<sub>&alpha;Z</sub>", MeasurementType.U)]
        public double ZEKT
        {
            get
            {
                // Driving flank ratio. SEKT below gives the coasting flank.
                double result = TDKT(YEKT);
                return result;
            }
        }

      [SFL(@"Profile Contact Ratio In Transverse Section - Coasting Flank", "&epsilon;<sub>&alpha;S</sub>", MeasurementType.U)]
      public double SEKT
        {
            get
            {
                double result = TDKT(BEKT);
                return result;
            }
        }

        [SFL("Partial Face Contact Angle A", "&phi;<sub>&beta;v</sub>", MeasurementType.Angle)]
      public double HJKT
        {
            get
            {
                // Combines IRKT - ARKT with CCKT - FCKT weighted by OCKT over QML. A larger QML
                // shrinks the second term.
                double result = IRKT - ARKT + (CCKT - FCKT) * (OCKT / QML);
                return result;
            }
        }

        double FaceContactAuxiliaryAngle
        {
            get
            {
                // Uses slot 13 of the main geometry. Math.Asin gives NaN if KML/GXCT·sin(eq[13])
                // leaves [-1, 1], and GJKT inherits that NaN.
                double result = Math.Asin(KML / GXCT * Math.Sin(RJKT[13]));
                return result;
            }
        }

       [SFL("Partial Face Contact Angle B", "&phi;'<sub>&beta;</sub>", MeasurementType.Angle)]
      public double GJKT
        {
            get
            {
                // Wheel JRV times the tangent of the auxiliary angle, over CML. BML adds this to
                // HJKT.
                double result = DAGT.JRV * Math.Tan(FaceContactAuxiliaryAngle) / CML;
                return result;
            }
        }

        [SFL("Face Contact Angle", "&phi;<sub>&beta;</sub>", MeasurementType.Angle)]
        public override double BML
        {
            get
            {
                // Sum of the two partial angles, A and B.
                double result = HJKT + GJKT;
                return result;
            }
        }

     /// <summary>
     /// Weights the pinion's QEL by the ratio of wheel to pinion GQL cosines before adding the
     /// wheel's QEL. The sum is then scaled by cos(WMKT)/(2·sin DWET).
     /// </summary>
     public double FOUT => (DAGT.QEL + GAGT.QEL * (Math.Cos(DAGT.GQL) / Math.Cos(GAGT.GQL))) * Math.Cos(WMKT) / (2 * Math.Sin(DWET));

     /// <summary>
     /// UJKT subtracts this from the pinion's FUKT + KUKT.
     /// </summary>
     public double DJKT => GAGT.KUKT - (MCKT * MML + HEKT * Math.Tan(RCKT - QKKT)) * Math.Sin(QKKT);

     public double UJKT => GAGT.FUKT + GAGT.KUKT - DJKT;

     /// <summary>
     /// Compares the gap between the two wheel diameters below against 1e-5 through XBP.NG. When it
     /// returns false, updateValidityMessage raises PrincipalGeometryInvalidMessage with
     /// suggestions.
     /// </summary>
     public bool MJKT => XBP.NG(NominalWheelDiameter - WheelMeanPitchDiameter, 1e-5);

        /// <summary>
        /// Depends on MML, which comes from the iteration, and on RRKT. Changing RRKT moves both
        /// this value and MML.
        /// </summary>
        private double NominalWheelDiameter => DAGT.SYO * MML / Math.Cos(RRKT);

        /// <summary>
        /// Wheel MYO less the wheel JRV projected through the wheel's GQL. This is the same
        /// expression as eq[2], except that the iteration uses eq[21] in place of GQL.
        /// </summary>
        private double WheelMeanPitchDiameter => DAGT.MYO - DAGT.JRV * Math.Sin(DAGT.GQL);

      public double QDKT()
        {
            // Adds back exactly the term WheelMeanPitchDiameter subtracts. It is offered as the
            // NQL value in PrincipalGeometrySuggestions.
            return NominalWheelDiameter + DAGT.JRV * Math.Sin(DAGT.GQL);
        }

      public double RDKT()
        {
            // Difference between NQL and NominalWheelDiameter, spread over the sine of the wheel's
            // GQL. Its value is only offered when positive.
            return (NQL - NominalWheelDiameter) / Math.Sin(DAGT.GQL);
        }

      public double QJKT()
        {
            // Setting RRKT to this would make cos(RRKT) equal SYO·MML/WheelMeanPitchDiameter, if
            // MML stayed put. MML comes from an iteration that reads RRKT, so the suggestion is
            // rechecked on a copy. Math.Acos gives NaN for a ratio above 1, and NaN fails the ">
            // 0" test.
            return Math.Acos(DAGT.SYO * MML / WheelMeanPitchDiameter);
        }

        public double[] RJKT
        {
            // Cache.LT is given the key "EQ" and CalculateMainGeometry as the builder. The array
            // read here is what every RJKT[...] property uses.
            get { return Cache.LT("EQ", CalculateMainGeometry); }
        }

        private double[] CalculateMainGeometry()
        {
            // Only slots 3, 5, 6, 8, 9, 10, 11 and 13 are read outside this method. The rest are
            // intermediate values for this loop.
            double[] eq = new double[22];
            // Starting estimates for slots 21 and 20, taken from the mesh before the loop. Slot 20
            // starts as DWET minus slot 21.
            eq[21] = Math.Atan(CMUT.ITCT / (1 / CMUT.LBZ + CMUT.PTCT));
            eq[20] = DWET - eq[21];
            eq[1] = double.NaN;
            eq[8] = 1;
            do
            {
                // Each pass starts from the slot 21 value that the previous pass left at the end.
                // The first pass uses the estimate above.
                eq[2] = DAGT.MYO - DAGT.JRV * Math.Sin(eq[21]);
                // Math.Asin returns NaN if this ratio exceeds 1. Every later slot in the pass then
                // becomes NaN too.
                eq[3] = Math.Asin(2 * LJL / (eq[2] * (1 + eq[8] * Math.Cos(eq[21]) / (CMUT.LBZ * Math.Cos(eq[20])))));
                eq[20] = Math.Asin(Math.Cos(eq[3]) * CMUT.ITCT * Math.Cos(eq[21]) - CMUT.PTCT * Math.Sin(eq[21]));
                eq[4] = double.NaN;
                eq[5] = Math.Asin(Math.Sin(eq[3]) * CMUT.ITCT / Math.Cos(eq[20]));
                eq[6] = Math.Cos(RRKT) * eq[2] / DAGT.SYO;
                eq[7] = RRKT + eq[5];
                eq[8] = Math.Cos(RRKT) / Math.Cos(eq[7]);
                eq[9] = eq[2] * eq[8] / CMUT.LBZ;
                eq[10] = eq[9] / (2 * Math.Sin(eq[20]));
                eq[11] = eq[2] / (2 * Math.Sin(eq[21]));
                eq[12] = CRKT(eq[6]);
                eq[13] = Math.Atan(Math.Sin(eq[21]) * Math.Tan(eq[3]));
                eq[14] = NCKT(eq[6]).CutterRadius * KWP.RT(Math.Cos(RRKT - eq[12]));
                eq[15] = eq[11] * Math.Cos(RRKT + eq[13]) * Math.Cos(RRKT);
                eq[16] = Math.Sin(eq[5]) * Math.Cos(eq[13]) * Math.Cos(eq[12]);
                eq[17] = eq[11] * Math.Cos(RRKT) + NCKT(eq[6]).CutterRadius * Math.Sin(eq[12]);
                eq[18] = Math.Cos(eq[7]) * Math.Cos(RRKT + eq[13]) - Math.Sin(RRKT + eq[13] - eq[12]) * Math.Sin(eq[5]) / Math.Cos(RRKT - eq[12]);
                // Slot 19 is computed independently of slot 10. The loop ends only when the two
                // agree.
                eq[19] = eq[14] * eq[15] / (eq[16] * eq[17] + eq[14] * eq[18]);
                // Slot 20 is refined from slot 19, and slot 21 is rebuilt from it, ready for the
                // next pass.
                eq[20] = Math.Asin(eq[9] / (2 * eq[19]));
                eq[21] = Math.Acos((Math.Sin(eq[20]) * Math.Cos(eq[3]) * CMUT.ITCT + Math.Cos(eq[20]) * Math.Cos(eq[5]) * CMUT.PTCT) / (1 - KWP.RT(CMUT.ITCT) * KWP.RT(Math.Sin(eq[3]))));
            }
            while (Math.Abs(eq[10] - eq[19]) > eq[10] * 1E-06);
            return eq;
        }

        public double[] CJKT
        {
            // Built through Cache.LT under "EQAG", like RJKT. Nothing in this class reads its
            // slots.
            get { return Cache.LT("EQAG", CalculateAdditionalGeometry); }
        }

        private double[] CalculateAdditionalGeometry()
        {
            // One straight pass with no loop. Several slots are written out of index order because
            // they depend on later-numbered ones: slot 20 needs 23, and slot 141 needs 142.
            double[] eq = new double[217];
            // Slot 0 is 0, so every Math.Cos(eq[0]) below is 1 and every Math.Tan(eq[0]) is 0. For
            // example, slot 26 reduces to eq[22]/eq[25].
            eq[0] = 0;
            eq[1] = GAGT.SYO;
            eq[2] = DAGT.SYO;
            eq[3] = 1 / CMUT.LBZ;
            eq[4] = DAGT.JRV;
            eq[5] = LJL;
            eq[6] = NQL;
            eq[7] = VQL;
            eq[8] = GAGT.KDL;
            eq[9] = Math.Tan(GAGT.KDL);
            eq[10] = 1 / Math.Tan(DAGT.GQL);
            eq[11] = Math.Sin(DAGT.GQL);
            eq[12] = DAGT.YDKT;
            eq[13] = eq[5] * eq[11] / eq[12];
            eq[14] = Math.Cos(Math.Asin(eq[13]));
            eq[15] = eq[14] + eq[9] * eq[13];
            eq[16] = eq[3] * eq[12];
            eq[17] = GAGT.YDKT;
            eq[18] = 0;
            eq[19] = eq[12] / eq[10] + eq[17];
            eq[22] = LJL / (DAGT.YDKT * Math.Tan(DAGT.GQL) + GAGT.YDKT);
            eq[23] = Math.Asin(eq[22]);
            eq[20] = Math.Tan(eq[23]);
            eq[21] = Math.Sqrt(1 + KWP.RT(eq[20]));
            eq[24] = (eq[5] - eq[17] * eq[22]) / eq[12];
            eq[25] = Math.Tan(Math.Asin(eq[24]));
            eq[26] = eq[22] / (eq[25] * Math.Cos(eq[0])) + Math.Tan(eq[0]) * Math.Cos(eq[23]);
            eq[27] = Math.Cos(Math.Atan(eq[26]));
            eq[28] = eq[24] * Math.Cos(eq[0]) / eq[27];
            eq[29] = Math.Cos(Math.Asin(eq[28]));
            eq[30] = (eq[15] - eq[29]) / eq[28];
            eq[31] = eq[28] * (eq[9] - eq[30]);
            eq[32] = eq[3] * eq[31];
            eq[33] = eq[24] - eq[22] * eq[32];
            eq[34] = Math.Tan(Math.Asin(eq[33]));
            eq[35] = eq[22] / (eq[34] * Math.Cos(eq[0])) + Math.Tan(eq[0]) * Math.Cos(eq[23]);
            eq[36] = Math.Atan(eq[35]);
            eq[37] = Math.Cos(eq[36]);
            eq[38] = eq[33] * Math.Cos(eq[0]) / eq[37];
            eq[39] = Math.Asin(eq[38]);
            eq[40] = Math.Cos(eq[39]);
            eq[41] = Math.Tan(GAGT.KDL);
            eq[42] = GAGT.KDL;
            eq[43] = Math.Cos(eq[42]);
            eq[44] = RRKT;
            eq[45] = Math.Cos(eq[44]);
            eq[46] = Math.Tan(eq[44]);
            eq[47] = 1 / Math.Tan(DAGT.GQL);
            eq[48] = DAGT.GQL;
            eq[49] = Math.Sin(eq[48]);
            eq[50] = Math.Cos(eq[48]);
            eq[51] = (eq[17] + eq[12] * eq[32]) / eq[37];
            eq[52] = eq[12] / eq[50];
            eq[53] = eq[51] + eq[52];
            eq[54] = eq[12] * eq[45] / eq[49];
            eq[55] = eq[43] * eq[51] / eq[35];
            eq[56] = (eq[41] * eq[55] - eq[46] * eq[54]) / eq[53];
            eq[57] = -Math.Atan(-eq[56]);
            eq[58] = Math.Cos(-eq[57]);
            eq[59] = eq[41] * eq[56] / eq[51];
            eq[60] = eq[46] * eq[56] / eq[52];
            eq[61] = eq[54] * eq[55];
            eq[62] = (eq[54] - eq[55]) / eq[61];
            eq[63] = eq[59] + eq[60] + eq[62];
            eq[64] = (eq[41] - eq[46]) / eq[63];
            eq[65] = eq[64] / eq[58];
            eq[66] = eq[7] / eq[65];
            eq[67] = eq[3] * eq[50];
            eq[68] = eq[5] / (eq[34] * Math.Cos(eq[0])) - eq[17] * eq[35];
            // Slots 211 to 216 are helper values placed at the end of the array. They are used
            // immediately by later lines.
            eq[211] = 1 - eq[3];
            eq[212] = eq[35] * eq[37];
            eq[69] = eq[37] + eq[40] * eq[67];
            eq[70] = eq[49] * eq[51];
            eq[71] = eq[12] * eq[47] - eq[70];
            eq[72] = UXCT;
            eq[73] = GXCT;
            eq[74] = DAGT.JRV / 2;
            eq[75] = TUL;
            eq[76] = eq[12] * eq[46] / eq[7];
            eq[77] = eq[49] / eq[45] - eq[76];
            eq[78] = 2 * SML;
            eq[79] = Math.Sin(eq[78]);
            eq[80] = SML;
            eq[81] = Math.Cos(eq[80]);
            eq[82] = Math.Tan(eq[80]);
            eq[83] = eq[77] / eq[82];
            eq[84] = 0;
            eq[85] = double.NaN;
            eq[86] = double.NaN;
            eq[87] = DAGT.SDL;
            eq[88] = DAGT.HUL;
            eq[89] = 0;
            eq[90] = Math.Sin(eq[89]);
            eq[91] = 0;
            eq[92] = Math.Sin(eq[91]);
            eq[93] = DAGT.SDL;
            eq[94] = DAGT.HUL;
            eq[95] = OQL;
            eq[96] = TUL;
            // Holds TUL - OQL, the same difference DEL returns.
            eq[97] = eq[96] - eq[95];
            eq[96] = double.NaN;
            eq[98] = DAGT.ARL;
            eq[99] = Math.Sin(eq[98]);
            eq[100] = Math.Cos(eq[98]);
            eq[101] = DAGT.CRCT;
            eq[102] = Math.Sin(eq[101]);
            eq[103] = Math.Cos(eq[101]);
            eq[104] = 1 / Math.Tan(eq[101]);
            eq[105] = DAGT.XEL;
            eq[106] = eq[70] + eq[74] * eq[50];
            eq[107] = eq[106] - eq[93] * eq[49];
            eq[108] = (eq[72] * eq[90] - eq[87]) / eq[99];
            eq[109] = (eq[72] * eq[92] - eq[88]) / eq[102];
            eq[110] = eq[71] - eq[108];
            eq[111] = eq[71] + eq[109];
            eq[112] = eq[12] + eq[70] * eq[104];
            eq[113] = eq[5] / eq[112];
            eq[114] = Math.Cos(Math.Asin(eq[113]));
            eq[115] = eq[113] / eq[114];
            eq[116] = eq[103] * eq[114];
            eq[117] = Math.Asin(eq[116]);
            eq[118] = Math.Cos(eq[117]);
            eq[119] = Math.Tan(eq[117]);
            eq[120] = (eq[102] * eq[111] + eq[95]) / eq[103];
            eq[121] = (eq[5] * eq[113] * eq[103] - eq[111] * eq[102] - eq[95]) / eq[116];
            eq[122] = eq[38] * eq[67] / eq[69];
            eq[123] = Math.Atan(eq[122]);
            eq[213] = Math.Cos(eq[123]);
            eq[124] = eq[39] - eq[123];
            eq[214] = Math.Cos(eq[124]);
            eq[125] = eq[117] - eq[36];
            eq[215] = Math.Cos(eq[125]);
            eq[126] = eq[113] * eq[211] - eq[212];
            eq[216] = -eq[113] * eq[211] - eq[212];
            eq[127] = eq[213] / eq[214];
            eq[128] = eq[68] + eq[87] * eq[212];
            eq[129] = eq[118] / eq[215];
            eq[130] = eq[74] * eq[127];
            eq[131] = eq[128] + eq[130] * eq[129] + eq[75] * eq[126];
            eq[132] = eq[4] * eq[127] - eq[130];
            eq[133] = eq[128] - eq[132] * eq[129] + eq[75] * eq[216];
            eq[134] = eq[121] + eq[131];
            eq[135] = 2 * eq[119] * eq[134];
            eq[136] = eq[70] * eq[100] / eq[99] + eq[12];
            eq[137] = eq[5] / eq[136];
            eq[138] = Math.Asin(eq[137]);
            eq[139] = Math.Cos(eq[138]);
            eq[142] = eq[100] * eq[139];
            eq[143] = Math.Asin(eq[142]);
            eq[140] = (eq[99] * eq[110] + eq[95]) / eq[100];
            eq[141] = (eq[5] * eq[137] * eq[100] - eq[110] * eq[99] - eq[95]) / eq[142];
            eq[144] = Math.Cos(eq[143]);
            eq[145] = Math.Tan(eq[143]);
            eq[146] = 0;
            eq[147] = 0;
            eq[148] = eq[90] + eq[92];
            eq[149] = eq[96] - eq[4] * eq[148];
            eq[150] = eq[73] - eq[4];
            eq[151] = eq[117] - eq[143];
            eq[152] = Math.Sin(eq[151]);
            eq[153] = Math.Cos(eq[151]);
            eq[154] = Math.Tan(eq[151]);
            eq[155] = eq[115] / eq[102];
            eq[156] = Math.Sqrt(1 + eq[155] * eq[155]);
            eq[157] = 1 / eq[156];
            eq[158] = eq[155] * eq[157];
            eq[159] = eq[12] / eq[102];
            eq[160] = eq[12] / eq[103];
            eq[161] = eq[70] / eq[102];
            eq[162] = eq[161] * eq[118];
            eq[163] = eq[161] + eq[160];
            eq[164] = eq[3] / eq[114];
            eq[165] = eq[12] * eq[164] / eq[70];
            eq[166] = (1 - eq[165]) / eq[155];
            eq[167] = Math.Atan(eq[166]);
            eq[168] = Math.Sqrt(1 + eq[166] * eq[166]);
            eq[169] = 1 / eq[168];
            eq[170] = eq[169] * eq[166];
            eq[171] = eq[169] * eq[157] - eq[158] * eq[170];
            eq[172] = Math.Acos(eq[171]);
            eq[173] = Math.Sqrt(1 - eq[171] * eq[171]);
            eq[174] = eq[173] / eq[171];
            eq[175] = eq[173] * eq[161] / eq[119];
            eq[176] = (eq[175] - eq[159] * eq[170]) / eq[163];
            eq[177] = eq[170] * eq[171] / eq[160];
            eq[178] = eq[169] * eq[173] / eq[161] + eq[177];
            eq[179] = eq[171] / eq[159];
            eq[180] = eq[119] * eq[169] / eq[161] - eq[179];
            eq[181] = (eq[176] * eq[178] + eq[180]) / eq[158];
            eq[182] = eq[79] * eq[176];
            eq[183] = Math.Sqrt(1 + eq[182] * eq[182]);
            eq[184] = (eq[183] - 1) / eq[79] + eq[82];
            eq[185] = eq[184] - eq[176];
            eq[186] = Math.Atan(eq[185]);
            eq[187] = -eq[184] - eq[176];
            eq[188] = Math.Atan(eq[187]);
            eq[189] = (1 + eq[104] * eq[164]) / eq[155];
            eq[190] = eq[189] * eq[169] - eq[170];
            eq[191] = eq[75] - 2 * eq[87];
            eq[192] = eq[12] * eq[169];
            eq[193] = Math.PI * eq[192] / eq[2];
            eq[194] = 1 / eq[189] + eq[166];
            eq[195] = 0.5 * eq[4] * eq[194] * eq[169] / eq[193];
            eq[196] = eq[185] - eq[187];
            eq[197] = 0.5 * eq[75] + eq[95];
            eq[198] = eq[193] - eq[196] * eq[197];
            eq[199] = AML;
            eq[200] = eq[199];
            // Mixes slots 117 and 143 directly rather than through slots 151 and 152. The sine and
            // cosine are taken again here.
            eq[201] = (eq[121] + eq[131]) * Math.Sin(eq[117] - eq[143]) / Math.Cos(eq[117]) - (eq[141] - eq[121]) * Math.Sin(eq[143]);
            eq[202] = eq[12] * eq[3] * Math.Cos(eq[44]) / Math.Cos(eq[42]);
            eq[203] = eq[5] / (eq[34] * CMUT.ITCT) - eq[202] * eq[35];
            eq[204] = (0.5 * eq[135] - (eq[202] / eq[35] - eq[203] + eq[131]) * eq[35]) * eq[118];
            eq[205] = eq[201] - eq[204];
            eq[206] = eq[202] / eq[35] - eq[203];
            eq[207] = (eq[131] - eq[133]) / eq[118];
            eq[208] = eq[202] / Math.Sin(GAGT.GQL);
            eq[209] = eq[208] + (eq[131] - eq[203]) / eq[37] + Math.Sin(eq[143]) * eq[204] / eq[37];
            eq[210] = 2 * eq[209] * Math.Sin(eq[36]);
            return eq;
        }

        public override double YJL
        {
            get
            {
                // The sign follows the hand. With the default 0.04, a Right hand gives +0.04 and
                // every other hand gives -0.04.
                if (HandOfSpiral == CALLEMEX.Gears.Hand.Right)
                    return LJL;
                else
                    return -LJL;
            }
        }

    [Browsable(false)]
    public override double SML
        {
            // Same mean of the two flank angles as JBO.
            get { return (KEKT + CEKT) / 2; }
            // Assigning SML always throws.
            set { throw new InvalidOperationException("Cannot yet."); }
        }

        public sealed override bool RDL
        {
            // Sealed, so no subclass can change this.
            get { return true; }
        }

        public override JCU AHL(XmlElement P)
        {
            // Builds a gear from XML bound to this set. Unlike GDL, it does not add the gear
            // through QDW here.
            return new AXU(this, P);
        }

        /// <summary>
        /// A new pinion with the default properties, added to the set.
        /// </summary>
        public override RNU GDL()
        {
            // Created with true, like the pinions in DDL, and added through QDW. SYO and Name are
            // left as AXU sets them, since this method assigns neither.
            AXU pinion = new AXU(this, true);
            QDW(pinion);
            return pinion;
        }

        protected override CCU IHL()
        {
            // Parameterless mesh factory for this set type.
            return new CXU(this);
        }

        public override List<LYM> OptionsForDrawing(string drawing)
        {
            // No drawing options are offered for any name.
            return new List<LYM>();
        }

        public override VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            // The drawing of the mesh whose name matches, as listed; an empty drawable for any other name.
            foreach (CCU mesh in JTGT)
            {
                if (drawingName == mesh.DrawingName)
                {
                    return ((WIU)mesh).EOV(selectedDrawingOptions);
                }
            }
            return new VYM();
        }

        public override List<string> AvailableDrawings
        {
            get 
            {
                List<string> drawings = new List<string>();
                // The list follows JTGT order and uses the same DrawingName values that
                // CreateDrawable matches against, so every listed name resolves to a mesh drawing.
                foreach (CCU mesh in JTGT)
                    drawings.Add(mesh.DrawingName);
                return drawings;
            }
        }


        public override List<LYM> OptionsForContinuousAnimatableDrawing(string drawing)
        {
            return new List<LYM>();
        }

        public override VYM CreateContinuousAnimatableDrawing(string drawingName, double t, params string[] selectedDrawingOptions)
        {
            // No continuous animation exists for this set. Any name and time gives an empty
            // drawable.
            return new VYM();
        }

        public override List<string> AvailableContinuousAnimatableDrawings
        {
            get
            {
                return new List<string>();
            }
        }

        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            // Base checks run first, so their messages come before the ones added here.
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);

            // Range checks on RRKT (25° to 45°) and JBO (10° to 30°), run by status.LSRG with the
            // two stop flags. PDKT and NDKT are not in this list.
            status.LSRG(stopOnFirstError, stopOnFirstErrorOrWarning, new Func<FXL, bool>[] { ADKT, IDKT });

            // Each check below runs on its own. Several messages can be added in one call.
            if (!MJKT)
            {
                WXL p = PXL.ET(status, PrincipalGeometryInvalidMessage);
                p.YBRG = PrincipalGeometrySuggestions;
            }

            if (MKKT)
            {
                PXL.ET(status, CutterBladeTooWideMessage);
            }

            if (EKKT)
            {
                PXL.ET(status, CutterBladeTooNarrowMessage);
            }

            // This message goes through PXL.JT rather than PXL.ET. Its suggestion raises FHTT to
            // PML.
            if (FHTT < PML)
            {
                WXL p = PXL.JT(status, PinionUndercutMessage);
                p.YBRG = AddendumModificationSuggestions;
            }

            // PXL.ET is called here with WXL.GPN in place of one of the class's own message
            // strings.
            if (!VKKT)
            {
                WXL p = PXL.ET(status, WXL.GPN);
                p.YBRG = CutterSuggestions;
            }
        }


      public bool ADKT(FXL P)
        {
            // Bounds are given in degrees and converted to radians, because RRKT is held in
            // radians.
            return PXL.UT<KXU>(P, this, x => x.RRKT, CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(25), CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(45), false, true);
        }

      public bool IDKT(FXL P)
        {
            return PXL.UT<KXU>(P, this, x => x.JBO, CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(10), CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(30), false, true);
        }

      public bool PDKT(FXL P)
        {
            // PDKT and NDKT bound ERKT and JRKT to 8–120 with plain numbers and no unit
            // conversion.
            return PXL.UT<KXU>(P, this, x => x.ERKT, 8, 120, false, true);
        }

      public bool NDKT(FXL P)
        {
            return PXL.UT<KXU>(P, this, x => x.JRKT, 8, 120, false, true);
        }

        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                // Base entries are passed through first. This class then adds its own three
                // entries.
                foreach (Expression<GXL> setting in base.readOnlyProperties)
                    yield return setting;
                yield return () => VQL;
                yield return () => AVGT;
                yield return () => OCKT;
                // MCKT is reported read-only only while ECKT is true.
                if (ECKT)
                    yield return () => MCKT;
            }
        }

        public override double GEL
        {
            get 
            {                                                                                                                                                                                                             
                // QML and KRKT are read once into locals and reused by the formulas below.
                double crownWheelTeeth = QML;
                double auxiliaryAngle = KRKT;
                double angle = Math.PI / 2 - RRKT + auxiliaryAngle;
                // Distance from the sides KML and VQL and the angle between them, which is π/2 -
                // RRKT plus KRKT.
                double distance = Math.Sqrt(KWP.RT(KML) + KWP.RT(VQL) - 2 * KML * VQL * Math.Cos(angle));
                // Math.Acos returns NaN if this ratio exceeds 1, and the NaN then becomes the
                // result.
                double cutterAngle = Math.Acos(KML * Math.Cos(RRKT) * (crownWheelTeeth + OCKT) / (distance * crownWheelTeeth));
                double result = KML * Math.Cos(RRKT) * (Math.Tan(RRKT) + Math.Tan(cutterAngle) / (1 + Math.Tan(auxiliaryAngle) * (Math.Tan(RRKT) + Math.Tan(cutterAngle))));
                return result;                                                                                                       
            }
        }

        public override double DEL
        {
            // Same difference as slot 97 of CJKT.
            get { return TUL - OQL; }
        }

        public override double HEL(Gears.GearDesigns.Conical.ConicalManufactureMethods P)
        {
            // The manufacture method P is not read. The result depends only on the wheel and
            // pinion KEL, CutterPositionRadius, WheelApexDistance and the wheel's CRCT.
            double result = Math.Sin(GAGT.KEL - DAGT.KEL) / (Math.Cos(GAGT.KEL - DAGT.KEL) + CutterPositionRadius * Math.Tan(DAGT.CRCT) * Math.Cos(GAGT.KEL) / WheelApexDistance / Math.Cos(DAGT.KEL));
            return Math.Atan(result);
        }

        public override double TEL(Gears.GearDesigns.Conical.ConicalManufactureMethods P)
        {
            // P is ignored here as well. The value is then combined with LJL through XBP.YT.
            double result = QRL / (2 * DAGT.XRCT) - DAGT.IRL * Math.Cos(DAGT.YEL) / Math.Tan(DAGT.CRCT);
            result = XBP.YT(result, LJL);
            return result;
        }

        private double CutterPositionRadius
        {
            get
            {
                // Built from RRKT, the SYO ratio of wheel to pinion and DWET. Only its reciprocal
                // is used below, through Math.Atan(1 / factor).
                double factor = 1 / Math.Tan(RRKT) * (1 - DAGT.SYO / GAGT.SYO * Math.Sin(DWET)) / Math.Cos(DWET);
                double distance = 0.5 * (NQL - DAGT.JRV * Math.Sin(Math.Atan(1 / factor)));
                // Half of NQL less a JRV term, divided by the sine of the wheel's CRCT.
                return distance / Math.Sin(DAGT.CRCT);
            }
        }

        private double WheelApexDistance
        {
            get
            {
                // UXCT times the cotangent of the wheel's GQL. HEL divides by this, so a zero UXCT
                // divides by zero there.
                return UXCT * Math.Cos(DAGT.GQL) / Math.Sin(DAGT.GQL);
            }
        }

        private IEnumerable<SPV> PrincipalGeometrySuggestions()
        {
            List<AOV> suggestions = new List<AOV>();
            // A copy from MJY(false) receives the trial values, so this set is not changed while
            // testing. The using block disposes the copy afterwards.
            using (KXU copy = (KXU)MJY(false))
            {
                // A candidate is offered only if it is positive and the copy then passes MJKT. A
                // NaN candidate fails "> 0" and is skipped.
                if (QJKT() > 0)
                {
                    copy.RRKT = QJKT();
                    if (copy.MJKT)
                        suggestions.Add(PropertyFixes.Create<KXU, double, double>(this, x => x.RRKT, QJKT()));
                }
                // RRKT is put back before NQL is tried, so each test changes only one value
                // against the current design.
                copy.RRKT = RRKT;
                if (QDKT() > 0)
                {
                    copy.NQL = QDKT();
                    if (copy.MJKT)
                        suggestions.Add(PropertyFixes.Create<KXU, double, double>(this, x => x.NQL, QDKT()));
                }
                copy.NQL = NQL;
                // Third candidate, tested the same way on QRKT after NQL has been restored.
                if (RDKT() > 0)
                {
                    copy.QRKT = RDKT();
                    if (copy.MJKT)
                        suggestions.Add(PropertyFixes.Create<KXU, double, double>(this, x => x.QRKT, RDKT()));
                }
                copy.QRKT = NQL;
            }
            return suggestions;
        }

        private IEnumerable<SPV> AddendumModificationSuggestions()
        {
            // PML's formula in this class does not read FHTT, so applying this fix makes FHTT
            // equal PML and ends the FHTT < PML message.
            return new AOV[] { PropertyFixes.Create<KXU, double, double>(this, x => x.FHTT, PML) };
        }

        private IEnumerable<SPV> CutterSuggestions()
        {
            // Only offers a cutter when CutterRange.GetFirstWithRadiusAbove finds one for LKKT and the current module.
            // Otherwise the suggestion list is empty.
            if (CutterRange.GetFirstWithRadiusAbove(LKKT, MML, false) != null)
            {
                // GetFirstWithRadiusAbove is called a second time here to build the fix, with the
                // same LKKT, MML and false arguments.
                return new AOV[] { PropertyFixes.Create<KXU, CutterRange, CutterRange>(this, x => x.PCKT, CutterRange.GetFirstWithRadiusAbove(LKKT, MML, false)) };
            }
            return Array.Empty<SPV>();
        }
    }
}
