/*
 * Defines a straight bevel gear set (DFU), its mesh (MFU), its gear (QFU) and an empty EFU, each
 * subclassing a base type and recasting the base's gear, mesh and set properties to these types.
 * DFU's factory overrides (AHL, both IHL overloads, MHL, UHL and GDL) build QFU, MFU and ZXG
 * objects, so base code that asks the set for parts gets these types. DDL adds one wheel and then
 * one pinion per tooth count. Each class extends invalidReportableProperties by yielding the base
 * entries first and then its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System.Xml.Linq;
using CALLEMEX.Gears.GearDesigns.Bevel;
using System.Linq.Expressions;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility;
namespace CALLEMEX
{
    [Description("Straight Bevel Gear Set Design")]
    public sealed class DFU : AGMAGleasonConicalGearSetDesign
    {
        /// <summary>
        /// Chains to the main constructor with 16 wheel teeth and a single 10-tooth pinion.
        /// </summary>
        public DFU()
            : this(16, 10)
        {

        }

        /// <summary>
        /// Runs after the base constructor and overwrites its defaults. Both XML constructors below
        /// skip these assignments, so values read from XML are kept.
        /// </summary>
        public DFU(int wheelTeeth, params int[] pinionTeeth)
            : base(wheelTeeth, pinionTeeth)
        {
            DDFT = false;

            NQL = 0.192;

            // Worked example: if GBO is 50, cutterValue is 0.12 × 50 = 6, and that value goes into
            // both EKL and JKL.
            double cutterValue = 0.12 * GBO;
            DAGT.MQL.EKL = cutterValue;
            DAGT.MQL.JKL = cutterValue;
            // Only IFCT[0] gets the cutter value. Any other entry in IFCT keeps its own value.
            IFCT[0].MQL.EKL = cutterValue;
            IFCT[0].MQL.JKL = cutterValue;
            // Called only after EKL and JKL are set on both gears, so SetNewCutters sees the new
            // values.
            SetNewCutters();
        }

        public DFU(XmlElement element)
            : base(element)
        {
        }

        public DFU(XElement element, AGMAGleasonConicalGearGeometryMethods geometryMethod)
            : base(element, geometryMethod)
        {
        }

        [NamedObjectList("Straight Bevel Gears", Interleave = true)]
        public IReadOnlyList<QFU> NTGT
        {

            get
            {
                // Cast throws InvalidCastException if any base gear is not a QFU. ToList builds a
                // new list on each get, so callers get a snapshot rather than the base collection.
                return base.NTGT.Cast<QFU>().ToList();
            }
        }

        [NamedObjectList("Straight Bevel Meshes", Interleave = true)]
        public IReadOnlyList<MFU> MWRT
        {
            get
            {
                return EWRT<MFU>();
            }
        }

        /// <summary>
        /// Builds a QFU from an XML element for base code that expects a JCU.
        /// </summary>
        public override JCU AHL(XmlElement element)
        {
            return new QFU(this, element);
        }

        protected override CCU IHL()
        {
            // Creates a mesh that has only the set, through MFU's public constructor.
            return new MFU(this);
        }

        public override CXG MHL(LDU mesh)
        {
            // Throws InvalidCastException unless the mesh passed in is a UUU.
            return new ZXG(this, (UUU)mesh);
        }

        public override CXG UHL(XmlElement element)
        {
            return new ZXG(element, this);
        }

        protected override void IHL(JCU gear, JCU otherGear, int firstIndex, int secondIndex)
        {
            // Both gears must be QFU, or the casts throw. The indices are passed unchanged to
            // MFU's internal constructor.
            new MFU((QFU)gear, (QFU)otherGear, firstIndex, secondIndex);
        }

        public override RNU GDL()
        {
            // The true argument marks the new gear as a pinion. It goes to QDW before it is
            // returned.
            QFU gear = new QFU(this, true);
            QDW(gear);
            return gear;
        }

        public QFU DAGT
        {
            get
            {
                return (QFU)base.DAGT;
            }
        }

        protected override void DDL(int wheelTeeth, params int[] pinionTeeth)
        {
            // The wheel is always added first, followed by the pinions in array order. With an
            // empty pinionTeeth array, only the wheel is added.
            QFU wheel = new QFU(this, false);
            wheel.SYO = wheelTeeth;
            wheel.Name = "Wheel";
            QDW(wheel);
            int pinionNumber = 1;
            foreach (int teeth in pinionTeeth)
            {
                QFU pinion = new QFU(this, true);
                pinion.SYO = teeth;
                // Pinion numbers start at 1. For example, pinionTeeth {10, 12} gives "Pinion 1"
                // with 10 teeth and "Pinion 2" with 12 teeth.
                pinion.Name = "Pinion " + pinionNumber;
                pinionNumber++;
                QDW(pinion);
            }
        }

        protected override List<ToothThicknessSpecificationMethod> AllowableToothThicknessSpecificationMethods
        {
            get
            {
                // Circular thickness factor is the only tooth thickness method allowed. A new list
                // is built on each get.
                List<ToothThicknessSpecificationMethod> methods = new List<ToothThicknessSpecificationMethod>()
				{
				    ToothThicknessSpecificationMethod.CircularThicknessFactor
				};

                return methods;
            }
        }

        public sealed override bool RDL
        {
            get
            {
                return false;
            }
        }

        public override bool CutterDependentPropertiesInvalid
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Fixed value for every set of this type, whatever its tooth counts.
        /// </summary>
        public override double RecommendedWheelAddendumFactor
        {
            get
            {
                return 0.54;
            }
        }

        public override void CheckCageVersion() => GleasonGearSet.CheckVersion("straight bevel set");

        public override double RecommendedWholeDepthFactor
        {
            get
            {
                // With the working depth factor of 2 below, this leaves 2.188 − 2 = 0.188 of whole
                // depth beyond working depth.
                return (2.188);
            }
        }

        public override double RecommendedWorkingDepthFactor
        {
            get
            {
                return 2;
            }
        }

        public override bool IsTiltedAboutLargeEnd
        {
            get
            {
                // Tracks IsStandardGleason, so this value changes whenever that flag does.
                return IsStandardGleason;
            }
        }

        public override HRG ZHL(UXG details)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Base entries are yielded before the ones this class adds.
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                    yield return property;
                // AllowableScoringIndex is left out of reports only while YQL is false, but PWRT is always left
                // out.
                if (!YQL)
                    yield return () => (object)AllowableScoringIndex;
                yield return () => PWRT;
            }
        }

        public override List<AGMAGleasonConicalGearGeometryMethods> ValidGearMethods
        {
            get
            {
                // Only AGMA and Gleason are offered, in that order. A new list is built on each
                // get.
                List<AGMAGleasonConicalGearGeometryMethods> methods = new List<AGMAGleasonConicalGearGeometryMethods>()
				{
				    AGMAGleasonConicalGearGeometryMethods.AGMA,
				    AGMAGleasonConicalGearGeometryMethods.Gleason
				};
                return methods;
            }
        }

        public override VYM EOV(params string[] components)
        {
            // Single throws InvalidOperationException unless JTGT has exactly one element.
            return JTGT.Single().EOV(components);
        }
    }

    [Description("Straight Bevel Gear Mesh Design")]
    public sealed class MFU : XOU
    {
        /// <summary>
        /// Used by DFU when it links two gears at the given indices.
        /// </summary>
        internal MFU(QFU gear, QFU otherGear, int firstIndex, int secondIndex)
            : base(gear, otherGear, firstIndex, secondIndex) { }


        /// <summary>
        /// Used by DFU.IHL() to create a mesh that has only the set.
        /// </summary>
        public MFU(DFU gearSet)
            : base(gearSet)
        {

        }

        [Browsable(false)]
        [NamedObjectList("Straight Bevel Gears", Interleave = true)]
        public IReadOnlyList<QFU> NTGT
        {

            get
            {
                // Same snapshot and cast rules as DFU.NTGT: a non-QFU gear throws
                // InvalidCastException.
                return base.NTGT.Cast<QFU>().ToList();
            }
        }

        [Browsable(false)]
        [NamedObjectList("Straight Bevel Meshed Gears", Interleave = true)]
        public IReadOnlyList<KFU> SZRT
        {
            get
            {
                return base.SZRT.Cast<KFU>().ToList();
            }
        }

        [Browsable(false)]
        [ExpandableProperty("Straight Bevel Gear Set")]
        public DFU QTGT
        {
            get
            {
                return (DFU)base.QTGT;
            }
        }

        public QFU GAGT
        {
            get
            {
                return (QFU)base.GAGT;
            }
        }

        public QFU DAGT
        {
            get
            {
                return (QFU)base.DAGT;
            }
        }

        public KFU EIGT
        {
            get
            {
                // Valid as a KFU once WDL has stored a KFU in CCM. Otherwise the cast throws.
                return ((KFU)CCM);
            }
        }

        public KFU QIGT
        {
            get
            {
                return ((KFU)FCM);
            }
        }

        /// <summary>
        /// Pairs CCM with GAGT and FCM with DAGT. EIGT and QIGT read these back in the same
        /// pairing.
        /// </summary>
        protected override void WDL()
        {
            CCM = new KFU(this, GAGT);
            FCM = new KFU(this, DAGT);
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                    yield return property;
                // Adds EICT to the base list of properties left out of reports.
                yield return ()=> (object)EICT;
            }
        }
    }

    public sealed class EFU : LKU
    {
        public EFU()
        {

        }

    }
    [Description("Straight Bevel Gear Design")]
    public sealed class QFU : YOU
    {
        public QFU(DFU gearSet, bool isPinion)
            : base(gearSet, isPinion)
        {
            // Each new gear takes QFV from its material database EEL as its starting SDV; a gear
            // read from XML keeps whatever the XML supplies.
            SDV = EEL.QFV;
        }

        public QFU(DFU gearSet, XmlElement element)
            : base(gearSet, element)
        {
        }

        public override void NTL(XmlElement element)
        {
            // The Cutter child element is loaded into MQL before base.NTL reads the rest of the
            // element.
            XmlElement cutterElement = HRV.WT(element, "Cutter");
            MQL.ZHV(cutterElement);
            base.NTL(element);
        }

        public DFU QTGT
        {
            get
            {
                return (DFU)base.QTGT;
            }
        }

        public QFU EPGT
        {
            get
            {
                return (QFU)base.EPGT;
            }
        }

        public MFU CMUT
        {
            get
            {
                return (MFU)base.CMUT;
            }
        }

        public MFU[] JTGT
        {
            get
            {
                return (MFU[])base.JTGT;
            }
        }


        [Measurement("Mean Pitch Spiral Angle", MeasurementType.Angular)]
        [XmlableMember]
        public override double KDL
        {
            get
            {
                // Always 0, for every gear of this type, even though it is marked as an XML
                // member.
                return 0;   
            }
        }


        public override double EUL(double value)
        {
            // Returns 0 for any input value.
            return 0;
        }

        public override bool JUL
        {
            get
            {
                return false;
            }
        }

        public override IPU QUL()
        {
            // Returns a new VPU bound to this gear on each call.
            return new VPU(this);
        }

        public override void RUL(MillFinishTreatment treatment)
        {
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {   
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                    yield return property;
                // Seven entries are added after the base ones, including KDL, which is always 0
                // here.
                yield return () => (object)YSRT;
                yield return ()=> NTET;
                yield return () => LTET;
                yield return () => DAMT;
                yield return () => (object)LYHT;
                yield return () => (object)KDL;
                yield return () => (object)WDET;
            }
        }
    }
}
