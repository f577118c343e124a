using System;
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    /// <summary>
    /// One redressing step of the shaver, over the limit cases of the shaved profile that are
    /// calculated for it: its tip, the diameters on the shaver that the profile runs over, and its
    /// thickness in the chosen measurement.
    /// </summary>
    public sealed class IOD<T> where T : OOD
    {
        private readonly T[] cases;

        public IOD(T P) : this(new[] { P })
        {
        }

        public IOD(T[] P)
        {
            cases = P;
        }

        private ITM Meshing => cases[0].FUJT;

        private CSD Shaver => Meshing.QUJT;

        public double TipDiameter => Meshing.NEJT;

        public double HWO => TipDiameter;

        // The shaver meets the gear tip with its lowest working diameter and the gear's start of
        // the shaved profile with its highest.
        public double StartActiveDiameter => cases.Min(c => c.FUJT.LAXT);

        public double EndActiveDiameter => cases.Max(c => c.FUJT.OAXT);

        public ProfilePoint TransitionPoint => new ProfilePoint(Shaver.QWO);

        public double? GetPosition(ThicknessType P)
        {
            double thickness = Shaver.XNV;
            switch (P)
            {
                case ThicknessType.NormalThickness:
                    return thickness;
                case ThicknessType.TransverseThickness:
                    return CGM.RU(Shaver, thickness);
                case ThicknessType.ProfileShift:
                    return CGM.LT(Shaver, thickness);
                case ThicknessType.ChordalSpan:
                    return BaseTangentLength(thickness);
                case ThicknessType.OverBalls:
                    return DimensionOverBalls(thickness);
                default:
                    return null;
            }
        }

        private double TransversePressureAngle => Math.Atan(Math.Tan(Shaver.JBO) / Math.Cos(Shaver.MBO));

        // W = cos(an) ((k - 1) pi mn + sn + z mn inv(at)), over the k teeth nearest the reference
        // circle.
        private double BaseTangentLength(double thickness)
        {
            double teeth = Math.Abs(Shaver.RBO);
            double span = Math.Max(1.0, Math.Round(teeth * TransversePressureAngle / Math.PI + 0.5));
            return Math.Cos(Shaver.JBO) * ((span - 1.0) * Math.PI * Shaver.UBO + thickness + teeth * Shaver.UBO * XBP.NU(TransversePressureAngle));
        }

        // Over two balls of the customary diameter 1.68 mn, opposite for even and nearest
        // opposite for odd tooth counts.
        private double DimensionOverBalls(double thickness)
        {
            double teeth = Math.Abs(Shaver.RBO);
            double module = Shaver.UBO;
            double ball = 1.68 * module;
            double involute = thickness / (module * teeth) + XBP.NU(TransversePressureAngle) + ball / (module * teeth * Math.Cos(Shaver.JBO)) - Math.PI / teeth;
            double angle = XBP.LU(involute);
            double baseDiameter = teeth * module / Math.Cos(Shaver.MBO) * Math.Cos(TransversePressureAngle);
            double centres = baseDiameter / Math.Cos(angle);
            return ((int)teeth % 2 == 0 ? centres : centres * Math.Cos(Math.PI / (2.0 * teeth))) + ball;
        }

        public sealed class ProfilePoint
        {
            public ProfilePoint(double diameter)
            {
                Diameter = diameter;
            }

            public double Diameter { get; }
        }
    }
}
