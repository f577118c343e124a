namespace CALLEMEX
{
    using CALLEMEX.MathUtility;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// Lazy Tooth Surface
    /// </summary>
    [Description("Lazy Tooth Surface")]
    public sealed class IGM : XDM
    {
        private readonly Func<double, double, bool, QZP> surfacePoint;
        /// <summary>
        /// Profile Range at Diameter
        /// </summary>
        private readonly Func<double, bool, DoubleRange> profileRange;

        /// <summary>
        /// For the gear root, this is the range of angles that we want to show.
        /// </summary>
        private readonly DoubleRange radialRange;
        /// <summary>
        /// Both grids use 21 samples, so each listing holds up to 21 × 21 points.
        /// </summary>
        private readonly int radialCount = 21;
        private readonly int profileCount = 21;
        public IGM(Func<double, double, bool, QZP> P, DoubleRange TT, Func<double, bool, DoubleRange> GT)
        {
            this.surfacePoint = P;
            this.radialRange = TT;
            profileRange = GT;
        }
        protected override DoubleRange SFL(double P, bool TT)
        {
            var T = profileRange(P, TT);
            return T;
        }
        /// <summary>
        /// Describes the surface of the flank of the tooth as seen in the profile direction.
        /// </summary>
        public override QZP HXL(double P, double TT, bool GT)
        {
            var point = surfacePoint(P, TT, GT);
            // Trace.Assert checks that surfacePoint landed on the requested radius. On failure the
            // default listener shows or logs the message and execution continues.
            Trace.Assert(XBP.UD(P, JZP.YT(ref point)), "Profile point not found at correct radius.");
            return point;
        }

        /// <summary>
        /// Describes the flank of the tooth as seen in the profile direction.
        /// </summary>
        public override List<QZP> DXL()
        {
            var R = GetSurfacePoints(true);
            return R;
        }
        /// <summary>
        /// Describes the surface of the flank of the tooth as seen in the facewidth direction.
        /// </summary>
        /// <returns></returns>
        public override List<QZP> UXL()
        {
            var R = GetSurfacePoints(false);
            return R;
        }



        /// <summary>
        /// Returns the points on the minimum radial diameter of the tooth flank surface
        /// </summary>
        public override IEnumerable<QZP> TXL
        {
            get
            {
                // The range is read on each enumeration because the iterator is lazy. TXL uses the
                // flag true and GXL uses false.
                var P = profileRange(radialRange.Min, true);
                yield return surfacePoint(radialRange.Min, P.Min, true);
                yield return surfacePoint(radialRange.Min, P.Max, true);
            }
        }
        /// <summary>
        /// Returns the points on the maximum radial diameter of the tooth flank surface
        /// </summary>
        public override IEnumerable<QZP> GXL
        {
            get
            {
                var P = profileRange(radialRange.Max, false);
                yield return surfacePoint(radialRange.Max, P.Min, false);
                yield return surfacePoint(radialRange.Max, P.Max, false);
            }
        }

        /// <summary>
        /// Gets the points for the profile for the tooth surface
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        private List<QZP> GetSurfacePoints(bool P)
        {
            var G = new List<QZP>();
            // The outer loop runs in parallel, so the order of points varies from call to call.
            // The lock is needed because List<T> is not thread-safe.
            radialRange.GriddedValues(radialCount).AsParallel().ForAll(Z =>
            {
                var YLU = profileRange(Z, P);
                // The number of points depends on what profileRange returns for each radius.
                foreach (var r in YLU.GriddedValues(profileCount))
                {
                    QZP M = HXL(Z, r, P);
                    lock (G)
                    {
                        G.Add(M);
                    }
                }
            });
            return G;
        }
    }
}
