using System;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A helicoid about the z axis: its transverse section (UT) and its section in the plane normal
    // to the helix of the given angle at the given radius (MT). In both, x runs across the tooth
    // and y along the radius through the helix point.
    public sealed class LPM
    {
        private readonly GSM transverse;
        private readonly GSM normal;

        private LPM(GSM transverse, GSM normal)
        {
            this.transverse = transverse;
            this.normal = normal;
        }

        // The helicoid through the transverse section.
        public static LPM RT(GSM P, double TT, double GT) => new LPM(P, new Section(P, TT, GT, true));

        // The helicoid through the normal section.
        public static LPM KT(GSM P, double TT, double GT) => new LPM(new Section(P, TT, GT, false), P);

        public GSM UT() => transverse;

        public GSM MT() => normal;

        // One section of the helicoid mapped from the other.
        private sealed class Section : GSM
        {
            private readonly GSM source;
            private readonly double helixAngle;
            private readonly double leadParameter;
            private readonly bool toNormal;

            public Section(GSM source, double helixAngle, double radius, bool toNormal)
            {
                this.source = source;
                this.helixAngle = helixAngle;
                leadParameter = Math.Tan(helixAngle) / radius;
                this.toNormal = toNormal;
            }

            public override DoubleRange TRange => source.TRange;

            public override UZP VQ(double t) => toNormal ? ToNormal(source.VQ(t)) : ToTransverse(source.VQ(t));

            // Winds the transverse point along its helix to the normal plane z = -x tan(angle).
            private UZP ToNormal(UZP p)
            {
                double rho = p.XEY, alpha = Math.Atan2(p.QOA, p.ROA), tan = Math.Tan(helixAngle);
                double z = -tan * p.QOA;
                for (int i = 0; i < 50; i++)
                {
                    double f = z + tan * rho * Math.Sin(alpha + leadParameter * z);
                    double step = f / (1.0 + tan * rho * leadParameter * Math.Cos(alpha + leadParameter * z));
                    z -= step;
                    if (Math.Abs(step) < 1e-14 * Math.Max(1.0, rho)) break;
                }
                double x = rho * Math.Sin(alpha + leadParameter * z), y = rho * Math.Cos(alpha + leadParameter * z);
                return new UZP(x * Math.Cos(helixAngle) - z * Math.Sin(helixAngle), y);
            }

            // Winds the normal-plane point along its helix back to the transverse plane z = 0.
            private UZP ToTransverse(UZP p)
            {
                double x = p.QOA * Math.Cos(helixAngle), y = p.ROA, z = -p.QOA * Math.Sin(helixAngle);
                double rho = Math.Sqrt(x * x + y * y), alpha = Math.Atan2(x, y) - leadParameter * z;
                return new UZP(rho * Math.Sin(alpha), rho * Math.Cos(alpha));
            }
        }
    }
}
