using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Linq;

namespace CALLEMEX
{
    [Description("Straight Bevel Diff Gear Set Design")]
    public sealed class StraightBevelDiffGearSet : AGMAGleasonConicalGearSetDesign
    {
        /// <summary>
        /// Default set: a 16-tooth wheel with one 10-tooth pinion.
        /// </summary>
        public StraightBevelDiffGearSet()
            : this(
                  16,
                  new int[] { 10 }
                  )
        {
        }

        [BJV("NumberOfPinions")]
        private int numberOfPinions = 2;

        [BJV("NumberOfWheels")]
        private int numberOfWheels = 2;

        [BJV("DeratingFactor")]
        private double deratingFactor = 1;

        public StraightBevelDiffGearSet(System.Xml.Linq.XElement xElement, AGMAGleasonConicalGearGeometryMethods method)
            : base(xElement, method)
        {

        }

        /// <summary>
        /// Creates the specified diff GearSetDesign
        /// </summary>
        public StraightBevelDiffGearSet(int valueW, params int[] valuesP)
           : base(valueW, valuesP)
        {
            // The diff constructor fixes these two base settings; the XML constructors leave them
            // to whatever the element holds.
            DDFT = false;
            NQL = 0.192;
            SetNewCutters();
        }

        public StraightBevelDiffGearSet(System.Xml.XmlElement xmlElement) : base(xmlElement)
        {

        }

        [NamedObjectList("Straight Bevel Diff Gears", Interleave = true)]
        public new IReadOnlyList<StraightBevelDiffGear> NTGT
        {
            // Builds a new list on every read, so a caller holding the list sees a copy, not later
            // changes to the set.
            [DebuggerHidden]
            get => base.NTGT
                .Cast<StraightBevelDiffGear>()
                .ToList();
        }

        [NamedObjectList("Straight Bevel Diff Meshes", Interleave = true)]
        public new IReadOnlyList<StraightBevelDiffGearMeshDesign> MWRT
        {
            [DebuggerHidden]
            get => this.EWRT<StraightBevelDiffGearMeshDesign>();
        }

        public override JCU AHL(
            System.Xml.XmlElement element)
        {
            return new StraightBevelDiffGear(
               this,
               element);
        }

        protected override CCU IHL()
        {
            return new StraightBevelDiffGearMeshDesign(this);
        }

        public override CXG MHL(
            LDU pinion)
        {
            return new GAG(this, (UUU)pinion);
        }

        public override CXG UHL(
            XmlElement xElement)
        {
            return new GAG(xElement, this);
        }

        protected override void IHL(JCU gear, JCU pinion, int PG, int PP)
        {
            new StraightBevelDiffGearMeshDesign((StraightBevelDiffGear)gear, (StraightBevelDiffGear)pinion, PG, PP);
        }

        public override RNU GDL()
        {
            // Each added planet is built as a pinion and registered in the set before it is
            // returned.
            StraightBevelDiffGear planetGear = new StraightBevelDiffGear(this, true);
            QDW(planetGear);
            return planetGear;
        }

        /// <summary>
        /// The designated pinion gear.
        /// </summary>
        public StraightBevelDiffGear GAGT => base.NTGT[1] as StraightBevelDiffGear;

        /// <summary>
        /// The designated wheel gear.
        /// </summary>
        public new StraightBevelDiffGear DAGT => (StraightBevelDiffGear)base.DAGT;

        /// <summary>
        /// Gets the gear in the gearset that is NOT the given gear in the set.
        /// If the given gear is not in the set, an error is thrown.
        /// </summary>
        public StraightBevelDiffGear OTGT(StraightBevelDiffGear pinion)
        {
            // Compares references, so only the two gears returned by GAGT and DAGT match; any
            // further pinion added by DDL is not recognised and throws.
            if (pinion == GAGT)
            {
                return DAGT;
            }
            else if (pinion == DAGT)
            {
                return GAGT;
            }
            throw new InvalidOperationException("Gear does not exist in this gearSet");
        }

        /// <summary>
        /// Instructions for populating the set of gears.
        /// The first in the set is the wheel gear, and every value in the array is a pinion gear.
        /// </summary>
        protected override void DDL(int valueW_G, params int[] values_P)
        {
            // The wheel must be added first, because GAGT reads index 1 as the pinion and so
            // relies on the wheel sitting at index 0.
            StraightBevelDiffGear wheelGear = new StraightBevelDiffGear(this, false);
            wheelGear.SYO = valueW_G;
            wheelGear.Name = "Wheel";
            QDW(wheelGear);
            // Pinion names count from 1, so an array of three tooth counts gives "Pinion 1" to
            // "Pinion 3"; an empty array leaves a set holding only the wheel.
            int i = 1;
            foreach (int value in values_P)
            {
                StraightBevelDiffGear pinionGear = new StraightBevelDiffGear(this, true);
                pinionGear.SYO = value;
                pinionGear.Name = string.Concat("Pinion ", i);
                i++;
                QDW(pinionGear);
            }
        }


        /// <summary>
        /// Circular thickness factor is the only tooth thickness method offered.
        /// </summary>
        protected override List<ToothThicknessSpecificationMethod> AllowableToothThicknessSpecificationMethods => new List<ToothThicknessSpecificationMethod> { ToothThicknessSpecificationMethod.CircularThicknessFactor };

        public override bool RHL
        {
            get { return false; }
        }

        sealed public override bool RDL
        {
            get { return false; }
        }

        [Browsable(false)]
        public int NumberOfPlanetGears { get => numberOfPinions; set { if (numberOfPinions != value) { numberOfPinions = value; AWRT(); } } }
        /// <summary>
        /// Unlike NumberOfPlanetGears, every assignment triggers AWRT, even when the value is unchanged.
        /// </summary>
        public int NumberOfSideGears { get => numberOfWheels; set { numberOfWheels = value; AWRT(); } }

        /// <summary>
        /// The permitted range of 10 to 45 is given in the unit named by SCV.TT.OKQG and is
        /// converted to SI units.
        /// </summary>
        public override CALLEMEX.MathUtility.DoubleRange DefaultPressureAngleRange => new CALLEMEX.MathUtility.DoubleRange(10, 45).ToSIUnitsFrom(SCV.TT.OKQG);

        public override void CheckCageVersion() => GleasonGearSet.CheckVersion("straight bevel differential set");

        public override double RecommendedWholeDepthFactor => 1.788;

        public override double RecommendedWorkingDepthFactor => 1.6;

        public override double AdditionalOuterWholeDepth => 0.0000508;

        /// <summary>
        /// The length "h" of the differential frame, as shown on Gleason's StraightBevel Diff page 213
        /// </summary>
        public double CHKT => MSCT ? UXCT : GXCT;
        /// <summary>
        /// The axial distance of the overall height of the 'h'-length of the differential frame, as shown on Gleason's StraightBevel Diff page 213
        /// </summary>
        public double FHKT => DZCT * GBO + (!MSCT && AdditionalOuterWholeDepth != 0 ? AdditionalOuterWholeDepth : 0);
        /// <summary>
        /// The axial length 'D' of the cross-shaft
        /// </summary>
        public double XHKT => UZCT * GBO;

        /// <summary>
        /// The length 'A' of the pinionAxis to the base of the 'D' connector
        /// </summary>
        public double AHKT => MSCT ? MeanAddendumFactor * XHKT : WheelAddendumMultiplier * GBO;

        /// <summary>
        /// The distance from the base of the 'D' connector to the upper limit of the 'h' length
        /// </summary>
        public double IHKT => FHKT - AHKT;

        /// <summary>
        /// Part of the cross-shaft length 'D' that lies beyond the 'A' length.
        /// </summary>
        public double PHKT => XHKT - AHKT;

        /// <summary>
        /// Frame height that remains once PHKT is taken away.
        /// </summary>
        public double NHKT => FHKT - PHKT;


        public override double SpecifiedPinionDedendumAngle
        {
            get
            {
                double HHGT = 0;
                // Angle from the frame height left above the cross-shaft, less AdditionalOuterWholeDepth, over the frame
                // length h. For example, with NHKT = 0.01, AdditionalOuterWholeDepth = 0.0000508 and CHKT = 0.05, the
                // angle is atan(0.0099492 / 0.05), about 0.197 rad. A zero CHKT makes the quotient
                // infinite or NaN rather than throwing.
                HHGT = Math.Atan((NHKT - AdditionalOuterWholeDepth) / CHKT);
                return HHGT;
            }
        }

        public override double SpecifiedWheelDedendumAngle
        {
            get
            {
                double HHGT = 0;
                // Same form as XUL, but it uses the distance from the 'D' connector base to the
                // top of h.
                HHGT = Math.Atan((IHKT - AdditionalOuterWholeDepth) / CHKT);
                return HHGT;
            }
        }

        public override double RecommendedWheelAddendumFactor => 0.43;


        [Category("Main")]
        [Description("Gleason recommends either 0.75 or 1 when diff has more than two planets")]
        [SFL("Derating Factor", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.UnitlessRatio)]
        public double RIGT { get => deratingFactor; set { if (value <= 0) throw new InvalidOperationException("Value must be greater than 0. "); if (value > 1) throw new InvalidOperationException("Value cannot be greater than 1. "); deratingFactor = value; AWRT(); } }

        sealed protected override List<CALLEMEX.Gears.SpiralBevelToothTaper> ValidTaperSpecificationEnums
        {
            get
            {
                // Only the standard and user-specified tapers are offered.
                List<CALLEMEX.Gears.SpiralBevelToothTaper> toothTapers = new List<CALLEMEX.Gears.SpiralBevelToothTaper>();
                toothTapers.Add(SpiralBevelToothTaper.Standard);
                toothTapers.Add(SpiralBevelToothTaper.UserSpecified);
                return toothTapers;
            }
        }

        public override bool CutterDependentPropertiesInvalid => true;

        /// <summary>
        /// Only the AGMA and Gleason geometry methods are listed as allowed.
        /// </summary>
        public override List<AGMAGleasonConicalGearGeometryMethods> ValidGearMethods => new List<AGMAGleasonConicalGearGeometryMethods> { AGMAGleasonConicalGearGeometryMethods.AGMA, AGMAGleasonConicalGearGeometryMethods.Gleason };

        
        public override VYM EOV(params string[] P)
        {
            return VUV.DG<XOU>(JTGT).EOV(P);
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var V in base.invalidReportableProperties)
                {
                    yield return V;
                }
                // These three properties are reported only while UseRecommendedToothProportions is set.
                if (UseRecommendedToothProportions)
                {
                    yield return () => WholeDepthFactor;
                    yield return () => WorkingDepthFactor;
                    yield return () => WheelAddendumFactor;
                }
                yield return () => AllowableScoringIndex;
                yield return () => FactorOfSafetyForScoring;
                yield return () => ReliabilityFactorBending;
                yield return () => ReliabilityFactorContact;
                yield return () => PWRT;
            }
        }

        public override HRG ZHL(UXG omega)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
