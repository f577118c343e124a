using System;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    /// <summary>
    /// AGMA Gleason Conical Gear Design under the names that the readable set and mesh designs use.
    /// </summary>
    public abstract class AGMAGleasonConicalGearDesign : XVU
    {
        protected AGMAGleasonConicalGearDesign(LNU P, bool TT) : base(P, TT)
        {
        }

        protected AGMAGleasonConicalGearDesign(LNU P, XmlElement TT) : base(P, TT)
        {
        }

        public int Id => HYTT;

        public int NumberOfTeeth => SYO;

        public double MeanConeDistance => XQL;

        public double OuterConeDistance => JEL / (2.0 * Math.Sin(GQL));

        public double PitchAngle => GQL;

        public double RootAngle => RJL();

        public double DedendumAngle => YEL;

        public double FaceWidth
        {
            get => JRV;
            set => JRV = value;
        }

        public double MeanAddendum => BEL;

        public double MeanDedendum => ZEL;

        public double OuterAddendum => SDL;

        public double OuterDedendum => HUL;

        public double OuterPitchRadius => 0.5 * JEL;

        public double SpiralAngle => KDL;

        public double MeanSpiralAngle => KDL;

        public ConicalManufactureMethods ManufactureMethod => QQL;

        public KVU Quality => ZHFT;

        public KVU QualitySettings => ZHFT;

        /// <summary>
        /// The spiral angles of the gear's concave and convex flanks: those of the wheel flanks
        /// they mesh with (the pinion's concave flank meets the wheel's convex one).
        /// </summary>
        public double ConcaveSpiralAngle => NAGT ? QTGT.WXCT : QTGT.YXCT;

        public double ConvexSpiralAngle => NAGT ? QTGT.YXCT : QTGT.WXCT;

        // The gear's pressure angle (drive flank), as the Gleason sliding velocity takes it.
        public double PRADANG => FEL;

        // The gear's outer addendum, as the Gleason pitch-line calculation (PCMO) takes it.
        public double FaceWidthFactorL => SDL;

        // Whether the gear's geometry has been worked out (its outer pitch diameter is a number).
        public bool HasCalculatedDesign => !double.IsNaN(JEL);

        /// <summary>
        /// The gear's mean transverse circular thickness as it meshes, its backlash share taken
        /// off, at the set's circular thickness factor (the wheel's sets its cutter point width).
        /// </summary>
        public double MatingMeanTransverseThickness
        {
            get
            {
                var set = (AGMAGleasonConicalGearSetDesign)QTGT;
                return NAGT ? set.PinionMeanThickness(set.CircularThicknessFactor) : set.WheelMeanThickness(set.CircularThicknessFactor);
            }
        }

        // The finish cutter the Gleason CAGE link gives the gear.
        public GleasonCageCutter GleasonCutter => (NAGT ? QTGT.SHL.GAGT : QTGT.SHL.DAGT).XT;

        // The imported KIMoS/GEMS geometry of the set the gear belongs to.
        public ImportedConicalSetGeometry ImportedGeometry => QTGT.HTL?.RT;

        public HNU Cutter => MQL;

        /// <summary>
        /// Spiral angle at a cone distance of a tooth cut by a circular cutter of the set's cutter
        /// radius: the cutter centre stays at the same distance from the apex, so
        /// sin(β) = (A² - Am² + 2·Am·rc·sin(βm)) / (2·A·rc).
        /// </summary>
        public double SpiralAngleAt(double coneDistance)
        {
            double cutterRadius = QTGT.VQL;
            if (KDL == 0.0 || cutterRadius <= 0.0 || double.IsNaN(cutterRadius))
            {
                return KDL;
            }
            double meanConeDistance = XQL;
            double sine = (coneDistance * coneDistance - meanConeDistance * meanConeDistance + 2.0 * meanConeDistance * cutterRadius * Math.Sin(KDL)) / (2.0 * coneDistance * cutterRadius);
            return Math.Asin(Math.Max(-1.0, Math.Min(1.0, sine)));
        }

        public double InnerSpiralAngle => SpiralAngleAt(OuterConeDistance - FaceWidth);

        /// <summary>
        /// The conical flank that a gear flank stands for: flank A is the drive flank.
        /// </summary>
        public ConicalFlanks GetConicalFlank(Gears.GearFlanks flank) => MRCT(flank == Gears.GearFlanks.FlankB ? ActiveConicalFlank.Coast : ActiveConicalFlank.Drive);
    }
}
