/*
 * Derives the machine settings for a cradle-style generating setup from QD, RD and KD, and turns
 * them into matrices and drawings. QUD.QT fills VD, FD, LT, WT, OD and BD. LT and WT are stored in
 * NT, and OT and VT are read from them through UZP. EG builds ST and UG builds ZT, writing CD as
 * it does so; DG combines ST and ZT into BT. FT and XT push points and vectors through BT, and AT
 * draws the gear models, the settings lines, a floor and a wall.
 */
namespace CALLEMEX
{
    using System;

    using global::CALLEMEX.Utility.UnitsAndMeasurements;

    /// <summary>
    /// Every hand-dependent angle here takes its sign from QD.YSRT: +1 for Gears.Hand.Right and -1
    /// for any other hand.
    /// </summary>
    public abstract class JUD : EED
    {
        protected JUD(RNU P, HNU TT)
            : base(P, TT)
        {
            ET = new SJD();
            // This call happens before a subclass constructor body runs, so an override sees its
            // own fields at their defaults. QUD therefore calls QT a second time after it stores
            // its flag.
            QT();
        }

        public SJD NT
        {
            get { return (SJD)base.NT; }
        }

        /// <summary>
        /// Builds a new SJD from LT, WT, VD, BD, FD and OD instead of handing out NT itself.
        /// </summary>
        public override ZJD KT()
        {
            SJD P = new SJD()
            {
                TG = LT,
                DG = WT,
                YT = VD,
                ST = BD,
                ZT = FD,
                HG = OD,
            };

            return P;
        }

        public override EED CT()
        {
            RUD CT = new RUD(QD, RD);
            CT.ZD(NT);
            return CT;
        }

        /// <summary>
        /// OT and VT both build a new UZP from LT and WT on every read. UG uses OT as a radius and
        /// VT as an angle when it places the point (OT cos psi, OT sin psi).
        /// </summary>
        public double OT
        {
            get
            {
                UZP I = new UZP(LT, WT);
                return I.XEY;
            }
        }

        public double VT
        {
            get
            {
                UZP I = new UZP(LT, WT);
                return I.PXET;
            }
        }

        public double LT
        {
            get { return NT.TG; }
            set { NT.TG = value; }
        }

        public double WT
        {
            get { return NT.DG; }
            set { NT.DG = value; }
        }

        protected override void FT(RJD P)
        {
            // The point JE goes through BT with QZP.SOIT, and the vector EE goes through the same
            // matrix with EZP.SOIT.
            P.UM = QZP.SOIT(BT, P.JE);
            P.EM = EZP.SOIT(BT, P.EE);
        }

        public override void XT(RJD P)
        {
            int i = QD.YSRT == Gears.Hand.Right ? 1 : -1;

            EZP V = EZP.SOIT(BT, P.KE);

            P.JM = V;

            // Only IE depends on the hand: it equals XE for a right hand and -XE otherwise. PE and
            // NE are zero.
            P.PE = 0;
            P.IE = i * P.XE;
            P.NE = 0;
        }

        protected int YT
        {
            get
            {
                int i = QD.YSRT == Gears.Hand.Right ? 1 : -1;
                return i;
            }
        }

        public BBP BT
        {
            // DG reads both ST and ZT, and ZT runs UG, which writes CD. Reading BT can therefore
            // change CD.
            get { return GT.LT("TransformMatrixFromGeneratingGearCSToWorkPieceCS", DG); }
        }

        public BBP ZT
        {
            get { return GT.LT("FormateTransformMatrixFromGeneratingGearCSToMachineCS", UG); }
        }

        public BBP ST
        {
            get { return GT.LT("FormateTransformMatrixFromMachineCSToWorkPieceCS", EG); }
        }

        public BBP HG
        {
            // UG maps the point (QD.MJL, 0, 0) through HG, and AT maps the origin through it to
            // place a marker.
            get { return ST.TYDG(); }
        }

        private BBP DG()
        {
            return BBP.SOIT(ST, ZT);
        }

        /// <summary>
        ///   <para>Preparees transform matrix from machine to gear coordinates.</para>
        ///   <para>(See ConicalGearSingleIndexingMachineSettingsCalculator.docx)</para>
        /// </summary>
        /// <returns>BBP</returns>
        private BBP UG()
        {
            /*
                Main result from this method is CD (Relative swing position of the cradle before rolling starts ) - eqn(69)
                Before CD can be assiged we must do the following.
                Calculate the roll angle (besed on this the  gear has to be rotated to produce specified Root angle at lengthwise
                crowning position m.) psi_f - section 7.f 
                Then calculate h_f - eqn t_69t
                and then calculate CD - eqn(69)
                By calculating CD , other machine settings can be transformed from machine  to gear coordinates,because 
                on machine gear has to be first rotated to produce root angle at lengthwise crowning position before calculating 
                other machine settings.  

             */
            ET.VT = true;
            // psi carries the hand: with VT = 0.3 it is 0.3 for a right hand and -0.3 for a left
            // hand.
            double psi = YT * VT;

            EZP m_mdaabbEZP1 = new EZP(OT * Math.Cos(psi), OT * Math.Sin(psi), 0); // m_dpM
            EZP m_dpN = m_mdaabbEZP1;
            // calculate pN
            // eqn 69
            // Machine center to back
            QZP m_dpO = QZP.SOIT(HG, new QZP(QD.MJL, 0, 0));
            EZP m_dpP = new EZP(m_dpO);

            EZP m_dpN1 = EZP.FUCT(m_dpP, new EZP(QD.FQL / 2 * Math.Sin(FD), 0, 0));
            EZP m_dpQ = EZP.HVIT(m_dpN1, m_mdaabbEZP1);
            // CD must be written here because dblF reads it two lines below. Callers only see this
            // value once UG has run.
            CD = VT - QD.KEL; // equation after 69
            double dblB = JZP.AG(m_dpQ, m_dpN);
            double dblF = -this.CD + dblB;

            // eqn 69 part1
            int signFactor = (QD.YSRT == Gears.Hand.Right) ? -1 : 1;
            BBP m_mdaabbBBP1 = BBP.TEUG(-YT * dblF); // m_mdaabbBBP1
            BBP m_mdaabbBBP2 = BBP.SMUG(-signFactor * VD);
            BBP m_mdaabbBBP3 = BBP.TEUG(-YT * CD); // m_mdaabbBBP
            BBP m_mdaabbBBP4 = BBP.DEUG(new QZP(OT, 0, 0));
            BBP m_mdaabbBBP5 = BBP.TEUG(psi);

            // The chain nests outward from BBP5. For a right hand it is TEUG(psi), DEUG(OT,0,0),
            // TEUG(-CD), SMUG(VD), TEUG(-dblF). A left hand flips the sign of every angle except
            // psi's own input.
            BBP m_mdaabbBBP6 = BBP.SOIT(BBP.SOIT(BBP.SOIT(BBP.SOIT(m_mdaabbBBP5, m_mdaabbBBP4), m_mdaabbBBP3), m_mdaabbBBP2), m_mdaabbBBP1);
            ET.VT = false;
            return m_mdaabbBBP6;
        }

        private BBP EG()
        {
            BBP PT = BBP.DEUG(new QZP(0, 0, -OD)); // m_mdaabbBBP1
            BBP DT = BBP.HEUG(FD); // m_mdaabbBBP2
            BBP UT = BBP.DEUG(new QZP(-BD, 0, 0)); // m_mdaabbBBP3
            // This local VT shadows the VT property and holds the hand-signed quarter-turn SMUG
            // matrix.
            BBP VT = BBP.SMUG(-YT * Math.PI / 2); // m_mdaabbBBP4

            return BBP.SOIT(BBP.SOIT(BBP.SOIT(VT, UT), DT), PT);
        }

        public void TG(double P)
        {
            QZP A = QZP.KOA;
            QZP B = new QZP(BD * AD, 0, BD * XD);

            double R = QD.EJL + QD.DJL;
            EZP I = new EZP(R * AD, 0, R * XD);
            QZP FF = QZP.FUCT(B, I);

            // A left hand negates the y term, which mirrors the black settings line.
            I = new EZP(LT, YT * WT, 0);
            QZP GG = QZP.FUCT(A, I);

            OpenTK.Graphics.OpenGL.GL.LineWidth(0.01f);
            OpenTK.Graphics.OpenGL.GL.Disable(OpenTK.Graphics.OpenGL.EnableCap.CullFace);
            OpenTK.Graphics.OpenGL.GL.Disable(OpenTK.Graphics.OpenGL.EnableCap.Lighting);

            QVM.OG(System.Drawing.Color.SandyBrown);

            using (new QVM.HVM(OpenTK.Graphics.OpenGL.PrimitiveType.Lines))
            {
                // The four vertices form two segments, A to B and B to FF, so B is sent twice.
                QVM.DG(A);
                QVM.DG(B);
                QVM.DG(B);
                QVM.DG(FF);
            }

            QVM.OG(System.Drawing.Color.Black);
            using (new QVM.HVM(OpenTK.Graphics.OpenGL.PrimitiveType.Lines))
            {
                QVM.DG(A);
                QVM.DG(GG);
            }

            // Only lighting is switched back on here. Face culling stays disabled for anything
            // drawn afterwards.
            OpenTK.Graphics.OpenGL.GL.Enable(OpenTK.Graphics.OpenGL.EnableCap.Lighting);
        }

        public override void AT(MMD P, TOM TT, double GT, bool DT, bool UT, int MT)
        {
            COM A = RD.VFV;
            using (new QVM.GVM())
            {
                QVM.HG(ZT);
                // GT scales the model's turn about z: GT = 4.5 gives 45 degrees.
                OpenTK.Graphics.OpenGL.GL.Rotate(GT * 10, 0, 0, 1);
                A.JAL(TT);
            }

            // The second model, its HG marker, the floor and the wall are drawn only when DT and
            // UT are both set. MT is the alpha of that model's gold colour.
            if (DT && UT)
            {
                COM B = P.MIMT.VFV;

                using (new QVM.GVM())
                {
                    QVM.HG(HG);
                    OpenTK.Graphics.OpenGL.GL.Rotate(-90, 0, 1, 0);
                    OpenTK.Graphics.OpenGL.GL.Rotate(QD.WYRT.ToDegrees(), 0, 0, 1);
                    OpenTK.Graphics.OpenGL.GL.Translate(0, 0, -QD.MJL);

                    System.Drawing.Color C = System.Drawing.Color.FromArgb(MT, System.Drawing.Color.LightGray);
                    System.Drawing.Color D = System.Drawing.Color.FromArgb(MT, System.Drawing.Color.Gold);

                    QVM.OG(D);

                    B.JAL(TT);
                }

                QZP F = QZP.SOIT(HG, QZP.KOA);
                QVM.KG(F, 0.004);
            }

            QZP E = QZP.KOA;
            QVM.KG(E, 0.002);
            TG(GT);

            // m_d is the half-size of the floor quad at z = -0.05. With m_d = 0.1, the floor spans
            // -0.1 to 0.1 in x and y, and the wall at y = -0.1 rises to z = 0.05.
            double m_d = RD.OXV + OT;
            double m_dl = -0.05;

            if (DT && UT)
            {
                System.Drawing.Color Bfc = System.Drawing.Color.FromArgb(75, System.Drawing.Color.Gray);
                QVM.OG(Bfc);
                using (new QVM.HVM(OpenTK.Graphics.OpenGL.PrimitiveType.Quads))
                {
                    OpenTK.Graphics.OpenGL.GL.Vertex3(m_d, m_d, m_dl);
                    OpenTK.Graphics.OpenGL.GL.Vertex3(m_d, -1 * m_d, m_dl);
                    OpenTK.Graphics.OpenGL.GL.Vertex3(-1 * m_d, -1 * m_d, m_dl);
                    OpenTK.Graphics.OpenGL.GL.Vertex3(-1 * m_d, m_d, m_dl);
                }

                using (new QVM.HVM(OpenTK.Graphics.OpenGL.PrimitiveType.Quads))
                {
                    OpenTK.Graphics.OpenGL.GL.Vertex3(m_d, -1 * m_d, m_dl);
                    OpenTK.Graphics.OpenGL.GL.Vertex3(m_d, -1 * m_d, m_dl + m_d);
                    OpenTK.Graphics.OpenGL.GL.Vertex3(-1 * m_d, -1 * m_d, m_dl + m_d);
                    OpenTK.Graphics.OpenGL.GL.Vertex3(-1 * m_d, -1 * m_d, m_dl);
                }
            }
            QVM.NG();
        }
    }

    /// <summary>
    ///   <para>Class of the ConicalGearSingleIndexingMachineSettingsCalculator.</para>
    /// </summary>
    public sealed class QUD : JUD
    {
        /// <summary>
        /// When true, QT sets VD to RD.QKL - QD.FEL; when false, VD is 0.
        /// </summary>
        private readonly bool P;

        public QUD(RNU P, HNU TT, bool GT)
            : base(P, TT)
        {
            this.P = GT;
            // The base constructor already ran QT with P still false. This call applies the stored
            // flag.
            QT();
        }

        public override void QT()
        {
            // NT.VT stays true while the settings are rewritten and is cleared at the end.
            NT.VT = true;
            if (this.P)
            {
                VD = RD.QKL - QD.FEL;
            }
            else
            {
                VD = 0;
            }

            FD = QD.CRCT;
            // With VD = 0 these reduce to LT = KD.JXCT - OXV*sin(KEL), WT = OXV*cos(KEL) and OD =
            // 0.
            LT = KD.JXCT - (RD.OXV * Math.Sin(QD.KEL)) * Math.Cos(VD) - QD.IRL * Math.Sin(VD) * Math.Sin(QD.KEL);
            WT = RD.OXV * Math.Cos(QD.KEL) * Math.Cos(VD) + QD.IRL * Math.Sin(VD) * Math.Cos(QD.KEL);
            OD = RD.OXV * Math.Sin(VD) + QD.IRL * (1 - Math.Cos(VD));
            BD = QD.PRL;
            NT.VT = false;
        }
    }
}
