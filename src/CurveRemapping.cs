using System;
using System.Linq;

namespace CALLEMEX
{
    // A transverse curve of a helical gear mapped into the normal section: at each radius r the
    // width shrinks by the cosine of the helix angle there, atan(tan(helix) r / reference radius).
    public sealed class CurveRemapping
    {
        private const int Samples = 50;
        private readonly GSM curve;
        private readonly double helixAngle;
        private readonly double referenceRadius;

        private CurveRemapping(GSM curve, double helixAngle, double referenceRadius)
        {
            this.curve = curve;
            this.helixAngle = helixAngle;
            this.referenceRadius = referenceRadius;
        }

        public static CurveRemapping Create(GSM curve, double helixAngle, double referenceRadius) => new CurveRemapping(curve, helixAngle, referenceRadius);

        // The mapped curve, as straight lines through the mapped points.
        public GSM Apply()
        {
            var points = curve.HU(Samples).Select(p =>
            {
                double helix = Math.Atan(Math.Tan(helixAngle) * p.XEY / referenceRadius);
                return new UZP(p.QOA * Math.Cos(helix), p.ROA);
            }).ToList();
            return new HHE(points.Zip(points.Skip(1), QTE.MN));
        }
    }
}
