/*
 * Builds sample gear designs from fixed numbers: two conical sets (UAU and ACU), several two-gear
 * PWU sets and, through GT, a pinion manufacturing setup. Each call constructs and returns a new
 * object graph, converting degrees with UnitConversions.ToRadians and inches with
 * UnitConversions.InchesToMetres. The PWU builders share one pattern: LUFT creates the set, the
 * first JTGT entry gives pinion (ITGT) and wheel (PTGT), and fields are then set directly. Several
 * builders also write materials or tools into shared Instance singletons by name, so those effects
 * outlast the returned object.
 */
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Materials;
using System.Linq;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public static class QRG
    {
        /// <summary>
        /// Returns a UAU set with 11 and 45 teeth, AGMA geometry and a duplex taper. Order matters
        /// in two places: DAGT.MQL.TMCT and GMCT copy SML, so SML must already hold 20° in radians,
        /// and WDET is derived from GBO, so GBO is set first.
        /// </summary>
        public static UAU P()
        {
            var gearSet = new UAU();
            gearSet.GDFT = AGMAGleasonConicalGearGeometryMethods.AGMA;
            gearSet.GAGT.SYO = 11;
            gearSet.DAGT.SYO = 45;
            gearSet.DAGT.JRV = UnitConversions.InchesToMetres(1.6);
            gearSet.LJL = UnitConversions.InchesToMetres(1.5);
            gearSet.RFKT = UnitConversions.ToRadians(48d);
            gearSet.SML = UnitConversions.ToRadians(20);
            gearSet.GBO = UnitConversions.InchesToMetres(0.23934897079942558);
            gearSet.ToothTaper = SpiralBevelToothTaper.Duplex;
            gearSet.DAGT.MQL.TMCT = gearSet.SML;
            gearSet.DAGT.MQL.GMCT = gearSet.SML;
            gearSet.DAGT.MQL.OXV = UnitConversions.InchesToMetres(4.5);
            gearSet.DAGT.MQL.EKL = 0.002032;
            gearSet.DAGT.MQL.JKL = 0.002032;
            double calculatedValue = gearSet.GRL;
            gearSet.GAGT.MQL.EKL = 0.002794;
            gearSet.GAGT.MQL.JKL = 0.002794;

            // WDET is 2% of GBO: 0.02 × 0.239349 in ≈ 0.004787 in, about 0.0001216 m.
            gearSet.WDET = 0.02*gearSet.GBO;
            gearSet.Name = "AGMA2005-C96 Example";

            gearSet.GAGT.YSRT = CALLEMEX.Gears.Hand.Left;


            return gearSet;
        }


        /// <summary>
        /// Builds a 21/26 tooth PWU with fit system None, zero helix, 0.004 for UBO and HighLoad
        /// profile modifications, all rated with one material held in CHD under "Test Material".
        /// </summary>
        public static PWU TT()
        {
            string materialName = "Test Material";

            PWU gearSet = PWU.LUFT(2, new LDM() { NMFT = GearFitSystems.None }, RHM.Instance.AFV);
            QYU gearPair = gearSet.JTGT.First();
            DZU pinion = gearPair.ITGT;
            DZU wheel = gearPair.PTGT;
            pinion.Name = "pinion";
            wheel.Name = "wheel";
            gearSet.Name = "AGMA925-A03";

            pinion.PLUT.QXL = 6;
            wheel.PLUT.QXL = 6;

            pinion.SYO = 21;
            wheel.SYO = 26;
            gearSet.UBO = 0.004;
            gearSet.MBO = UnitConversions.ToRadians(0);
            gearPair.HDUT = 0.096;
            gearSet.JBO = UnitConversions.ToRadians(20);
            pinion.KWHT = new Overridable<double>(0.0931418);
            wheel.KWHT = new Overridable<double>(0.114554);
            pinion.JRV = 0.06604;
            wheel.JRV = 0.06604;
            gearPair.BNUT = CylindricalGearProfileModifications.HighLoad;
            // The material comes from the shared CHD instance by name, and ICV, ELO and DWHT are
            // set on it before WWY is called. A repeated TT call asks CHD for the same name again.
            pinion.JIUT = CHD.Instance.EGO(new YGW(materialName));
            pinion.OWFT=false;
            pinion.JIUT.ICV = 400;
            pinion.JIUT.ELO = 2.06842718795E+11;
            pinion.JIUT.DWHT = 0.3;
            CHD.Instance.WWY(pinion.JIUT);
            // JIUT's members are assigned through the property, so it is a reference type and the
            // wheel gets the same material object; edits through either gear show on both.
            wheel.JIUT = pinion.JIUT;
            wheel.OWFT=false;

            pinion.VNFT.IPGT = 3.048e-6;
            wheel.VNFT.IPGT = 3.048e-6;

            gearPair.DOUT = 0.0008;
            gearSet.QMUT.RDUT = ScuffingCoefficientOfFrictionMethods.CalculatedConstant;
            pinion.YTUT = new Overridable<double>(16533.725);
            wheel.YTUT = new Overridable<double>(16533.725);
            return gearSet;
        }
        /// <summary>
        /// Each read builds a new 21/30 tooth set and returns only the pinion's JKD. The pinion is
        /// roughed by Shaping with a registered shaper, the wheel by Hobbing with a hob named
        /// through JQET, and both are finished by Shaving.
        /// </summary>
        public static JKD GT
        {
            get
            {
                LDM fitSettings = new LDM { NMFT = GearFitSystems.None };
                PWU gearSet = PWU.LUFT(2, fitSettings, RHM.Instance.AFV);
                QYU gearPair = gearSet.JTGT.First();

                DZU pinion = gearPair.ITGT;
                DZU wheel = gearPair.PTGT;
                pinion.Name = "Pinion";
                wheel.Name = "Wheel";
                pinion.SYO = 21;
                wheel.SYO = 30;
                gearSet.UBO = 0.00425;
                gearSet.JBO = UnitConversions.ToRadians(20);
                gearSet.MBO = UnitConversions.ToRadians(0);
                gearPair.HDUT = 0.11;
                pinion.JSFT.WTXT.GZTT = new Overridable<double>(0);
                pinion.JSFT.WNJT.JOXT = new Overridable<double>(0.282);
                pinion.KWHT = new Overridable<double>(0.10015);
                double pinionValue = pinion.QWO;

                pinion.JRV = 0.03;
                wheel.JRV = 0.03;
                VQM gearSetData = gearSet.IKL;
                KKD manufacturingConfig = gearSet.KSV[0];
                // PCW is called with -1 for each gear and the result cast to JKD; the cast throws
                // InvalidCastException if PCW returns another type.
                var pinionManufacturing = (JKD)manufacturingConfig.PCW(pinion, -1);
                var wheelManufacturing = (JKD)manufacturingConfig.PCW(wheel, -1);

                pinionManufacturing.PEET = CylindricalMftRoughingMethods.Shaping;
                pinionManufacturing.LYHT = CylindricalMftFinishingMethods.Shaving;
                YGW shaperName = new YGW("Sample Shaper");
                // LGL receives the name before EGO fetches the entry, and WWY is called only after
                // its fields are set; the shaver below follows the same LGL, EGO, WWY order in
                // DBD.
                WRD.Instance.LGL(shaperName);
                YYD shaper = WRD.Instance.EGO(shaperName);
                shaper.YTB = 0.1;
                shaper.SYO = 24;
                shaper.UBO = 0.00425;
                shaper.JBO = UnitConversions.ToRadians(20);
                shaper.AEJT.WTXT.ROXT = new Overridable<double>(0.00707);
                shaper.HWO = 0.11412;
                WRD.Instance.WWY(shaper);
                pinionManufacturing.MJET = shaper;

                wheelManufacturing.PEET = CylindricalMftRoughingMethods.Hobbing;
                wheelManufacturing.LYHT = CylindricalMftFinishingMethods.Shaving;
                wheelManufacturing.JQET(true, "Sample Hob");
                YGW shaverName = new YGW("Sample Shaver");
                DBD.Instance.LGL(shaverName);
                GBD shaver = DBD.Instance.EGO(shaverName);
                shaver.VKJT = CALLEMEX.Gears.Hand.Right;
                shaver.MBO = UnitConversions.ToRadians(15);
                shaver.HWO = 0.2;
                shaver.UBO = pinion.UBO;
                // MBO, HWO and UBO must be set before this line because it reads them. The cast
                // truncates and 1 is added: with UBO 0.00425 and a cosine of 1, (0.2 − 0.0085) /
                // 0.00425 ≈ 45.06 gives 45, then 46; a smaller cosine gives fewer teeth.
                shaver.SYO = (int)((shaver.HWO - 2 * shaver.UBO) * System.Math.Cos(shaver.BNJT) / shaver.UBO) + 1;
                shaver.JBO = pinion.JBO;
                // The second term is multiplied by zero, so the radius reduces to 0.5 * System.Math.PI *
                // module.
                var edgeRadius = (0.5 * System.Math.PI - 0d * System.Math.Tan(shaver.JBO)) * shaver.UBO;
                // With UBO 0.00425, the radius is 0.5π × 0.00425 ≈ 0.006676, stored as an
                // overridden ROXT.
                shaver.AEJT.WTXT.ROXT = new Overridable<double>(edgeRadius);
                DBD.Instance.WWY(shaver);
                pinionManufacturing.PJET = shaver;
                // Both setups hold the same shaver instance.
                wheelManufacturing.PJET = shaver;


                return pinionManufacturing;
            }
        }
        /// <summary>
        /// Returns an ACU set with 16 and 49 teeth, 0.625 in widths on both gears, a standard taper
        /// and 20° for DAGT.MQL's GMCT and TMCT. It sets no names and no material.
        /// </summary>
        public static ACU DT()
        {
            ACU gearSet = new ACU();
            gearSet.GBO = UnitConversions.InchesToMetres(0.1);
            gearSet.PressureAngle = UnitConversions.ToRadians(20);
            gearSet.GAGT.SYO = 16;
            gearSet.DAGT.SYO = 49;
            gearSet.GAGT.JRV = UnitConversions.InchesToMetres(0.625);
            gearSet.DAGT.JRV = UnitConversions.InchesToMetres(0.625);
            gearSet.ToothTaper = SpiralBevelToothTaper.Standard;
            gearSet.DAGT.MQL.GMCT = UnitConversions.ToRadians(20);
            gearSet.DAGT.MQL.TMCT = UnitConversions.ToRadians(20);
            return gearSet;

        }




        /// <summary>
        /// Builds a 15/64 tooth set with UBO 0.00225, 17.5° for JBO, 30° for MBO, 0.025 widths and
        /// a left-hand pinion. When overrideProfileShift is false, both gears keep the JOXT values
        /// that LUFT produced.
        /// </summary>
        public static PWU UT(bool overrideProfileShift = false)
        {
            PWU gearSet = PWU.LUFT(2, new LDM() { NMFT = GearFitSystems.None }, RHM.Instance.AFV);
            QYU gearPair = gearSet.JTGT.First();
            DZU pinion = gearPair.ITGT;
            DZU wheel = gearPair.PTGT;
            gearSet.JBO = UnitConversions.ToRadians(17.5);
            gearSet.MBO = UnitConversions.ToRadians(30);
            gearSet.UBO = 0.00225;
            gearPair.HDUT = 0.105;
            pinion.SYO = 15;
            wheel.SYO = 64;
            double width = 0.025;
            pinion.JRV = width;
            wheel.JRV = width;
            pinion.CLFT = CALLEMEX.Gears.Hand.Left;
            if (overrideProfileShift)
            {
                wheel.JSFT.WNJT.JOXT = new Overridable<double>(0.4);
                // The pinion's value is read while the wheel holds the first 0.4 override. The
                // wheel is then replaced by Overridable(0.4, false), and the pinion is pinned to
                // the number read here so that it keeps that value afterwards.
                double pinionValue = OverridableBase<double>.TGUG(pinion.JSFT.WNJT.JOXT);
                wheel.JSFT.WNJT.JOXT = new Overridable<double>(0.4, false);
                pinion.JSFT.WNJT.JOXT = new Overridable<double>(pinionValue);
            }
            return gearSet;
        }
        /// <summary>
        /// Starts from UT(true), so the profile shifts are already set. It takes NTGT[0] as the
        /// pinion and NTGT[1] as the wheel, then casts each WKL to KSU to set ZYHT and HBHT; the
        /// cast throws if WKL is another type.
        /// </summary>
        public static PWU MT()
        {
            PWU gearSet = UT(true);
            DZU pinion = gearSet.NTGT[0];
            DZU wheel = gearSet.NTGT[1];

            WSU pinionRating = ((KSU)pinion.WKL).PPFT;
            pinionRating.ZYHT = 1;
            pinionRating.HBHT = new Overridable<double>(1.7);
            pinion.JSFT.QVB = 0.0045;

            WSU wheelRating = ((KSU)wheel.WKL).PPFT;
            wheelRating.ZYHT = 1.4;
            wheelRating.HBHT = new Overridable<double>(1.6);
            wheel.JSFT.QVB = 0.0045;

            return gearSet;
        }
        /// <summary>
        /// Builds a 34/120 tooth set with the wheel set Internal, 20° for both JBO and MBO,
        /// overrides of KWHT and CWHT on both gears, and JOXT on the wheel only.
        /// </summary>
        public static PWU ET()
        {
            PWU gearSet = PWU.LUFT(2, new LDM() { NMFT = GearFitSystems.None }, RHM.Instance.AFV);
            QYU gearPair = gearSet.JTGT.First();

            DZU pinion = gearPair.ITGT;
            DZU wheel = gearPair.PTGT;
            pinion.Name="Gear 1";
            wheel.Name="Gear 2";
            gearSet.UBO = 0.0025;
            gearSet.JBO = UnitConversions.ToRadians(20);
            gearSet.MBO = UnitConversions.ToRadians(20);
            pinion.SYO = 34;
            wheel.SYO = 120;
            wheel.QBO = InternalExternalType.Internal;
            gearPair.HDUT = 0.113631;
            pinion.JRV = 0.025;
            wheel.JRV = 0.025;

            WSU pinionRating = ((KSU)pinion.WKL).PPFT;
            pinionRating.KPV = 0.000677;
            pinionRating.JCL = 0;
            WSU wheelRating = ((KSU)wheel.WKL).PPFT;
            wheelRating.KPV = 0.000625;
            wheelRating.JCL = 0;

            wheel.JSFT.WNJT.JOXT = new Overridable<double>(0.3152);
            pinion.KWHT = new Overridable<double>(0.095416);
            wheel.KWHT = new Overridable<double>(0.312677);
            pinion.CWHT = new Overridable<double>(0.08413);
            wheel.CWHT = new Overridable<double>(0.323927);

            pinion.SJMT.EXL = 6;
            pinion.SJMT.JXL = 6;
            pinion.SJMT.QXL = 6;
            wheel.SJMT.EXL = 6;
            wheel.SJMT.JXL = 6;
            wheel.SJMT.QXL = 6;

            pinion.VNFT.JTUT = 0.00002;
            pinion.VNFT.IPGT = 0.0000048;

            wheel.VNFT.JTUT = 0.00002;
            wheel.VNFT.IPGT = 0.0000048;

            pinion.IKL.OEAT.OUGT.EJGT = 0.000006;
            pinion.IKL.LEAT.OUGT.EJGT = 0.000006;

            wheel.IKL.OEAT.OUGT.EJGT = 0.000006;
            wheel.IKL.LEAT.OUGT.EJGT = 0.000006;

            // ET and QT both take "TestMaterial" from VHD but set different NCV, KGUT and OJV
            // values (490e6, 370e6 and 1220e6 here; 835e6, 430e6 and 1500e6 in QT). Both gears
            // then take this one material through FYUT.
            AHD material = VHD.Instance.EGO("TestMaterial");
            material.HCV = NAP.EG;
            material.PQMT = QualityGrade.Grade1;
            material.ELO = 2.06e11;
            material.DWHT = 0.3;
            material.NCV = 490e6;
            material.VFMT = true;
            material.OFMT = true;
            material.KGUT = 370e6;
            material.OJV = 1220e6;
            material.FADG = HardnessType.VickersHardnessHV;
            material.KADG = 57;
            VHD.Instance.WWY(material);

            pinion.OWFT=false;
            wheel.OWFT=false;

            pinion.FYUT = material;
            wheel.FYUT = material;

            return gearSet;
        }
        /// <summary>
        /// gearSetting goes to AFRT of both gear analyses and analysisSetting to JSV. Unlike RT,
        /// this uses 35/55 teeth, leaves the wheel's QBO as LUFT set it, and uses 0.000005 rather
        /// than 0.000015 for EMGT and QMGT.
        /// </summary>
        public static PWU JT(int gearSetting, int analysisSetting)
        {
            PWU gearSet = PWU.LUFT(2, new LDM(), RHM.Instance.AFV);
            QYU gearPair = gearSet.JTGT.First();

            DZU pinion = gearPair.ITGT;
            DZU wheel = gearPair.PTGT;
            pinion.Name="Pinion";
            wheel.Name="Wheel";
            gearSet.UBO = 0.001;
            gearSet.JBO = UnitConversions.ToRadians(20);
            gearSet.MBO = 0;
            pinion.SYO = 35;
            wheel.SYO = 55;
            // HDUT follows the teeth and UBO: 0.001 × (35 + 55) / 2 = 0.045.
            gearPair.HDUT = gearSet.UBO * (pinion.SYO + wheel.SYO) / 2;
            pinion.JRV = 0.025;
            wheel.JRV = 0.025;

            VQM gearSetData = gearSet.IKL;
            JQM wheelData = gearSetData.NTGT[1];
            wheelData.LEAT.OUGT.HRAT = 0.011;
            wheelData.LEAT.OUGT.JJGT = 0.000005;
            wheelData.LEAT.VUGT.KUAT = 0.0025;
            wheelData.LEAT.VUGT.CUAT = 0.0225;
            wheelData.LEAT.VUGT.EMGT = 0.000005;
            wheelData.LEAT.VUGT.QMGT = 0.000005;
            JQM pinionData = gearSetData.NTGT[0];
            pinionData.LEAT.OUGT.HRAT = 0.0075;
            pinionData.LEAT.OUGT.JJGT = 0.000005;

            // Cutters are named through JQET on both manufacturing entries before the analysis is
            // created, and FORT.LPFT then points the analysis at this same configuration.
            KKD manufacturingConfig = gearSet.SQFT;
            JKD pinionManufacturing = manufacturingConfig.NTGT[0];
            JKD wheelManufacturing = manufacturingConfig.NTGT[1];
            pinionManufacturing.JQET(true, "Cutter pinion");
            wheelManufacturing.JQET(true, "Cutter wheel");

            // The result of WWRT is cast to RKU, which throws InvalidCastException if another type
            // comes back.
            RKU analysis = (RKU)gearSet.WWRT();
            analysis.JSV = analysisSetting;
            analysis.CORT = true;
            analysis.FORT.LPFT = manufacturingConfig;
            WRU pinionAnalysis = analysis.NTGT[0];
            WRU wheelAnalysis = analysis.NTGT[1];
            pinionAnalysis.AFRT = gearSetting;
            wheelAnalysis.AFRT = gearSetting;

            return gearSet;
        }


        /// <summary>
        /// Uses the same geometry as JT but creates no manufacturing or analysis. Instead it sets
        /// grade 6 on every SJMT field, runout values, the shared "TestMaterial", KPV 0.00038 on
        /// both gears and CDGT.TEB settings.
        /// </summary>
        public static PWU QT()
        {
            PWU gearSet = PWU.LUFT(2, new LDM(), RHM.Instance.AFV);
            QYU gearPair = gearSet.JTGT.First();

            DZU pinion = gearPair.ITGT;
            DZU wheel = gearPair.PTGT;
            pinion.Name="Pinion";
            wheel.Name="Wheel";
            gearSet.UBO = 0.001;
            gearSet.JBO = UnitConversions.ToRadians(20);
            gearSet.MBO = 0;
            pinion.SYO = 35;
            wheel.SYO = 55;
            gearPair.HDUT = gearSet.UBO * (pinion.SYO + wheel.SYO) / 2;
            pinion.JRV = 0.025;
            wheel.JRV = 0.025;

            pinion.SJMT.EXL = 6;
            pinion.SJMT.JXL = 6;
            pinion.SJMT.QXL = 6;
            wheel.SJMT.EXL = 6;
            wheel.SJMT.JXL = 6;
            wheel.SJMT.QXL = 6;

            pinion.VNFT.JTUT = 0.00002;
            pinion.VNFT.IPGT = 0.0000048;

            wheel.VNFT.JTUT = 0.00002;
            wheel.VNFT.IPGT = 0.0000048;

            pinion.IKL.OEAT.OUGT.EJGT = 0.000004;
            pinion.IKL.LEAT.OUGT.EJGT = 0.000004;

            wheel.IKL.OEAT.OUGT.EJGT = 0.000004;
            wheel.IKL.LEAT.OUGT.EJGT = 0.000004;

            AHD material = VHD.Instance.EGO("TestMaterial");
            material.HCV = NAP.EG;
            material.PQMT = QualityGrade.Grade1;
            material.ELO = 2.06e11;
            material.DWHT = 0.3;
            material.NCV = 835e6;
            material.VFMT = true;
            material.OFMT = true;
            material.KGUT = 430e6;
            material.OJV = 1500e6;
            material.FADG = HardnessType.VickersHardnessHV;
            material.KADG = 57;
            VHD.Instance.WWY(material);

            pinion.OWFT=false;
            wheel.OWFT=false;

            pinion.FYUT = material;
            wheel.FYUT = material;
            ((KSU)pinion.WKL).PPFT.KPV = 0.00038;
            ((KSU)wheel.WKL).PPFT.KPV = 0.00038;

            // WKDG is cleared and VXTT is overridden to 1.5 on the set's CDGT.TEB.
            gearSet.CDGT.TEB.WKDG = false;
            gearSet.CDGT.TEB.VXTT = new Overridable<double>(1.5);


            return gearSet;
        }
        public static PWU RT(int gearSetting, int analysisSetting)
        {
            PWU gearSet = PWU.LUFT(2, new LDM(), RHM.Instance.AFV);
            QYU gearPair = gearSet.JTGT.First();

            DZU pinion = gearPair.ITGT;
            DZU wheel = gearPair.PTGT;
            pinion.Name="Pinion";
            wheel.Name="Wheel";
            gearSet.UBO = 0.001;
            gearSet.JBO = UnitConversions.ToRadians(20);
            gearSet.MBO = 0;
            pinion.SYO = 45;
            wheel.SYO = 75;
            wheel.QBO = InternalExternalType.External;
            // 0.001 × (45 + 75) / 2 = 0.06.
            gearPair.HDUT = gearSet.UBO * (pinion.SYO + wheel.SYO) / 2;
            pinion.JRV = 0.025;
            wheel.JRV = 0.025;

            VQM gearSetData = gearSet.IKL;
            JQM wheelData = gearSetData.NTGT[1];
            wheelData.LEAT.OUGT.HRAT = 0.011;
            wheelData.LEAT.OUGT.JJGT = 0.000005;
            wheelData.LEAT.VUGT.KUAT = 0.0025;
            wheelData.LEAT.VUGT.CUAT = 0.0225;
            wheelData.LEAT.VUGT.EMGT = 0.000015;
            wheelData.LEAT.VUGT.QMGT = 0.000015;
            JQM pinionData = gearSetData.NTGT[0];
            pinionData.LEAT.OUGT.HRAT = 0.0075;
            pinionData.LEAT.OUGT.JJGT = 0.000005;

            KKD manufacturingConfig = gearSet.SQFT;
            JKD pinionManufacturing = manufacturingConfig.NTGT[0];
            JKD wheelManufacturing = manufacturingConfig.NTGT[1];
            pinionManufacturing.JQET(true, "Cutter pinion");
            wheelManufacturing.JQET(true, "Cutter wheel");

            RKU analysis = (RKU)gearSet.WWRT();
            analysis.JSV = analysisSetting;
            analysis.CORT = true;
            analysis.FORT.LPFT = manufacturingConfig;
            WRU pinionAnalysis = analysis.NTGT[0];
            WRU wheelAnalysis = analysis.NTGT[1];
            pinionAnalysis.AFRT = gearSetting;
            wheelAnalysis.AFRT = gearSetting;

            return gearSet;
        }
    }
}
