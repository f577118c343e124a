/*
 * Finds the LED contour point whose QOA equals a target X and which lies on the cone set by OJ.NRL
 * and OJ.ARL, by choosing the QK width RR and depth YQ. KU first runs a joint two-variable search.
 * If JZP.CD then holds for UM or EM, a nested search follows: the inner one picks a width for each
 * trial depth and the outer one picks the depth. Every trial writes QK and reruns VU, so UM
 * follows the last values tried.
 */
using System;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// تابعی که کانتور پروفیل را مدل می کند
    /// </summary>
    public sealed class DJD : LED
    {
        #region Fields (2)

        private Vector4D cutterCoordinates;
        private readonly double targetX;

        #endregion Fields (2)

        #region Constructors (1)


        public DJD(BMD P, HNU TT, ActiveConicalFlank GT, double DT) : base(P, TT, GT)
        {
            targetX = DT;
        }

        #endregion Constructors (1)

        #region Properties (1)

        #region Private Properties (4)

        private double TargetX
        {
            get { return targetX; }
        }

        #endregion Private Properties (4)

        #endregion Properties (1)

        #region Methods (8)

        // Protected Methods (2) 

        protected override CJD OU()
        {
            CJD contour = new CJD(NJ, RM);
            contour.CM = true;
            return contour;
        }

        /// <summary>
        /// پر کردن موقعیت
        /// </summary>
        protected override void KU()
        {
            QK.CM = true;
            Solve();
            if (JZP.CD(UM) || JZP.CD(EM)) SolveDepth();
        }

        private DoubleRange WidthRange
        {
            get { return new DoubleRange(0, VJ.SDL + VJ.HUL); }
        }
        private double ConeDeviation
        {
            get
            {
                // The cone radius grows with QOA shifted by NRL. For example, QOA + NRL = 10 and
                // ARL = 0.1 rad give about 1.003, and the deviation is zero once JZP.BT of UM
                // equals that.
                double coneRadius = (UM.QOA + OJ.NRL) * Math.Tan(OJ.ARL);
                double deviation; QZP position = UM;
                deviation = coneRadius - JZP.BT(position);
                return deviation;
            }
        }
        private double AxialDeviation
        {
            get { return UM.QOA - TargetX; }
        }

        private void Solve()
        {
            NRN solver = new NRN(new BRN(Evaluate), new GBP(WidthRange, RK), 1E-08, 1E-08, 1E-08);
            GRN result = solver.PG();

            // With no result, UM becomes a NaN vector and the final evaluation is skipped.
            if (result == null)
            {
                UM = new QZP(Vector4D.NaN);
                return;
            }

            // Reruns the evaluation at the pair found, so QK and UM hold the solution rather than
            // the last trial.
            Evaluate(result.UT, result.MT);
        }

        private GRN Evaluate(double P, double TT, params object[] args)
        {
            QK.RR = P;
            QK.YQ = TT;
            VU();

            return new GRN(P, TT, ConeDeviation, AxialDeviation);
        }

        // Private Methods (6) 

        private void SolveDepth()
        {
            IRN solver = new IRN(new CRN(EvaluateDepth), RK, 1E-08, 1E-08);
            solver.FU();
        }

        /// <summary>
        /// The inner search has already zeroed ConeDeviation for this depth, so only the axial miss
        /// is left for the depth search.
        /// </summary>
        private double EvaluateDepth(double value, params object[] args)
        {
            QK.YQ = value;
            SolveWidth();
            return AxialDeviation;
        }

        private void SolveWidth()
        {
            // Seeds at 0 and 1E-05, the low end of WidthRange.
            IRN solver = new IRN(new CRN(EvaluateWidth), WidthRange, 1E-08, 1E-08);
            // نقطه شروع
            solver.QD(0.0);
            solver.QD(1E-05);
            solver.FU();
        }

        private double EvaluateWidth(double value, params object[] args)
        {
            QK.RR = value;
            VU();
            return ConeDeviation;
        }
        #endregion Methods (6)

        #region Properties (1)

        public Vector4D NC
        {
            get
            {
                // angle scales the polar angle atan2(ROA, IOA) by radius/distance, so radius times
                // polar angle equals distance times angle. For example, QOA + NRL = 3 and radius 4
                // give distance 5, and a polar angle of 0.5 gives 0.4. Each read overwrites
                // cutterCoordinates.
                double radius, distance, angle, x, y; QZP position = UM;
                radius = JZP.BT(position);
                distance = Math.Sqrt((UM.QOA + OJ.NRL) * (UM.QOA + OJ.NRL) + radius * radius);
                angle = radius * Math.Atan2(UM.ROA, UM.IOA) / distance;
                x = distance * Math.Cos(angle);
                y = distance * Math.Sin(angle);
                cutterCoordinates = new Vector4D(x, y, distance, angle);
                return cutterCoordinates;
            }
        }
        #endregion Properties (1)
    }
}
