using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.MathUtility.Exceptions;

namespace CALLEMEX
{
    /// <summary>
    /// The life balance operation class.
    /// </summary>
    public sealed class QNG
    {
        UXG gearSet;
        /// <summary>
        /// Performs the life balancing operation.
        /// </summary>
        public QNG(UXG P)
        {
            TT = P;
        }
        /// <summary>
        /// Gets the gear set.
        /// </summary>
        public UXG TT
        {
            get { return gearSet; }
            set { gearSet = value; }
        }

        public UAU GT { get { return (UAU)TT.MFW; } }

        /// <summary>
        /// Optimise the gear set based on root geometry.
        /// </summary>
        public void DT(double P, double TT)
        {
            // Get parameters.
            double bv = GT.DAGT.MQL.AXV;
            // Establish a range of face widths
            var interval = XBP.RD(UT,bv, 100,new DoubleRange(-0.5*bv,1.5*bv),P);
            // Compute a balanced face width.
            double dn = XBP.OD(UT, interval, TT,P);
            // If the solver finds no root, the width falls back to its starting value instead of
            // storing NaN.
            if (double.IsNaN(dn))
                dn = bv;
            GT.GRL = dn;
        }

        /// <summary>
        /// Computes the mismatch between pinion and gear life, based on root section stress.
        /// Zero indicates optimal balance.
        /// </summary>
        double UT(double P,params object[]TT)
        {
            double ActualLifeRatio = (double)TT[0];
            // Assigning GRL changes the live geometry as a side effect of each evaluation. The
            // solver's final call therefore leaves that trial value set until DT writes the
            // result.
            GT.GRL = P;
            // Uses the reciprocal of JRV times VWGT for each member. A zero result means the ratio
            // matches the life ratio passed in TT[0].
            double cf = 1/(GT.GAGT.JRV*GT.GAGT.VWGT);
            double pf = 1/(GT.DAGT.JRV*GT.DAGT.VWGT);
            double diff = cf / pf- ActualLifeRatio;
            return diff;
        }
        double MT(double P,params object[]TT)
        {
            double ActualLifeRatio = (double)TT[0];

            // Both rating objects are fetched before GRL is changed, so the lives read below come
            // from these same objects after the new value is applied.
            var a = (GXG)this.TT.RGGT(GT.GAGT.HYTT);
            var b = (GXG)this.TT.RGGT(GT.DAGT.HYTT);

            GT.GRL = P;

            // Compute bending lives for each gear set.
            double X1 = a.CDV;
            double X2 = b.CDV;

            // If both lives are infinite the mismatch is undefined, so this is raised as an
            // interpolation failure. When only one life is infinite, an infinite mismatch is
            // returned.
            if (double.IsInfinity(X1) && double.IsInfinity(X2))
                throw new CannotInterpolateException("Both gears have infinite life. Cannot life balance.");
            // Return mismatch between the two gear lives.
            return X1 - ActualLifeRatio * X2 * GT.LBZ;
        }

        /// <summary>
        /// Optimise the gear set based on stress against actual required gear life.
        /// </summary>
        public void ET(double P, double TT)
        {
            bool oldValidState = this.TT.MFW.SBRT();

            // The check runs before KWRT, so an invalid set returns early with nothing suspended
            // and no changes made.
            if (!oldValidState)
            {
                System.Windows.Forms.MessageBox.Show(null, "Life balance cannot be performed on invalid gearsets. ","Balance");
                return;
            }
            // Get parameters.
            double bv = GT.DAGT.MQL.AXV;
            this.TT.MFW.KWRT();
            try
            {
                // Establish a range of face widths
                var interval = XBP.RD(MT,bv, 100,new DoubleRange(-0.5*bv,1.5*bv),P);
                // Compute a balanced face width.
                double dn = XBP.OD(MT, interval, TT,P);
                if (double.IsNaN(dn))
                    throw new CannotInterpolateException("Cannot balance life. ");
                GT.GRL = dn;
            }
            catch(CannotInterpolateException)
            {
                // The starting width is restored before rethrowing, so a failed balance does not
                // leave the last trial value in place.
                GT.GRL = bv;
                throw;
            }
            finally
            {
                // Runs on success and failure alike, so the KWRT call above is always matched by
                // RWRT(false).
                this.TT.MFW.RWRT(false);
            }
        }
    }
}
