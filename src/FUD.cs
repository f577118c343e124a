/*
 * Computes a machine setup whose generating point carries a height term that grows linearly with
 * the angle YQ. QT sets only FD, from IG, KG and NG. Every other setting is a property recomputed
 * from QD, RD, KD and the flag P; AG, IG and the matrices are passed to GT.LT under string keys.
 * IT and PT build the point JE and its vectors for a given YQ, FT maps the point and EE through
 * WG, and XT derives JM, IE and PE from the vectors. CT and KT throw, and AT draws nothing.
 */
namespace CALLEMEX
{
    using System;

    using global::CALLEMEX.Utility.UnitsAndMeasurements;

    public sealed class FUD : EED
    {
        /// <summary>
        /// Chooses the cutter tilt: AG is RD.QKL - KD.VXCT when true and 0 when false.
        /// </summary>
        private readonly bool P;

        public FUD(RNU P, HNU TT, bool GT)
            : base(P, TT)
        {
            this.P = GT;
            ET = new SJD();
            QT();
        }

        public override void QT()
        {
            NT.VT = true;
            // With AG = 0, NG equals IG, so a reduces to cos(KG) and FD = KG for KG in [0, pi]. A
            // nonzero tilt makes FD differ from KG.
            double a = Math.Cos(IG) * Math.Cos(KG) / Math.Cos(NG);
            FD = Math.Acos(a);
            NT.VT = false;
        }

        public override EED CT()
        {
            throw new InvalidOperationException("Specified Machine Settings not available for Helixform");
        }

        public override ZJD KT()
        {
            throw new NotImplementedException("Not supported");
        }

        /// <summary>
        /// <para>Properties</para> 
        /// </summary>
        public double KG
        {
            get { return QD.ARL; }
        }

        public double FG
        {
            get { double dblEM = QD.IRL * Math.Cos(QD.YEL) / Math.Cos(QD.WEL); return dblEM; }
        }

        public double XG
        {
            // With FG = 0, XG is simply QD.CQL / (2 sin KG).
            get { double dblF8 = (QD.CQL / (2 * Math.Sin(KG))) - (FG / Math.Tan(KG)); return dblF8; }
        }

        public double AG
        {
            get => GT.LT("CutterTiltAngle", () =>
            {
                return this.P ? RD.QKL - KD.VXCT : 0;
            });
        }

        public double IG
        {
            // For example, KD angles of 0.5 and 0.7 give IG = 0.6.
            get => GT.LT("AverageMeanFaceSpiralAngle", () => { return 0.5 * (KD.YXCT + KD.WXCT); });
        }

        public double PG
        {
            // With AG = 0 the numerator is 0 and the denominator is -sin(KG), so PG is 0 and drops
            // out of LT.
            get { double dblN2 = -XG * Math.Sin(IG) * Math.Sin(AG); double dblN = Math.Cos(KG) * Math.Sin(IG) * Math.Sin(AG) - Math.Sin(KG) * Math.Cos(AG); double dblW = dblN2 / dblN; return dblW; }
        }

        /// <summary>
        /// <para>Private variables</para> 
        /// </summary>
        private double NG
        {
            get { double dblEX2 = Math.Cos(KG) * Math.Sin(IG) * Math.Cos(AG) + Math.Sin(KG) * Math.Sin(AG); double dblEX = Math.Cos(KG) * Math.Cos(IG); double dblET = dblEX2 / dblEX; dblET = Math.Atan(dblET); return dblET; }
        }

        private double OG
        {
            // With AG = 0 the correction term vanishes and OG equals RD.OXV.
            get { double dblEH = RD.OXV + (1 - Math.Cos(AG)) * Math.Sin(IG) * XG; return dblEH; }
        }

        public double LT
        {
            get
            {
                double dblEv = NG - IG;
                // With AG = 0, NG - IG is 0, so LT = XG - OXV*sin(IG) and WT = OXV*cos(IG).
                double dblE3 = XG * Math.Cos(dblEv) - OG * Math.Sin(NG) + PG * Math.Cos(FD);
                return dblE3;
            }
        }

        public double WT
        {
            get
            {
                double dblEv = NG - IG;
                double dblEy = XG * Math.Sin(dblEv) + OG * Math.Cos(NG);
                return dblEy;
            }
        }

        public double OT
        {
            get { UZP dpB = new UZP(LT, WT); return dpB.XEY; }
        }

        public double VT
        {
            get { UZP dpB = new UZP(LT, WT); return dpB.PXET; }
        }

        public double VG
        {
            get { double dblFC = QD.CQL / (2 * Math.Tan(QD.GQL)); double dblFQ = QD.CQL / (2 * Math.Tan(KG)); double dblFU = FG / Math.Sin(KG); return dblFC - dblFQ + dblFU; }
        }

        public double LG
        {
            get
            {
                double dblFn = KG - QD.CRCT;
                // With AG = 0, J reduces to tan(KG - QD.CRCT)*cos(IG). When KG equals CRCT, LG is
                // 0 and the YQ lift below disappears.
                double J = Math.Tan(dblFn) * Math.Cos(IG) / (Math.Cos(AG) + Math.Tan(dblFn) * Math.Sin(IG) * Math.Sin(AG));
                // Scales the tangent ratio by 2·Math.PI·OXV; divided by Math.PI later, half of it
                // becomes the per-unit-angle lead added to z.
                double dblB = (2 * Math.PI * RD.OXV) * J;
                return dblB;
            }
        }

        protected override void IT(RJD P)
        {
            QZP m_dpA = new QZP(P.DM, 0, -P.RR * P.UE);
            QZP m_dpB = JZP.JT(m_dpA, P.YQ);
            // With YQ = pi the lift adds 0.5*LG to HU; a full turn of 2*pi adds LG.
            P.JE = m_dpB.LQUG(HU + 0.5 * LG * P.YQ / Math.PI);
            // The z component 0.5*LG/pi of KE is the rate at which that lift grows per unit of YQ.
            P.KE = new EZP(-P.DM * P.GA, P.DM * P.DA, 0.5 * LG / Math.PI);
            P.QE = new EZP(-P.GE * P.DA, -P.GE * P.GA, -P.UE);
            P.EE = JZP.HG(EZP.SOIT(P.KE, P.QE), true);
        }

        protected override void PT(EJD P)
        {
            // The z term drops by GX*(1 - sin(KM*HE + DX)): 0 where the sine is 1, and 2*GX where
            // it is -1.
            QZP m_dpA = new QZP(P.DM, 0, HU - P.GX * (1 - Math.Sin(P.KM * P.HE + P.DX)));
            QZP m_dpB = JZP.JT(m_dpA, P.YQ);
            P.JE = m_dpB.LQUG(HU + 0.5 * LG * P.YQ / Math.PI);
            EZP dp = new EZP(P.DM * Math.Cos(P.KM * P.HE + P.DX), 0, -P.DM * P.KM * Math.Sin(P.KM * P.HE + P.DX));
            P.EE = JZP.HG(JZP.JT(EZP.FUCT(dp, new EZP(0, P.GE * 0.5 * LG / Math.PI, 0)), P.YQ), true);
        }

        /// <summary>
        /// <para>Transformation BBP related properties.</para> 
        /// </summary>
        public BBP WG
        {
            get { return GT.LT("TransformMatrixFromGeneratingGearCSToWorkPieceCS", TD); }
        }

        /// <summary>
        /// <para>Transforms machine coordinates to workpiece coordinates.</para> 
        /// </summary>
        public BBP YG
        {
            get { return GT.LT("TransformMatrixFromMachineCSToWorkPieceCS", GD); }
        }

        public BBP BG
        {
            get { return GT.LT("TransformMatrixFromGeneratingGearCSToMachineCS", DD); }
        }

        protected override void FT(RJD P)
        {
            P.UM = QZP.SOIT(WG, P.JE);
            P.EM = EZP.SOIT(WG, P.EE);
        }

        public override void XT(RJD P)
        {
            EZP dpC = P.QE;
            EZP dpB = P.KE;
            EZP dpE = P.EE;
            EZP dpD = EZP.SOIT(dpC, dpE);
            // JM combines QE and EE with EZP.SOIT, maps the result through WG, and passes it to
            // JZP.HG with true.
            P.JM = JZP.HG(EZP.SOIT(WG, dpD), true);
            double dblEG = JZP.ST(dpB);
            double dblER = JZP.NT(dpB, dpC);
            double dblET = JZP.ST(dpC);
            double dblEU = dpC.RQUG(dpB);
            double dblEV = Math.Cos(dblEU);
            double dblEW = Math.Sin(dblEU);
            EZP dpx = new EZP(-P.DM * P.DA, -P.DM * P.GA, 0);
            EZP dpy = new EZP(P.GE * P.GA, -P.GE * P.DA, 0);
            double dblER1 = JZP.NT(dpx, dpE);
            double dblES = JZP.NT(dpy, dpE);
            P.NE = 0;
            double dblEx = dblER1 / dblEG - 2 * dblES * dblEV / Math.Sqrt(dblEG * dblET);
            // IE divides dblEx by the square of the sine of dpC.RQUG(dpB), so it grows as that
            // sine shrinks toward 0.
            P.IE = dblEx / (dblEW * dblEW);
            P.PE = dblES / (Math.Sqrt(dblEG * dblET - dblER * dblER));
            double dblEz = dblES / (Math.Sqrt(dblEG * dblET) * dblEW);
        }

        public override void AT(MMD P, TOM TT, double GT, bool DT, bool UT, int MT)
        {
        }

        private BBP TD()
        {
            // Reading WG may build both YG and BG, combined in that operand order.
            return BBP.SOIT(YG, BG);
        }

        private BBP GD()
        {
            BBP PT = BBP.SMUG(-KG); // m_mdaabbBBP1
            BBP DT = BBP.TEUG(-Math.PI / 2); // m_mdaabbBBP2
            BBP UT = BBP.SMUG(-Math.PI / 2); // m_mdaabbBBP3

            BBP VT = BBP.DEUG(new QZP(VG - QD.EJL, 0, 0)); // m_mdaabbBBP4

            // In operand order: the x shift by VG - QD.EJL, SMUG(-pi/2), TEUG(-pi/2), then
            // SMUG(-KG).
            return BBP.SOIT(BBP.SOIT(BBP.SOIT(VT, UT), DT), PT);
        }

        private BBP DD()
        {
            BBP a = BBP.DEUG(new QZP(-RD.OXV, 0, 0)); // m_mdaabbBBP1
            BBP b = BBP.HEUG(-AG);
            BBP dt = BBP.TEUG(IG); // m_mdaabbBBP2
            BBP DT = BBP.DEUG(new QZP(0, XG, 0)); // m_mdaabbBBP3

            // In operand order: the y shift by XG, TEUG(IG), HEUG(-AG), then the x shift by
            // -RD.OXV. With P false, AG is 0.
            return BBP.SOIT(BBP.SOIT(BBP.SOIT(DT, dt), b), a);
        }
    }
}
