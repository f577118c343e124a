using System;
using System.Linq;
using System.Xml;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical Gear Profile Modification.
    /// </summary>
    public abstract class OQM : VCG
    {
        protected OQM(CCG design) : base(design)
        {
        }

        protected OQM(XmlElement element, CCG design) : base(element, design)
        {
        }

        private YJM Flank => (YJM)REGT;

        /// <summary>
        /// Evaluation lower and upper limits as roll distances.
        /// </summary>
        public double XUAT => REGT.HGV(KMGT);

        public double AUAT => REGT.HGV(CMGT);

        /// <summary>
        /// Half width of the profile slope tolerance band at a roll distance: the profile slope
        /// tolerance fHα taken in proportion along the profile, as the lead's is along the face.
        /// </summary>
        public double PQAT(double rollDistance) => Flank.ProfileSlopeTolerance * REGT.TGV(rollDistance);

        /// <summary>
        /// Largest relief of the profile at a face width position (bias included), and the same
        /// with the slope tolerance band added: the grind-off corrections of the slope charts.
        /// </summary>
        public double AQAT(double facePosition) => RollParameters.Max(f => -ReliefAt(facePosition, f));

        public double IQAT(double facePosition) => RollParameters.Max(f => ReliefAt(facePosition, f) + PQAT(REGT.HGV(f)));

        private static System.Collections.Generic.IEnumerable<double> RollParameters => DoubleRange.GriddedValues(0.0, 1.0, YDM.LYY.WWXT);

        private double ReliefAt(double facePosition, double rollParameter) => BTV(rollParameter) + Flank.LUGT.GDAT(facePosition, REGT.HGV(rollParameter));
    }
}
