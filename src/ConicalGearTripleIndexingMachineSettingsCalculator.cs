namespace CALLEMEX
{
    using System;

    using global::CALLEMEX.Gears.GearDesigns.Conical;

    using global::CALLEMEX.Utility.UnitsAndMeasurements;

    /// <summary>
    /// Base for triple-indexing calculators; the transforms and tool geometry are delegated to the
    /// cached TQD basic setup.
    /// </summary>
    public abstract class KUD : EED
    {
        protected KUD(RNU P, HNU TT)
            : base(P, TT)
        {
            ET = new HQD();
            QT();
        }

        public HQD NT
        {
            get { return (HQD)base.NT; }
        }

        public double JG
        {
            get => NT.UG;
            set => NT.UG = value;
        }

        public double OT
        {
            get => NT.PT;
            set => NT.PT = value;
        }

        public double VT
        {
            get => NT.EG;
            set => NT.EG = value;
        }

        public double QG
        {
            get => NT.JG;
            set => NT.JG = value;
        }

        public override ZJD KT()
        {
            HQD P = new HQD()
            {
                EG = VT,
                JG = QG,
                YT = VD,
                HG = OD,
                PT = OT,
                UG = JG,
                ST = BD,
                ZT = FD,
                BT = CD,
            };
            return P;
        }

        public override EED CT()
        {
            STD CT = new STD(QD, RD);
            CT.ZD(NT);
            return CT;
        }

        /// <summary>
        /// Built lazily on first use and cached under a fixed key, so the TQD is created from NT as
        /// it stands at that moment.
        /// </summary>
        public TQD RG
        {
            get
            {
                const string key = "BasicMachineSetUp";
                if (!GT.FT(key, out TQD v))
                {
                    GT[key] = v = new TQD(QD, NT, RD);
                }

                return v;
            }
        }

        protected override void FT(RJD P)
        {
            RG.HG(P);
        }

        public override void XT(RJD P)
        {
            RG.JG(P);
        }

        public override void AT(MMD P, TOM TT, double GT, bool DT, bool UT, int MT)
        {
            if (RG.ST)
            {
                return;
            }

            // Gap Angle must be multiplied by -1 to color correctly.
            var dblGp = -P.XIMT.OSMT;
            RG.RG(TT, GT, dblGp, true, Gears.GearDesigns.Conical.ActiveConicalFlank.Coast, DT, UT, MT);

            // The workpiece is drawn only when both flags are set.
            if (!DT || !UT)
            {
                return;
            }

            System.Drawing.Color Pfc = System.Drawing.Color.FromArgb(MT, System.Drawing.Color.Gold);
            COM P2 = P.MIMT.VFV;

            using (new QVM.GVM())
            {
                QVM.OG(Pfc);
                QVM.HG(RG.ET(GT));
                OpenTK.Graphics.OpenGL.GL.Rotate(-90, 0, 1, 0);
                OpenTK.Graphics.OpenGL.GL.Translate(0, 0, -QD.MJL);
                OpenTK.Graphics.OpenGL.GL.Rotate(QD.WYRT.ToDegrees(), 0, 0, 1);
                P2.JAL(TT);
            }
        }
    }

    /// <summary>
    ///   <para>Class of the ConicalGearTripleIndexingMachineSettingsCalculator.</para>
    /// </summary>
    public sealed class CUD : KUD
    {
        private readonly bool P;

        private readonly ConicalManufactureMethods TT;

        public CUD(RNU P, HNU TT, ConicalManufactureMethods GT, bool DT)
            : base(P, TT)
        {
            this.P = DT;
            this.TT = GT;
            // QT runs again because the base constructor ran it before P and TT were assigned.
            QT();
        }

        public override void QT()
        {
            NT.VT = true;
            if (this.P)
            {
                VD = RD.QKL - QD.FEL;
            }
            else
            {
                VD = 0;
            }

            BD = QD.PRL;
            double dblXC = KD.TEL(TT);
            double dblFF = KD.HEL(TT);

            QG = -dblXC * Math.Sin(dblFF);
            var dblSig = QD.KEL;
            double dblB;

            // vCone.FE_Constant_Setting ? is from FE ConstantSetting
            if (KD.WFCT)
            {
                // The constant-setting variant scales IRL by cos(YEL); WD and YD are used as
                // divisors and factors as they stand.
                dblB = this.HU * WD + RD.OXV * YD - Math.Cos(QD.YEL) * QD.IRL / WD;
            }
            else
            {
                dblB = HU * WD + RD.OXV * YD - QD.IRL / WD;
            }

            var dblPB = dblSig + dblFF;
            var dblQ = QD.CQL / (2.0 * QD.XRCT); // Either FW or convex
            FD = QD.CRCT;
            // The mean point's distance from the cradle axis, where the cutter is set and the roll is pure: the work's
            // crossing point lies BD from the machine centre along its axis, at the machine root angle FD, and its
            // mean point MJL along the axis and r_m from it. A hypoid's radial motion (below) moves it to XC; XC
            // itself is that distance only for a constant depth (theta_f 0), and keeps the sliding base at 0.
            var dblXA = KD.YFCT ? dblXC : (QD.MJL + BD) * AD + QD.CQL / 2.0 * XD;
            // Tangent of the cradle offset; this divides by dblXA·cos(dblPB), so a zero cutter
            // radius or a right angle would divide by zero.
            double dblL = ((RD.OXV / WD) - (dblB * YD) / WD - dblXA * Math.Sin(dblPB)) / (dblXA * Math.Cos(dblPB));
            var dblPsi = Math.Atan(dblL);
            this.CD = dblPsi;
            // The cradle angle is the root angle plus the offset angle from the previous line.
            VT = dblSig + dblPsi;
            double P432 = VT.ToDegrees();
            OT = (dblXA * Math.Cos(dblPB)) / Math.Cos(dblPsi);
            JG = (dblXA * Math.Cos(dblPB)) / (QD.CQL / 2 * Math.Cos(dblSig));

            // Radial Motion
            if (KD.WFCT)
            {
                // With the constant setting there is no radial motion, so BD keeps PRL.
                DT = 0;
            }
            else
            {
                DT = (QD.IRL / QD.XRCT) + ((dblXC * Math.Cos(dblFF)) - dblQ) / QD.ARCT;
            }

            if (KD.YFCT)
            {
                // BD must change before OD is computed, since OD uses DT, which was just added to
                // BD.
                BD += DT;
                OD = (-DT * XD) + QD.IRL + dblB;
            }
            else
            {
                OD = dblB - this.HU + (dblQ - dblXC * Math.Cos(dblFF)) * Math.Tan(FD);
            }

            NT.VT = false;
        }
    }
}
