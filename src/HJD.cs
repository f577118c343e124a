/*
 * Runs a nested solve: an outer IRN varies YQ with KC as its residual, and for each trial YQ an
 * inner IRN varies RR against a tangent residual. JC runs after both solves finish.
 */
using System;

namespace CALLEMEX
{
    public sealed class HJD : TJD
    {
        public HJD(ODD P, Gears.GearDesigns.Conical.ActiveConicalFlank TT, double GT)
            : base(P, TT, GT)
        {
        }
        public HJD(ODD P, Gears.GearDesigns.Conical.ActiveConicalFlank TT, Gears.GearDesigns.Conical.Sections GT)
            : base(P, TT, GT)
        {
        }
        protected override void KU()
        {
            SolveOuter();
            JC();
        }
        private void SolveOuter()
        {
            IRN funcRN = new IRN(new CRN(OuterResidual), UC, 1e-07, 1e-10);
            double num = funcRN.FU();
        }
        /// <summary>
        /// KC is read only after the inner solve, so the outer residual reflects the RR found for
        /// this YQ.
        /// </summary>
        private double OuterResidual(double value, params object[] args)
        {
            YQ = value;
            IRN solver = new IRN(new CRN(InnerResidual), UQ, 1e-07, 1e-07);
            double num = solver.FU();
            double result = KC;
            return result;
        }
        private double InnerResidual(double value, params object[] args)
        {
            RR = value;
            QC();
            // The residual is zero when this ratio equals tan(OJ.ARL).
            double num = JZP.BT(ref GT) / (OJ.NRL + GT.QOA) - Math.Tan(OJ.ARL);
            return num;
        }
    }
}
