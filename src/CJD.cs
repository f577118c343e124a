/*
 * Finds a value of RR with a solver: QA builds an IRN around FlankResidual, starting from KR, and
 * stores the result in RR. Each residual evaluation writes RR and calls JA before reading UM, the
 * same order QQ follows for both parameters. RA adds an offset to VJ.NRL.
 */
using System;

namespace CALLEMEX
{
    public sealed class CJD : RED
    {
        protected double offset;

        public CJD(BMD owner, CALLEMEX.Gears.GearDesigns.Conical.ActiveConicalFlank flank) : base(owner, flank) { }

        public CJD(BMD owner, CALLEMEX.Gears.GearDesigns.Conical.ActiveConicalFlank flank, double first, double second, double third) : base(owner, flank, first, second, third) { }

        public void QQ(double parameter, double secondaryParameter)
        {
            RR = parameter;
            YQ = secondaryParameter;
            JA();
        }

        public void QA()
        {
            IRN solver = new IRN(new CRN(FlankResidual), KR, 1e-07, 1e-07);
            solver.QD(VJ.IRL);
            solver.WU = TA;
            // FlankResidual overwrites RR on every evaluation, so this assignment sets RR to the
            // solver's result.
            RR = ((FRN)solver).FU();
        }

        public double RA
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
            }
        }

        private double FlankResidual(double parameter, params object[] arguments)
        {
            RR = parameter;
            // JA runs after RR is set and before UM is read below.
            JA();
            // If RA is zero, the shift is just VJ.NRL.
            double shift = VJ.NRL + RA;
            double target = (UM.QOA + shift) * System.Math.Tan(VJ.ARL);
            double residual;
            QZP point = UM;
            residual = target - JZP.BT(ref point);
            return residual;
        }
    }
}
