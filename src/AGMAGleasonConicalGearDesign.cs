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

        public double MeanConeDistance => KVKT;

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
            double meanConeDistance = KVKT;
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
