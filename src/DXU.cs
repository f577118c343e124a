/*
 * Models a gear set design as a subclass of SXU. It builds one gear named "Wheel" and one or more
 * pinions as JXU gears, pairs them through UXU meshes, and works out most geometry on demand from
 * a few stored inputs such as MML, JBO and the first gear's JRV. Setting MML or JBO stores the
 * value and then calls AWRT. Two solvers write results back: IGKT iterates to a fixed point and
 * stores it in PGKT and NGKT, and YGKT takes Newton steps on FHTT. updateValidityMessage runs the
 * checks and attaches delegates that later build suggested property fixes, some of them by trying
 * values on a disposable copy of the design.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Klingelnberg Cyclo-Palloid Spiral Bevel Gear Set Design")]
    public sealed class DXU : SXU
    {
        /// <summary>
        /// Shared by every instance. updateValidityMessage adds each of these messages to the
        /// status when its check fails: this one when DDKT is false, then cutOffMessage for MKKT,
        /// ridgesMessage for EKKT and undercutMessage when FHTT is below PML.
        /// </summary>
        private static readonly TranslatableString0Parameters notValidToKN3028Message = (TranslatableString0Parameters)"Design not valid according to KN 3028";
        private static readonly TranslatableString0Parameters cutOffMessage = (TranslatableString0Parameters)
            "The Tip Width of the Cutter Blade is too wide for the Tooth Gap Width profile and will cause Cut-Off to occur";
        private static readonly TranslatableString0Parameters ridgesMessage = (TranslatableString0Parameters)
            "The Tip Width of the Cutter Blade is too narrow and/or the Number of Starts is too low for the Tooth Gap Width profile and will leave ridges";
        private static readonly TranslatableString0Parameters undercutMessage = (TranslatableString0Parameters)
            "The Addendum Modification Factor is lower than that required to ensure the Pinion will not be undercut";

        public const string MQM = "Default Create Klingelnberg Spiral Bevel Gear Set Design Report";

        /// <summary>
        /// Backing field for MML. Its initial value of 0.0105 applies before any setter runs, so
        /// this assignment does not trigger AWRT.
        /// </summary>
        [BJV("MeanNormalModule")]
        private double meanNormalModule = 0.0105;
        /// <summary>
        /// Backing field for JBO, held in radians. The default of 20 degrees is converted once at
        /// construction.
        /// </summary>
        [BJV("NormalPressureAngle")]
        private double normalPressureAngle = UnitConversions.ToRadians(20.0);

        /// <summary>
        /// Chains to the (54, 9) constructor, then writes 0.0105 through the MML setter. Unlike the
        /// field initializer, the setter also calls AWRT.
        /// </summary>
        public DXU() : this(54, 9)
        {
            MML = 0.0105;
        }

        /// <summary>
        /// Loads everything through the base XML constructor. Unlike the tooth-count constructor,
        /// it does not compute JRV or call DRKT.
        /// </summary>
        public DXU(XmlElement element) : base(element)
        {
        }

        public DXU(int wheelTeeth, int pinionTeeth) : base(wheelTeeth, new int[] { pinionTeeth })
        {
            // RDKT() reads NQL, MML, RRKT and the first gear's SYO and GQL, so those must already
            // hold usable values when the base constructor returns. JRV is assigned before DRKT
            // runs.
            DAGT.JRV = RDKT();
            DRKT();
        }

        [NamedObjectList("Klingelnberg Cyclo-Palloid Spiral Bevel Gears", Interleave = true)]
        public new IReadOnlyList<JXU> NTGT => base.NTGT.Cast<JXU>().ToList();

        [NamedObjectList("Klingelnberg Cyclo-Palloid Spiral Bevel Meshes", Interleave = true)]
        public new IReadOnlyList<UXU> MWRT => this.EWRT<UXU>();
        protected override void IHL(JCU gear1, JCU gear2, int index1, int index2) => new UXU((JXU)gear1, (JXU)gear2, index1, index2);

        public UXU CMUT => (UXU)VUV.DG(JTGT);
        /// <summary>
        /// DDL adds the wheel before any pinion. For a design built that way, index 0 here is the
        /// gear named "Wheel".
        /// </summary>
        public JXU DAGT => NTGT[0];
        public JXU GAGT => (JXU)IFCT[0];
        public new UXU XGKT => (UXU)base.XGKT;

        /// <summary>
        /// Holds the value IGKT stores through PGKT. It stays at 0 until IGKT runs or PGKT is set.
        /// </summary>
        private double pointPressureAngleInNormalSection;
        public override double DML()
        {
            // The result is computed once and kept under this cache key until the cache entry is
            // removed. For example, MRKT 0, JBO 20° and MML 0.0105 give (1.5708 −
            // 2.5·0.36397)·0.0105 ≈ 0.00694.
            if (!Cache.FT("PointWidthOfSpreadBladeOfWheelCutter", out double result))
            {
                result = (Math.PI / 2.0 + 2.0 * MRKT - 2.5 * Math.Tan(JBO)) * MML;
                Cache["PointWidthOfSpreadBladeOfWheelCutter"] = result;
            }
            return result;
        }

        public override CXG UHL(XmlElement element) => new AXG(element, this);

        protected override void DDL(int wheelTeeth, params int[] pinionTeeth)
        {
            // The wheel is created with the false flag and gets its tooth count from the first
            // argument. It is added before the pinions so that NTGT[0] is the wheel.
            var gear = new JXU(this, false)
            {
                SYO = wheelTeeth,
                Name = "Wheel"
            };
            QDW(gear);
            int pinionIndex = 1;
            foreach (var toothCount in pinionTeeth)
            {
                var pinion = new JXU(this, true)
                {
                    SYO = toothCount
                };
                // A single pinion is named "Pinion". Several pinions become "Pinion 1", "Pinion 2"
                // and so on, in argument order. An empty array leaves only the wheel.
                if (pinionTeeth.Length > 1)
                    pinion.Name = $"Pinion {pinionIndex}";
                else
                    pinion.Name = "Pinion";
                pinionIndex++;
                QDW(pinion);
            }
        }
        /// <summary>
        /// Casts the analysis to UUU, so any other analysis type throws InvalidCastException.
        /// </summary>
        public override CXG MHL(LDU analysis) => new AXG(this, (UUU)analysis);
        protected override double UML => 0.76d;
        [SFL("Mean Normal Module", "m<sub>n</sub>", MeasurementType.Length)]
        [Category("Main")]
        public override double MML
        {
            get => meanNormalModule;
            // Accepts any value, including zero or negative, without validation. Range problems
            // surface later in AGKT and in the checks in updateValidityMessage.
            set
            {
                meanNormalModule = value;
                AWRT();
            }
        }
        protected override bool EML => true;
        [Category("Main")]
        [SFL("Normal Pressure Angle", "&alpha;<sub>n</sub>", MeasurementType.Angle)]
        public override double JBO
        {
            get => normalPressureAngle;
            // The value is taken as radians. IDKT later reports it against the 10° to 30° range.
            set
            {
                normalPressureAngle = value;
                AWRT();
            }
        }
        [SFL("Mean Transverse Module", "m<sub>et</sub>", MeasurementType.Length)]
        public double GCDT => MML / Math.Cos(RRKT);
        public override double JML => -WJL;
        [SFL("Number of Teeth Of Crown Wheel", "z<sub>p</sub>", MeasurementType.NumberOfTeeth)]
        public override double QML => DAGT.SYO * Math.Cos(WJL) / Math.Sin(DAGT.GQL);
        protected override double RML()
        {
            double result = NQL * Math.Cos(WJL) / (2.0 * Math.Sin(DAGT.GQL));
            return result;
        }

        public override string MUO(SFL description)
        {
            // YFL.MT takes the property as an expression, so renaming GXCT keeps this match
            // working. Every other description falls through to the base symbol.
            if (((NFL)description).Name == YFL.MT(this, () => GXCT)) return "R<sub>e</sub>";
            return base.MUO(description);
        }
        public override double KML => XBP.EM(GXCT, CML);
        [SFL("Wheel Inner Cone Distance", "R<sub>i</sub>", MeasurementType.Length)]
        public override double CML => GXCT - DAGT.JRV * Math.Cos(WJL);
        public bool AGKT
        {
            get
            {
                bool result = true;
                // The result is true exactly when VRKT ≤ MML ≤ ORKT; the first test follows from
                // the other two. Equal values count as valid.
                if (VRKT > ORKT || VRKT > MML || MML > ORKT)
                {
                    result = false;
                }
                return result;
            }
        }
        [SFL("HW", "HW", MeasurementType.Length)]
        public override double FML
        {
            get
            {
                // Uses MRKT with its sign. The matching term inside IGKT uses Math.Abs(MRKT), so
                // the two agree only when MRKT is not negative.
                double result = 2.0 * (MRKT * MML + WRKT * Math.Tan(JBO));
                return result;
            }
        }
        [SFL("Cutter Blade Tip Width", "s<sub>a0</sub>", MeasurementType.Length)]
        public override double AML
        {
            get
            {
                double result = 0.344 * AVGT;
                return result;
            }
        }
        public void IGKT()
        {
            double A = 0.0;
            double B = 0.0;
            // C starts at NRKT and B at 0. D forces at least one pass, because before that pass A
            // and B are equal.
            double C = NRKT;
            bool D = true;
            while ((Math.Abs(A - B) > 1.0E-06) | D)
            {
                if(D) 
                    D = false;
                A = B;
                // Each pass recomputes B from the current angle C, then C from the new B, until
                // two successive B values differ by 1.0E-06 or less. There is no iteration cap.
                B = QML * (AML + 2.0 * (Math.Abs(MRKT) * MML + WRKT * Math.Tan(JBO))) / (Math.PI * Math.Cos(C));
                // If the Acos argument falls outside [-1, 1], num becomes NaN. The NaN then
                // spreads to B and C, the comparison in the while condition turns false, and NaN
                // is what gets stored.
                double num = Math.Acos((KWP.RT(B) + KWP.RT(FRKT) - KWP.RT(VQL)) / (2.0 * B * FRKT));
                C = Math.Atan((B - XRKT * Math.Cos(num)) / (XRKT * Math.Sin(num)));
            }
            // Results persist only in these two properties. They must be recomputed by calling
            // IGKT again after the inputs change.
            PGKT = B;
            NGKT = C;
        }
        /// <summary>
        /// Plain storage. Unlike MML and JBO, setting it does not call AWRT.
        /// </summary>
        public double PGKT
        {
            get => pointPressureAngleInNormalSection;
            set { pointPressureAngleInNormalSection = value; }
        }
        private double pointPressureAngle;
        public double NGKT
        {
            get => pointPressureAngle;
            set { pointPressureAngle = value; }
        }
        [SFL("Virtual Number of Teeth On Inside Diameter", MeasurementType.NumberOfTeeth)]
        public override double IML
        {
            get
            {
                // Divides GAGT's tooth count by a product of cosines of NRKT and GAGT.GQL and a
                // factor built from NRKT and JBO. The result grows without bound as either angle
                // nears 90°.
                double result = GAGT.SYO / ((1.0 - KWP.RT(Math.Sin(NRKT)) * KWP.RT(Math.Cos(JBO))) * Math.Cos(NRKT) * Math.Cos(GAGT.GQL));
                return result;
            }
        }
        public double OGKT
        {
            get
            {
                // OGKT feeds PML below. PML subtracts JRV·sin WJL/(2·MML) from it, while NML adds
                // the same amount to FHTT. With WJL 0, PML equals OGKT and NML equals FHTT.
                double result = 1.1 * URKT - VRKT * IML * KWP.RT(Math.Sin(JBO)) / (2.0 * MML);
                return result;
            }
        }
        [SFL("Minimum Addendum Modification Factor", MeasurementType.NumberOfTeeth)]
        public override double PML
        {
            get
            {
                double result = OGKT - DAGT.JRV * Math.Sin(WJL) / (2.0 * MML);
                return result;
            }
        }
        public override double NML
        {
            get
            {
                double result = FHTT + DAGT.JRV * Math.Sin(WJL) / (2.0 * MML);
                return result;
            }
        }
        public double VGKT
        {
            get
            {
                // Shared term inside BalanceEquation and BalanceEquationDerivative, computed from
                // RRKT, the first gear's tooth count and CMUT.LBZ.
                double result = 2.0 * Math.Cos(RRKT) / (DAGT.SYO * Math.Sqrt(KWP.RT(CMUT.LBZ) + 1.0));
                return result;
            }
        }
        [SFL("Transverse Pressure Angle", "&alpha;<sub>tm</sub>", MeasurementType.Angle)]
        public double DVGT
        {
            get
            {
                // For JBO 20° and RRKT 35°: tan 20° / cos 35° = 0.36397 / 0.81915 ≈ 0.4443, giving
                // about 23.96°.
                double result = Math.Atan(Math.Tan(JBO) / Math.Cos(RRKT));
                return result;
            }
        }
        double BalanceEquation
        {
            get
            {
                // Residual that YGKT drives toward zero. It reads FHTT through the URKT − FHTT and
                // URKT + FHTT terms, so it changes each time a Newton step writes FHTT.
                double A = KWP.RT(CMUT.LBZ) / XBP.FM(1.0 + VGKT * (URKT - FHTT), Math.Cos(DVGT)) - 1.0 / XBP.FM(1.0 + KWP.RT(CMUT.LBZ) * VGKT * (URKT + FHTT), Math.Cos(DVGT)) - (KWP.RT(CMUT.LBZ) - 1.0) / Math.Sin(DVGT);
                return A;
            }
        }
        double BalanceEquationDerivative
        {
            get
            {
                double A = 1.0 + VGKT * (URKT - FHTT);
                double B = 1.0 + KWP.RT(CMUT.LBZ) * VGKT * (URKT + FHTT);
                double C = KWP.RT(CMUT.LBZ) * VGKT * A / KWP.KT(XBP.FM(A, Math.Cos(DVGT))) + KWP.RT(CMUT.LBZ) * VGKT * B / KWP.KT(XBP.FM(B, Math.Cos(DVGT)));
                return C;
            }
        }
        public void YGKT()
        {
            bool Flag = false;
            // Runs until StepAddendumModificationFactor reports a small step. The final value
            // stays in FHTT, and nothing else is returned.
            while (!Flag)
            {
                Flag = StepAddendumModificationFactor();
            }
        }
        bool StepAddendumModificationFactor()
        {
            // The Newton iteration starts from whatever FHTT holds when YGKT is called, so a
            // different starting value can change the result or how many steps it takes. A zero
            // derivative makes the step infinite or NaN.
            double A = FHTT;
            double B = A - BalanceEquation / BalanceEquationDerivative;
            FHTT = B;
            // Converged when one step changes FHTT by 0.001 or less. A NaN step (the balance
            // equation undefined at FHTT) ends the loop in YGKT as well; FHTT is then unset and
            // reads back as PML. The loop has no iteration limit.
            return !(Math.Abs(B - A) > 0.001);
        }
        [SFL("Settling Angle", "&lambda;", MeasurementType.NumberOfTeeth)]
        public override double OML
        {
            get
            {
                double result = ((WRKT + FHTT * MML - 0.5 * DAGT.JRV * Math.Sin(WJL)) / Math.Tan(JBO) + WRKT * Math.Tan(JBO)) / GXCT;
                return result;
            }
        }

        [SFL("Helix Angle At Base Circle Of Virtual Gear", "&Beta;<sub>b</sub>", MeasurementType.Angle)]
        public double ZGKT
        {
            get
            {
                double result = Math.Acos(Math.Cos(JBO) * XBP.YT(Math.Cos(RRKT), Math.Tan(JBO)));
                return result;
            }
        }
        [SFL("Virtual Number Of Pinion Teeth At Mean Cone Distance", "z<sub>n1</sub>", MeasurementType.NumberOfTeeth)]
        public override double VML
        {
            get
            {
                // VML and YML pass the same ZGKT to JCKT and KCKT respectively.
                double result = JCKT(ZGKT);
                return result;
            }
        }
        [SFL("Tooth Tip Width For Reduction", "b'<sub>k</sub>", MeasurementType.Length)]
        public override double LML
        {
            get
            {
                // The result is negative when GCKT exceeds 0.3·MML while QCKT is greater than
                // GCKT. It divides by zero when QCKT equals GCKT.
                double result = DAGT.JRV * (0.3 * MML - GCKT) / (2.0 * (QCKT - GCKT));
                return result;
            }
        }
        [SFL("Width Of Tooth Tip Chamfer", "b<sub>k</sub>", MeasurementType.Length)]
        public override double WML
        {
            get
            {
                double result = LML / Math.Cos(RCKT - QKKT);
                // Negative widths, for example from a negative LML, are clamped to zero.
                return Math.Max(result, 0.0);
            }
        }
        [SFL("Virtual Number Of Wheel Teeth At Mean Cone Distance", "z<sub>n2</sub>", MeasurementType.NumberOfTeeth)]
        public override double YML
        {
            get
            {
                double result = KCKT(ZGKT);
                return result;
            }
        }
        [SFL("Partial Contact Ratio Of Virtual Pinion Teeth", "&epsilon;<sub>n1</sub>", MeasurementType.NumberOfTeeth)]
        public double SGKT
        {
            get
            {
                // This term uses GAGT, while HDKT uses DAGT. TDKT adds the two and scales the sum
                // by a factor built from RRKT and JBO.
                double result = GAGT.CQKT(JBO);
                return result;
            }
        }
        [SFL("Partial Contact Ratio Of Virtual Wheel Teeth", "&epsilon;<sub>n2</sub>", MeasurementType.NumberOfTeeth)]
        public double HDKT
        {
            get
            {
                double result = DAGT.CQKT(JBO);
                return result;
            }
        }
        [SFL("Profile Contact Ratio In Transverse Section", "&epsilon;<sub>&alpha;</sub>", MeasurementType.NumberOfTeeth)]
        public double TDKT
        {
            get
            {
                double result = (SGKT + HDKT) / (Math.PI * Math.Cos(JBO)) * (1.0 - KWP.RT(Math.Sin(RRKT)) * KWP.RT(Math.Cos(JBO)));
                return result;
            }
        }
        [SFL("Face Contact Angle", "&phi;<sub>&beta;</sub>", MeasurementType.Angle)]
        public override double BML
        {
            get
            {
                double result = IRKT - ARKT + (CCKT - FCKT) * (OCKT / QML);
                return result;
            }
        }
        [SFL("Cutter Tooth Fillet Radius", "&sigma;'<sub>a0</sub>", MeasurementType.Length)]
        public double GDKT
        {
            get
            {
                double result = 0.0003 * AVGT / MML;
                return result;
            }
        }


        /// <summary>
        /// Compares the two mean diameter computations below, passing their difference and 1.0E-05
        /// to XBP.NG. When DDKT is false, updateValidityMessage adds notValidToKN3028Message with
        /// the cone dimension suggestions.
        /// </summary>
        public bool DDKT => XBP.NG(MeanPitchDiameterFromModule - MeanPitchDiameterFromOuterDiameter, 1.0E-05);

        double MeanPitchDiameterFromModule
        {
            get
            {
                // For 54 teeth, MML 0.0105 and RRKT 35°: 54·0.0105 / 0.81915 ≈ 0.6922.
                double result = DAGT.SYO * MML / Math.Cos(RRKT);
                return result;
            }
        }
        double MeanPitchDiameterFromOuterDiameter
        {
            get
            {
                double result = DAGT.MYO - DAGT.JRV * Math.Sin(DAGT.GQL);
                return result;
            }
        }
        public double EDKT()
        {
            // Solves the module-based diameter for MML, so that it matches the diameter taken from
            // the first gear's MYO.
            return MeanPitchDiameterFromOuterDiameter * Math.Cos(RRKT) / DAGT.SYO;
        }
        public double JDKT()
        {
            // Solves the same equality for RRKT. If the Acos argument exceeds 1 the result is NaN,
            // and ConeDimensionSuggestions then skips it because NaN > 0 is false.
            return Math.Acos(DAGT.SYO * MML / MeanPitchDiameterFromOuterDiameter);
        }
        public double QDKT()
        {
            return MeanPitchDiameterFromModule + DAGT.JRV * Math.Sin(DAGT.GQL);
        }
        public double RDKT()
        {
            // Used both by the constructor to set JRV and as a suggested QRKT value.
            return (NQL - MeanPitchDiameterFromModule) / Math.Sin(DAGT.GQL);
        }
        [SFL("Outer Cone Distance : Face Width", "R<sub>e</sub>/b", MeasurementType.NumberOfTeeth)]
        public double KDKT => GXCT / DAGT.JRV;
        [SFL("Face Width : Normal Module", "b/m<sub>n</sub>", MeasurementType.NumberOfTeeth)]
        public double CDKT => DAGT.JRV / MML;
        public void FDKT(double ratio)
        {
            // For ratio 3.5 the divisor is 1 − 1/7 ≈ 0.857, so NQL becomes about 1.167 times the
            // module-based diameter. A ratio of 0.5 divides by zero. GXCT is read only after NQL
            // has changed.
            NQL = MeanPitchDiameterFromModule / (1.0 - 1.0 / (2.0 * ratio));
            DAGT.JRV = GXCT / ratio;
        }
        public void XDKT(double ratio)
        {
            // Chosen so that afterwards the module-based diameter plus JRV·sin GQL equals NQL,
            // which means QDKT() returns NQL and CDKT returns ratio. The MML setter runs AWRT
            // before JRV is updated.
            MML = NQL / (ratio * Math.Sin(DAGT.GQL) + DAGT.SYO / Math.Cos(RRKT));
            DAGT.JRV = MML * ratio;
        }
        [SFL("Circular Pitch", "p", MeasurementType.Length)]
        public override double ZML => Math.PI * GCDT;
        [Browsable(false)]
        public override double SML
        {
            get => JBO;
            // The getter mirrors JBO. Any assignment throws, and Browsable(false) hides the
            // property from property grids.
            set => throw new InvalidOperationException("Cannot yet.");
        }
        /// <summary>
        /// Neither method looks at the manufacture method; HEL is 0 for all of them.
        /// </summary>
        public override double HEL(ConicalManufactureMethods method) => 0.0;
        public override double TEL(ConicalManufactureMethods method) => DAGT.YDKT / DAGT.XRCT - DAGT.IRL * Math.Cos(DAGT.YEL) / Math.Tan(DAGT.CRCT);
        public sealed override bool RDL => true;

        public override JCU AHL(XmlElement element) => new JXU(this, element);
        // A new pinion with the default properties, added to the set.
        public override RNU GDL()
        {
            // Created with the true flag like DDL's pinions, but no name is assigned here.
            var pinion = new JXU(this, true);
            QDW(pinion);
            return pinion;
        }
        protected override CCU IHL() => new UXU(this);
        [SFL("Design Status")]
        [FVV]
        public new HAL XTKT => base.Status;

        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            // The range checks ADKT and IDKT go first, through LSRG with the two stop flags. The
            // design-specific checks follow in fixed order.
            status.LSRG(stopOnFirstError, stopOnFirstErrorOrWarning, ADKT, IDKT);
            if (!DDKT)
            {
                var message = PXL.ET(status, notValidToKN3028Message);
                // The method group is stored as a delegate, so ConeDimensionSuggestions runs only
                // when the suggestions are requested, not during validation.
                message.YBRG = ConeDimensionSuggestions;
            }
            if (MKKT)
                PXL.ET(status, cutOffMessage);
            if (EKKT)
                PXL.ET(status, ridgesMessage);
            if (FHTT < PML)
            {
                // The undercut case goes through PXL.JT, while the other design checks here use
                // PXL.ET.
                var message = PXL.JT(status, undercutMessage);
                message.YBRG = AddendumModificationSuggestions;
            }
            if (!VKKT)
            {
                var message = PXL.ET(status, WXL.GPN);
                message.YBRG = CutterSuggestions;
            }
            // The base checks run only when status.EHGT is false after all the checks above.
            if (!status.EHGT)
                base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
        }
        public bool ADKT(FXL status)
        {
            // RRKT is reported against 25° to 45°, converted to radians. IDKT applies the same
            // call to JBO with 10° to 30°, and PDKT and NDKT apply it to ERKT and JRKT with 8 to
            // 120.
            double minimum = UnitConversions.ToRadians(25.0);
            double maximum = UnitConversions.ToRadians(45.0);
            return PXL.UT(status, this, x => x.RRKT, minimum, maximum, false, true);
        }
        public bool IDKT(FXL status)
        {
            return PXL.UT(status, this, x => x.JBO, UnitConversions.ToRadians(10.0), UnitConversions.ToRadians(30.0), false, true);
        }
        public bool PDKT(FXL status)
        {
            return PXL.UT(status, this, x => x.ERKT, 8.0, 120.0, false, true);
        }
        public bool NDKT(FXL status)
        {
            return PXL.UT(status, this, x => x.JRKT, 8.0, 120.0, false, true);
        }
        private IEnumerable<SPV> ConeDimensionSuggestions()
        {
            List<AOV> suggestions = new List<AOV>();
            // Candidate values are computed on this design, but each is tried on a copy that is
            // disposed when the block ends. Any fix that is offered targets this design, not the
            // copy.
            using (DXU copy = (DXU)MJY(false))
            {
                // Each candidate must be positive and must make the copy pass DDKT on its own. The
                // property is restored on the copy before the next candidate is tried, so the four
                // tests are independent.
                if (JDKT() > 0.0)
                {
                    copy.RRKT = JDKT();
                    if (copy.DDKT)
                        suggestions.Add(PropertyFixes.Create(this, x => x.RRKT, JDKT()));
                }
                copy.RRKT = RRKT;
                if (EDKT() > 0.0)
                {
                    copy.MML = EDKT();
                    if (copy.DDKT)
                        suggestions.Add(PropertyFixes.Create(this, x => x.MML, EDKT()));
                }
                copy.MML = MML;
                if (QDKT() > 0.0)
                {
                    copy.NQL = QDKT();
                    if (copy.DDKT)
                        suggestions.Add(PropertyFixes.Create(this, x => x.NQL, QDKT()));
                }
                copy.NQL = NQL;
                if (RDKT() > 0.0)
                {
                    copy.QRKT = RDKT();
                    if (copy.DDKT)
                        suggestions.Add(PropertyFixes.Create(this, x => x.QRKT, RDKT()));
                }
                copy.QRKT = NQL;
            }
            return suggestions;
        }
        private IEnumerable<SPV> AddendumModificationSuggestions()
        {
            // PML is read when the suggestion is built, so the fix reflects the design at that
            // moment.
            AOV[] result = { PropertyFixes.Create(this, x => x.FHTT, PML) };
            return result;
        }
        private IEnumerable<SPV> CutterSuggestions()
        {
            // The list is empty when no cutter qualifies for LKKT and MML.
            List<AOV> suggestions = new List<AOV>();
            // CutterRange.GetFirstWithRadiusAbove is evaluated twice; the second call's result is the one stored.
            if (CutterRange.GetFirstWithRadiusAbove(LKKT, MML, false) != null)
                suggestions.Add(PropertyFixes.Create(this, x => x.PCKT, CutterRange.GetFirstWithRadiusAbove(LKKT, MML, false)));
            return suggestions;
        }
        public override double GEL
        {
            get
            {
                double crownWheelTeeth = QML;
                double angle = KRKT;
                // Combines RRKT and KRKT into the angle used in the law of cosines on the next
                // line, which gives the distance from KML and VQL.
                double totalAngle = Math.PI / 2.0 - RRKT + angle;
                double distance = Math.Sqrt(KWP.RT(KML) + KWP.RT(VQL) - 2.0 * KML * VQL * Math.Cos(totalAngle));
                // If the Acos argument exceeds 1, contactAngle and therefore the result become
                // NaN.
                double contactAngle = Math.Acos(KML * Math.Cos(RRKT) * (crownWheelTeeth + OCKT) / (distance * crownWheelTeeth));
                double result = KML * Math.Cos(RRKT) * (Math.Tan(RRKT) + Math.Tan(contactAngle) / (1.0 + Math.Tan(angle) * (Math.Tan(RRKT) + Math.Tan(contactAngle))));
                return result;
            }
        }
        public override double DEL => this.TUL - OQL;

        public override List<LYM> OptionsForDrawing(string drawing)
        {
            return new List<LYM>();
        }

        public override VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            // Returns the drawing from the first mesh whose DrawingName matches exactly and
            // case-sensitively. With no match, it returns an empty VYM.
            foreach (CCU mesh in JTGT)
            {
                if (drawingName == mesh.DrawingName)
                {
                    return ((UXU)mesh).EOV(selectedDrawingOptions);
                }
            }

            return new VYM();
        }

        public override List<string> AvailableDrawings
        {
            get
            {
                var result = new List<string>();
                // One entry per mesh in JTGT order. Duplicate names are kept, and CreateDrawable
                // resolves them to the first mesh.
                foreach (CCU mesh in JTGT)
                    result.Add(mesh.DrawingName);
                return result;
            }
        }

        public override List<string> AvailableContinuousAnimatableDrawings => new List<string>();

        /// <summary>
        /// Ignores t and the options, because this design lists no continuous animatable drawings.
        /// </summary>
        public override VYM CreateContinuousAnimatableDrawing(string drawingName, double t, params string[] selectedDrawingOptions)
        {
            return new VYM();
        }

        public override List<LYM> OptionsForContinuousAnimatableDrawing(string drawing)
        {
            return new List<LYM>();
        }

        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                // The iterator yields lazily. ECKT is read when the sequence is enumerated, so
                // MCKT is read-only only while ECKT is true at that time.
                foreach (var baseResult in base.readOnlyProperties)
                    yield return baseResult;
                yield return () => VQL;
                yield return () => AVGT;
                yield return () => OCKT;
                if (ECKT)
                    yield return () => MCKT;
            }
        }
    }
}
