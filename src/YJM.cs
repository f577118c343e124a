using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;

namespace CALLEMEX
{
    /// <summary>
    /// Micro geometry of one flank of a cylindrical gear: its profile, lead and bias modifications
    /// over the active profile (roll parameter 0 at the root form diameter, 1 at the tip form
    /// diameter, as the profile modification VCG takes its tip and root) and the face width.
    /// </summary>
    public sealed class YJM : FlankMicroGeometry
    {
        public YJM(JQM P) : base(P)
        {
        }

        public YJM(XmlElement P, JQM TT) : base(P, TT)
        {
        }

        /// <summary>
        /// A copy of another flank's micro geometry for the given gear micro geometry.
        /// </summary>
        public YJM(YJM P, JQM TT) : base(Copy(P), TT)
        {
        }

        private static XmlElement Copy(YJM source)
        {
            var document = new XmlDocument();
            XmlElement root = document.CreateElement("Copy");
            document.AppendChild(root);
            source.ZHV(root, "Flank");
            return root["Flank"];
        }

        public new JQM RIV => (JQM)base.RIV;

        public new DZU IZO => (DZU)base.IZO;

        public new OQM OUGT => (OQM)base.OUGT;

        public new SJM VUGT => (SJM)base.VUGT;

        public new VJM LUGT => (VJM)base.LUGT;

        /// <summary>
        /// The flank this micro geometry is on.
        /// </summary>
        public CylindricalFlanks ZRGT => RIV.OEAT == this ? CylindricalFlanks.Left : CylindricalFlanks.Right;

        public CylindricalFlanks ETHT => ZRGT;

        public override string CGV => ZRGT + " Flank";

        /// <summary>
        /// Whether this is the left flank, and whether it is the right one.
        /// </summary>
        public bool FDAT => ZRGT == CylindricalFlanks.Left;

        public bool XDAT => ZRGT == CylindricalFlanks.Right;

        /// <summary>
        /// Roll distances of the profile evaluation limits.
        /// </summary>
        public double HZFT => OUGT.XQAT.Min;

        public double JBFT => OUGT.XQAT.Max;

        /// <summary>
        /// The measured micro geometry map of the flank, when it has one.
        /// </summary>
        public QEM UUAT { get; set; }

        public bool GUAT => UUAT != null;

        /// <summary>
        /// The largest depth that the profile and lead modifications take off.
        /// </summary>
        public double GEGT => OUGT.GEGT + VUGT.GEGT;

        /// <summary>
        /// The gear set of the flank's gear.
        /// </summary>
        public PWU ZHET => IZO.QTGT;

        // ISO 1328-1 tolerances of the gear at its accuracy grades and face width.
        private AMM Tolerances => new AMM(IZO);

        /// <summary>
        /// Tolerance bands: total profile Fα and profile form ffα at the profile grade, total helix
        /// Fβ and helix form ffβ at the helix grade.
        /// </summary>
        public double VOET => Tolerances.LT;

        public double AHMT => Tolerances.PT;

        public double PNET => Tolerances.WT;

        public double NNET => Tolerances.VT;

        // Helix slope fHβ and profile slope fHα tolerances.
        public double ONET => Tolerances.OT;

        public double ProfileSlopeTolerance => Tolerances.NT;

        private double BaseRadius => 0.5 * IZO.UYO;

        private double RollDistanceAtDiameter(double diameter) => 0.5 * Math.Sqrt(Math.Max(0.0, diameter * diameter - IZO.UYO * IZO.UYO));

        private double TipRollDistance => RollDistanceAtDiameter(IZO.LOV);

        private double RootRollDistance => RollDistanceAtDiameter(IZO.QWO);

        /// <summary>
        /// Roll distance at a roll parameter, and the roll parameter of a roll distance.
        /// </summary>
        public override double HGV(double rollParameter) => RootRollDistance + rollParameter * (TipRollDistance - RootRollDistance);

        public override double TGV(double rollDistance) => (rollDistance - RootRollDistance) / (TipRollDistance - RootRollDistance);

        public override GFV GGV => SCV.SD;

        public override string DGV => "Roll Distance";

        public override GFV UGV => SCV.SD;

        public override string MGV => "Diameter";

        /// <summary>
        /// Diameter at a roll parameter: the roll distance taken off the base circle.
        /// </summary>
        public override double EGV(double rollParameter)
        {
            double rollDistance = HGV(rollParameter);
            return 2.0 * Math.Sqrt(rollDistance * rollDistance + BaseRadius * BaseRadius);
        }

        /// <summary>
        /// Roll parameter at a diameter.
        /// </summary>
        public override double JGV(double diameter) => TGV(RollDistanceAtDiameter(diameter));

        /// <summary>
        /// Face width position of a face width factor, and the factor of a position.
        /// </summary>
        public override double QGV(double factor) => factor * IZO.JRV;

        public override double RGV(double position) => position / IZO.JRV;

        /// <summary>
        /// Depth below the tip form circle at a roll parameter.
        /// </summary>
        public override double KGV(double rollParameter) => 0.5 * Math.Abs(IZO.LOV - EGV(rollParameter));

        protected override VCG FGV() => new KEM(this, 0.5, null);

        protected override ACG XGV() => new SJM(this);

        protected override KCG AGV() => new VJM(this);

        // Reads the flank's lead and bias modifications from an imported flank element: the lead
        // limits and the DesignedTopology values that SJM and VJM read. A left-hand gear's face
        // width runs the other way.
        public void JDTT(System.Xml.Linq.XElement element, Hand hand)
        {
            bool reversed = hand == Hand.Left;
            ((SJM)VUGT).JDTT(element, reversed);
            ((VJM)LUGT).JDTT(element.Element("DesignedTopology"), reversed);
        }

        protected override VCG FGV(XmlElement element)
        {
            XmlElement node = element?["ProfileModification"];
            return node != null ? new KEM(node, this) : FGV();
        }

        protected override ACG XGV(XmlElement element)
        {
            XmlElement node = element?["LeadModification"];
            return node != null ? new SJM(node, this) : XGV();
        }

        protected override KCG AGV(XmlElement element)
        {
            XmlElement node = element?["BiasModification"];
            return node != null ? new VJM(node, this) : AGV();
        }

        /// <summary>
        /// Total modification at a face width position and a roll distance.
        /// </summary>
        public double TZQT(double faceWidthPosition, double rollDistance)
        {
            double rollParameter = TGV(rollDistance);
            double faceFactor = RGV(faceWidthPosition);
            return OUGT.BTV(rollParameter) + VUGT.BTV(faceFactor) + LUGT.BTV(rollParameter, faceFactor);
        }

        /// <summary>
        /// Puts right any evaluation or relief limits that have crossed.
        /// </summary>
        public bool ZUGT() => VUGT.ZUGT();

        /// <summary>
        /// Imports the measured micro geometry of the flank from an LDP file (P is its path). A trace
        /// gives the measured profile and lead, used in place of the specified ones: of several, the
        /// profile measured nearest the middle of the face width and the lead nearest the middle of
        /// the profile, where they are measured by rule. A topology gives the measured map (UUAT).
        /// </summary>
        public void HUAT(string P)
        {
            ExternalMicroGeometryFile file;
            using (var reader = new System.IO.StreamReader(P))
            {
                file = new ExternalMicroGeometryFile(reader, this);
            }

            if (file.Type == Gears.GearDesigns.Cylindrical.MicroGeometry.LdpExternalMicroGeometryType.Trace)
            {
                if (file.PROFILES.Count > 0)
                {
                    OUGT.OQGT(file.PROFILES[NearestTheMiddle(file.INVOLUTES, file.PROFILES.Count)]);
                }
                if (file.LEADS.Count > 0)
                {
                    VUGT.FMGT(file.LEADS[NearestTheMiddle(file.MODIFICATIONS, file.LEADS.Count)]);
                }
                return;
            }

            var map = new XEM { KG = file.Type.Value };
            map.IG.AddRange(file.INVOLUTES);
            map.JG.AddRange(file.PROFILES);
            map.PG.AddRange(file.MODIFICATIONS);
            map.QG.AddRange(file.LEADS);
            UUAT = new QEM(this, map);
        }

        // The index of the measurement whose position (a factor from 0 to 1) is nearest 0.5; the
        // first when the positions do not match the measurements.
        private static int NearestTheMiddle(List<double> positions, int count)
        {
            if (positions.Count != count)
            {
                return 0;
            }
            int nearest = 0;
            for (int i = 1; i < count; i++)
            {
                if (Math.Abs(positions[i] - 0.5) < Math.Abs(positions[nearest] - 0.5))
                {
                    nearest = i;
                }
            }
            return nearest;
        }

        /// <summary>
        /// The design deviation and its upper (KGAT) and lower (CGAT) limits at a roll distance, for
        /// a profile tolerance chart. The nominal total profile is the modification alone.
        /// </summary>
        public EJM FXL(Gears.GearDesigns.Cylindrical.MicroGeometry.MicroGeometryProfileToleranceCharts category, double rollDistance)
        {
            string name = category.ToString();
            switch (category)
            {
                case Gears.GearDesigns.Cylindrical.MicroGeometry.MicroGeometryProfileToleranceCharts.ProfileForm:
                    return ProfileFormRow(name, rollDistance);
                case Gears.GearDesigns.Cylindrical.MicroGeometry.MicroGeometryProfileToleranceCharts.ProfileSlope10:
                    return ProfileSlopeRow(name, rollDistance, 0.1);
                case Gears.GearDesigns.Cylindrical.MicroGeometry.MicroGeometryProfileToleranceCharts.ProfileSlope50:
                    return ProfileSlopeRow(name, rollDistance, 0.5);
                case Gears.GearDesigns.Cylindrical.MicroGeometry.MicroGeometryProfileToleranceCharts.ProfileSlope90:
                    return ProfileSlopeRow(name, rollDistance, 0.9);
                case Gears.GearDesigns.Cylindrical.MicroGeometry.MicroGeometryProfileToleranceCharts.TotalProfileNominal:
                    double nominal = OUGT.NQAT(rollDistance);
                    return new FJM(name, rollDistance, this, nominal, nominal, nominal);
                default:
                    return TotalProfileRow(name, rollDistance);
            }
        }

        /// <summary>
        /// The design deviation and its upper (KGAT) and lower (CGAT) limits at a face width
        /// position, for a lead tolerance chart. The nominal total lead is the modification alone.
        /// </summary>
        public UJM FXL(Gears.GearDesigns.Cylindrical.MicroGeometry.MicroGeometryLeadToleranceCharts category, double facePosition)
        {
            string name = category.ToString();
            switch (category)
            {
                case Gears.GearDesigns.Cylindrical.MicroGeometry.MicroGeometryLeadToleranceCharts.LeadForm:
                    return LeadFormRow(name, facePosition);
                case Gears.GearDesigns.Cylindrical.MicroGeometry.MicroGeometryLeadToleranceCharts.LeadSlope:
                    return LeadSlopeRow(name, facePosition);
                case Gears.GearDesigns.Cylindrical.MicroGeometry.MicroGeometryLeadToleranceCharts.TotalLeadNominal:
                    double nominal = VUGT.HMAT(facePosition);
                    return new QJM(name, facePosition, this, nominal, nominal, nominal);
                default:
                    return TotalLeadRow(name, facePosition);
            }
        }

        // The rows take the depth and limits of the relief-with-deviation points (already signed
        // for reporting): the upper limit (KGAT) is UpperLimitDeviation, the lower (CGAT)
        // SizeDeviation.
        private FJM TotalProfileRow(string name, double rollDistance)
        {
            var point = new TotalProfileReliefWithDeviation(name, rollDistance, this);
            return new FJM(name, rollDistance, this, point.Depth, point.UpperLimitDeviation, point.SizeDeviation);
        }

        private KJM ProfileFormRow(string name, double rollDistance)
        {
            var point = new ProfileFormReliefWithDeviation(name, rollDistance, this);
            return new KJM(name, rollDistance, this, point.Depth, point.UpperLimitDeviation, point.SizeDeviation);
        }

        private CJM ProfileSlopeRow(string name, double rollDistance, double faceWidthFactor)
        {
            var point = new ProfileSlopeReliefWithDeviation(name, rollDistance, faceWidthFactor, this);
            return new CJM(name, rollDistance, this, point.Depth, point.UpperLimitDeviation, point.SizeDeviation, faceWidthFactor * JRV);
        }

        private QJM TotalLeadRow(string name, double facePosition)
        {
            var point = new TotalLeadReliefWithDeviation(name, facePosition, this);
            return new QJM(name, facePosition, this, point.Depth, point.UpperLimitDeviation, point.SizeDeviation);
        }

        private DJM LeadFormRow(string name, double facePosition)
        {
            var point = new LeadFormReliefWithDeviation(name, facePosition, this);
            return new DJM(name, facePosition, this, point.Depth, point.UpperLimitDeviation, point.SizeDeviation);
        }

        private RJM LeadSlopeRow(string name, double facePosition)
        {
            var point = new LeadSlopeReliefWithDeviation(name, facePosition, this);
            return new RJM(name, facePosition, this, point.Depth, point.UpperLimitDeviation, point.SizeDeviation);
        }

        /// <summary>
        /// The control points of the profile: the evaluation limits and the starts of the linear
        /// tip and root reliefs that are applied, by roll distance.
        /// </summary>
        private IEnumerable<KeyValuePair<string, double>> ProfilePoints
        {
            get
            {
                yield return new KeyValuePair<string, double>("Evaluation Lower Limit", OUGT.XUAT);
                yield return new KeyValuePair<string, double>("Evaluation Upper Limit", OUGT.AUAT);
                if (OUGT.EJGT != 0.0)
                {
                    yield return new KeyValuePair<string, double>("Start Of Linear Tip Relief", OUGT.YQAT);
                }

                if (OUGT.UJGT != 0.0)
                {
                    yield return new KeyValuePair<string, double>("Start Of Linear Root Relief", HGV(JGV(OUGT.MRAT)));
                }
            }
        }

        /// <summary>
        /// The control points of the lead: its evaluation limits, by face width position.
        /// </summary>
        private IEnumerable<KeyValuePair<string, double>> LeadPoints
        {
            get
            {
                yield return new KeyValuePair<string, double>("Evaluation Left Limit", QGV(VUGT.KMGT));
                yield return new KeyValuePair<string, double>("Evaluation Right Limit", QGV(VUGT.CMGT));
            }
        }

        /// <summary>
        /// The rows of the total profile, profile form and profile slope (10 %, 50 % and 90 % of the
        /// face width) deviation tables at the profile's control points.
        /// </summary>
        public IReadOnlyCollection<TotalProfileReliefWithDeviation> GGAT => ProfilePoints.Select(p => new TotalProfileReliefWithDeviation(p.Key, p.Value, this)).ToList();

        public IReadOnlyCollection<ProfileFormReliefWithDeviation> NDAT => ProfilePoints.Select(p => new ProfileFormReliefWithDeviation(p.Key, p.Value, this)).ToList();

        public IReadOnlyCollection<CJM> ODAT => ProfilePoints.Select(p => ProfileSlopeRow(p.Key, p.Value, 0.1)).ToList();

        public IReadOnlyCollection<CJM> VDAT => ProfilePoints.Select(p => ProfileSlopeRow(p.Key, p.Value, 0.5)).ToList();

        public IReadOnlyCollection<CJM> LDAT => ProfilePoints.Select(p => ProfileSlopeRow(p.Key, p.Value, 0.9)).ToList();

        /// <summary>
        /// The rows of the lead form, lead slope and total lead deviation tables at the lead's
        /// control points.
        /// </summary>
        public IReadOnlyCollection<DJM> IDAT => LeadPoints.Select(p => LeadFormRow(p.Key, p.Value)).ToList();

        public IReadOnlyCollection<RJM> PDAT => LeadPoints.Select(p => LeadSlopeRow(p.Key, p.Value)).ToList();

        public IReadOnlyCollection<QJM> ADAT => LeadPoints.Select(p => TotalLeadRow(p.Key, p.Value)).ToList();
    }
}
