/*
 * Builds points, vectors and angle differences from trigonometric combinations of the members EME
 * and QIXT and the base values DWET and HDUT, for one of two mirror-image sides chosen by a bool
 * that sets the sign WX to -1 or +1. The private properties AIXT, IIXT, PIXT, NIXT and OIXT are
 * recomputed on every read and feed most methods. VIXT turns a parameter into a point, LIXT maps
 * that point to a vector, and WIXT reduces the vector through JZP.WT. SIXT, ZIXT, HPXT and TPXT
 * feed the differences returned by GPXT, DPXT and MPXT, while QPXT and RPXT convert a parameter to
 * an angle and back. The class declares no fields of its own, so its public methods need no
 * particular call order.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CALLEMEX
{
    /// <summary>
    /// Crossed Axis Cylindrical Gear Pair Point Contact
    /// </summary>
    [Description("Crossed Axis Cylindrical Gear Pair Point Contact")]
    public sealed class NTM : ITM
    {
        /// <summary>
        /// Each constructor only forwards its arguments to the matching base constructor and adds
        /// no state.
        /// </summary>
        public NTM(KGM P, KGM TT) : base(P, TT)
        {
        }

        public NTM(KGM P, KGM TT,double GT, double DT) : base(P, TT, GT, DT)
        {
        }

        public NTM(KGM P, KGM TT, double GT, double DT,bool UT) : base(P, TT, GT, DT,UT)
        {
        }

        /// <summary>
        /// Unlike the overload above, the fourth argument here is a bool and not a double, so the
        /// base overload taking a bool is chosen.
        /// </summary>
        public NTM(KGM P, KGM TT, double GT,bool DT) : base(P, TT, GT, DT)
        {
        }

        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            // Runs after the base update so the base has handled status first; SAXT is then passed
            // to PXL.P with status cast to FXL, and NT(1, 0) is applied to the result.
            PXL.P<NTM, double>((FXL)status, this, x => x.SAXT).NT(1, 0);

        }

        /// <summary>
        /// AIXT
        /// </summary>
        private double AIXT => System.Math.Acos((System.Math.Sin(CGM.WG(QIXT)) + System.Math.Cos(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) * System.Math.Sin(CGM.WG(EME))) / System.Math.Sin(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) / System.Math.Cos(CGM.WG(EME)));

        /// <summary>
        /// IIXT
        /// </summary>
        private double IIXT => System.Math.Acos((System.Math.Sin(CGM.WG(EME)) + System.Math.Cos(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) * System.Math.Sin(CGM.WG(QIXT))) / System.Math.Sin(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) / System.Math.Cos(CGM.WG(QIXT)));

        /// <summary>
        /// PIXT
        /// </summary>
        private double PIXT => Math.PI / ((EYM)EME).RBO - CGM.NT(EME, EME.XNV);

        /// <summary>
        /// NIXT
        /// </summary>
        private double NIXT => CGM.NT(QIXT, QIXT.XNV);

        /// <summary>
        /// OIXT
        /// </summary>
        private double OIXT
        {
            get
            {
                double DG = CGM.WG(EME), YN = CGM.WG(QIXT);
                double KG = CGM.GT((EYM)QIXT), EG = CGM.GT((EYM)EME);
                // UG1 is CGM.XT of EME divided by 2π, so a value of 2π gives 1, which EBO then
                // turns into -1.
                double UG1 = CGM.XT((EYM)EME) / Math.PI / 2;
                if (((EYM)EME).EBO)
                {
                    UG1 = -UG1;
                }
                // SG divides by the product of sin(DWET), sin(IIXT) and UG1, so a zero in any of
                // them makes OIXT infinite or NaN.
                double SG = KWP.RT(System.Math.Cos(DG)) / (System.Math.Sin(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) * System.Math.Sin(IIXT) * UG1);
                return ((-KG) + CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(HDUT) * System.Math.Cos(IIXT) - EG * (System.Math.Cos(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) + System.Math.Sin(YN) * System.Math.Sin(DG)) / System.Math.Cos(YN) / System.Math.Cos(DG)) * SG;
            }
        }
        
        
        /// <summary>
        /// VIXT
        /// </summary>
        public QZP VIXT(double P, bool TT)
        {
            double TW = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(HDUT), EG = CGM.GT((EYM)EME), KG = CGM.GT((EYM)QIXT);
            double DG = CGM.WG(EME);
            // WX flips the sign of the side-dependent terms: a true TT selects -1, a false one +1.
            double WX = TT ?  -1 : 1;
            double TW1 = EPXT(P);
            double EG1 = CGM.XT((EYM)QIXT) / Math.PI / 2, UG1 = CGM.XT((EYM)EME) / Math.PI / 2;
            if (((EYM)QIXT).EBO)
            {
                EG1 = -EG1;
            }
            if (((EYM)EME).EBO)
            {
                UG1 = -UG1;
            }

            // aD_DGTM and WIXT are set only when EME's MBO is zero, the only branch below that
            // reads them.
            double aD_DGTM = 0, WIXT = 0;
            if (((EYM)EME).MBO == 0)
            {
                aD_DGTM = -EG * (System.Math.Sin(AIXT) * System.Math.Cos(IIXT) - System.Math.Cos(AIXT) * System.Math.Cos(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) * System.Math.Sin(IIXT)) / System.Math.Sin(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) / System.Math.Sin(IIXT);
                WIXT = (-KG + TW * System.Math.Cos(IIXT) - EG * (System.Math.Cos(IIXT) * System.Math.Cos(AIXT) + System.Math.Sin(AIXT) * System.Math.Sin(IIXT) * System.Math.Cos(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)))) / System.Math.Sin(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) / System.Math.Sin(IIXT);
            }

            double QG, DHXT, VIXT, RIXT, SIXT;
            if (((EYM)EME).MBO == 0)
            {
                // With MBO zero, the angle QG grows linearly with P, which matches QPXT's first
                // branch.
                QG = WX * (PIXT + P - AIXT);
                SIXT = WX * (P* aD_DGTM + WIXT);
                VIXT = WX * (P * System.Math.Cos(AIXT) - System.Math.Sin(AIXT)) * EG * System.Math.Sin(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) + SIXT* System.Math.Cos(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET));
                DHXT = VIXT / EG1;
                RIXT = 0;
            }
            else
            {
                // Otherwise QG matches QPXT's second branch, so HIXT is the gap between the linear
                // angle and this one, and SIXT scales that gap by UG1.
                QG = WX * (PIXT - AIXT - (OIXT - P) / KWP.RT(System.Math.Cos(DG)));
                double HIXT = WX * (PIXT + P - AIXT) - QG;
                SIXT = HIXT * UG1;
                VIXT = WX * (P * System.Math.Cos(AIXT) - System.Math.Sin(AIXT)) * EG * System.Math.Sin(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) + SIXT*System.Math.Cos(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET));
                if (((EYM)QIXT).MBO == 0)
                {
                    DHXT = 0;
                }
                else
                {
                    DHXT = VIXT / EG1;
                }
                RIXT = WX * (NIXT - TW1 + IIXT) + DHXT;
            }
            // The returned point depends only on EG, AIXT, P, WX and SIXT. For P = 0 it is (EG·cos
            // AIXT, -WX·EG·sin AIXT, SIXT).
            double PX = EG * (System.Math.Cos(AIXT) + P * System.Math.Sin(AIXT));
            double PY = WX * EG * (-System.Math.Sin(AIXT) + P * System.Math.Cos(AIXT));
            double PZ = SIXT;
            return new QZP(PX, PY, PZ);
        }

        /// <summary>
        /// LIXT
        /// </summary>
        public EZP LIXT(double P, bool TT)
        {
            // Builds the point with VIXT first and then passes it to the vector overload.
            QZP P_DGTM = VIXT(P, TT);
            return LIXT(in P_DGTM, TT);
        }

        /// <summary>
        /// LIXT
        /// </summary>
        public EZP LIXT(in QZP P, bool TT)
        {
            double VG = P.QOA, QG = P.ROA, HG = P.IOA;
            double TW = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(HDUT);
            // VG1 is the reciprocal of LBZ, so a zero LBZ makes every component infinite or NaN.
            double VG1 = 1 / LBZ;
            double SG = System.Math.Sin(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)), ZG = System.Math.Cos(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET));
            // The result mixes the point's second and third components, weighted by cos and sin of
            // DWET, into the first component. Its second and third components depend on the first
            // component's distance from TW.
            return new EZP((-QG) - VG1 * (QG * ZG - HG * SG ), VG + (VG - TW) * VG1 * ZG, (TW - VG) * VG1 * SG);
        }

        /// <summary>
        /// WIXT
        /// </summary>
        public double WIXT(double P, bool TT)
        {
            // Reduces the vector from LIXT to a single number through JZP.WT.
            EZP P_DGTM = LIXT(P, TT);
            return JZP.WT(in P_DGTM);
        }
        /// <summary>
        /// YIXT
        /// </summary>
        public List<EZP> YIXT(bool P)
        {
            double WX = P ? -1 : 1;
            double DG = CGM.WG(EME);
            // Both vectors have unit length and are perpendicular: their dot product, sin DG·sin
            // AIXT·cos AIXT minus the same term times WX², is zero whichever side is chosen.
            EZP SPXT = new EZP(System.Math.Sin(DG) * System.Math.Sin(AIXT), WX*System.Math.Sin(DG) * System.Math.Cos(AIXT), WX * System.Math.Cos(DG));
            EZP APXT = new EZP(System.Math.Cos(AIXT), -WX * System.Math.Sin(AIXT), 0);
            return new List<EZP>() { SPXT, APXT };
        }

        /// <summary>
        /// BIXT
        /// </summary>
        public List<EZP> BIXT(bool P)
        {
            double WX = P ? -1 : 1;
            double YN = CGM.WG(QIXT);
            EZP SPXT = new EZP((-System.Math.Sin(YN) * System.Math.Sin(IIXT)), WX * (System.Math.Sin(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) * System.Math.Cos(IIXT) - System.Math.Cos(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) * System.Math.Sin(YN) * System.Math.Cos(IIXT)), WX * (System.Math.Sin(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) * System.Math.Sin(IIXT) * System.Math.Sin(YN) + System.Math.Cos(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) * System.Math.Cos(YN)));
            // APXT has unit length, since cos² IIXT + (cos² DWET + sin² DWET)·sin² IIXT = 1.
            EZP APXT = new EZP((-System.Math.Cos(IIXT)), WX * System.Math.Cos(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) * System.Math.Sin(IIXT), (-WX) * System.Math.Sin(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(DWET)) * System.Math.Sin(IIXT));
            return new List<EZP>() { SPXT, APXT };
        }

        /// <summary>
        /// ZIXT
        /// </summary>
        private double ZIXT(bool P)
        {
            EZP BG = YIXT(P)[1], QG = BIXT(P)[1];
            EZP HG = BIXT(P)[0];
            EZP TG;
            double DPXT;
            // The angle is measured between YIXT's second vector and EZP.AYDG applied to BIXT's
            // second vector.
            TG = EZP.AYDG(QG);
            DPXT = System.Math.Acos(JZP.NT(in BG, in TG));
            // Acos gives an angle in [0, π]; the sign of the dot product with BIXT's first vector
            // extends the result to [-π, π].
            if (JZP.NT(in BG, in HG) < 0)
            {
                DPXT = -DPXT;
            }
            return DPXT;
        }

        /// <summary>
        /// SIXT
        /// </summary>
        private double SIXT(bool P, double TT)
        {
            List<EZP> WIXT = YIXT(P);
            
            EZP QG;
            // LIXT takes the parameter first and the side second, so the argument order here is
            // swapped relative to this method's own parameters.
            EZP HG = LIXT(TT, P);
            QG = JZP.HG(in HG, true);
           
            double DPXT = System.Math.Acos(JZP.NT(in QG, WIXT[0]));
            EZP TG = JZP.IT(WIXT[0], WIXT[1]);
            EZP AG = JZP.IT(WIXT[0], in QG);
            // The angle from Acos takes its sign from whether the two JZP.IT results point the
            // same way, giving a result in [-π, π].
            double BG = JZP.NT(in AG, in TG);
            if (BG < 0)
            {
                DPXT = -DPXT;
            }
            return DPXT;
        }

        /// <summary>
        /// HPXT
        /// </summary>
        private double HPXT(bool P, double TT, double GT)
        {
            double QG = CGM.GT((EYM)EME);
            double DG = CGM.WG(EME);
            // The result scales RT(sin TT) by -cos DG and divides it by EME's CGM.GT value and by
            // GT, so a zero GT gives an infinite or NaN result.
            double DPXT = -System.Math.Cos(DG) * KWP.RT(System.Math.Sin(TT)) / QG / GT;
            return DPXT;
        }

        /// <summary>
        /// TPXT
        /// </summary>
        private double TPXT(bool P, double TT, double GT)
        {
            double QG = CGM.GT((EYM)QIXT);
            double YN = CGM.WG(QIXT);
            // Mirrors HPXT for QIXT, shifting the angle by ZIXT(P) and dividing by EPXT(GT)
            // instead of GT.
            double YF = System.Math.Cos(YN) * KWP.RT(System.Math.Sin(TT - ZIXT(P))) / QG / EPXT(GT);
            return YF;
        }

        /// <summary>
        /// GPXT
        /// </summary>
        public double GPXT(bool P, double TT)
        {
            // TT is used twice: SIXT turns it into an angle, and it is then passed on as the GT
            // argument of HPXT and TPXT.
            double IZXT = SIXT(P, TT);
            double IC = HPXT(P, IZXT, TT) - TPXT(P, IZXT, TT);
            return IC;
        }

        /// <summary>
        /// DPXT
        /// </summary>
        public double DPXT(bool P, double TT,double GT)
        {
            // Same difference as GPXT, but the caller supplies the angle TT directly instead of
            // having SIXT derive it.
            double IC = HPXT(P, TT, GT) - TPXT(P, TT, GT);
            return IC;
        }

        /// <summary>
        /// UPXT
        /// </summary>
        private List<double> UPXT(bool P,double TT)
        {
            List<double> VIXT = new List<double>();
            double DG = CGM.WG(EME);
            double EG = CGM.GT((EYM)EME);
            double KG = CGM.GT((EYM)QIXT);
            double YN = CGM.WG(QIXT);
            // The ratio inside Atan uses twice the ZIXT angle, and its denominator scales
            // EPXT(TT)/TT by cos DG and by the ratio of QIXT's CGM.GT value to EME's.
            double DPXT = ZIXT(P);
            // Atan keeps IC within ±π/4 after halving. The second angle is offset by Math.PI/2 from
            // IC. A zero TT divides by zero inside the denominator.
            double IC = 0.5 * System.Math.Atan(System.Math.Cos(YN) * System.Math.Sin(2 * DPXT) / ( System.Math.Cos(DG) * KG * EPXT(TT) / EG / TT + System.Math.Cos(YN) * System.Math.Cos(2 * DPXT)));
            double IZXT = IC + Math.PI / 2;
            VIXT.Add(IC);
            VIXT.Add(IZXT);
            return VIXT;
        }

        /// <summary>
        /// MPXT
        /// </summary>
        public double MPXT(bool P,double TT)
        {
            List<double> SG = new List<double>(UPXT(P, TT));
            double TG = HPXT(P, SG[0], TT) - TPXT(P, SG[0], TT);
            double AG = HPXT(P, SG[1], TT) - TPXT(P, SG[1], TT);
            // Returns the larger magnitude of the two differences. For example, TG = -0.3 and AG =
            // 0.2 give 0.3.
            return System.Math.Max(System.Math.Abs(TG), System.Math.Abs(AG));
        }

        /// <summary>
        /// EPXT
        /// </summary>
        public double EPXT(double P)
        {
            double TW = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(HDUT);
            double EG = CGM.GT((EYM)EME), KG = CGM.GT((EYM)QIXT);
            // Solves for the parameter linearly in P. For P = 0 it is (TW − KG·cos IIXT − EG·cos
            // AIXT) / (KG·sin IIXT), and it is infinite or NaN when sin IIXT or KG is zero.
            double IXT = (TW - KG * System.Math.Cos(IIXT) - EG * System.Math.Cos(AIXT) - EG * P * System.Math.Sin(AIXT)) / KG / System.Math.Sin(IIXT);
            return IXT;
        }

        /// <summary>
        /// JPXT
        /// </summary>
        public List<double> JPXT(bool P,List<double> TT)
        {
            List<double>  DC = new List<double>();
            // Maps QPXT over the inputs in order, so an empty list gives an empty list.
            foreach(double t in TT)
            {
                double fgth = QPXT(P , t);
                DC.Add(fgth);
             }
            return DC;
        }

        /// <summary>
        /// QPXT
        /// </summary>
        public double QPXT(bool P, double TT)
        {
            double WX = P ? -1 : 1;
            double DT;
            // Uses the same two formulas as QG in VIXT, chosen again by whether EME's MBO is zero.
            if (((EYM)EME).MBO == 0)
            {
                DT = WX * (PIXT + TT - AIXT);
            }
            else
            {
                double UG = CGM.WG(EME);
                DT = WX * (PIXT - AIXT - (OIXT - TT) / KWP.RT(System.Math.Cos(UG)));
            }
            return DT;
        }

        /// <summary>
        /// RPXT
        /// </summary>
        public double RPXT(bool P,double TT)
        {
            double WX = P ? -1 : 1;
            double DT;
            if (((EYM)EME).MBO == 0)
            {
                // Inverts QPXT's branch exactly; dividing by WX equals multiplying because WX is
                // ±1. With PIXT = 1, AIXT = 0.25 and WX = 1, QPXT(0.5) gives 1.25, and RPXT(1.25)
                // gives 1.25 − 1 + 0.25 = 0.5.
                DT =  TT / WX - PIXT + AIXT;
            }
            else
            {
                double UG = CGM.WG(EME);
                // Inverts QPXT's second branch by multiplying back by RT(cos UG). This only works
                // while that value is nonzero.
                DT = OIXT + KWP.RT(System.Math.Cos(UG)) * (TT / WX - PIXT + AIXT);
            }
            return DT;
        }
    }
}
