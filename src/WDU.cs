/*
 * Holds the torque on each flank of gears A and B and the signed speed of each gear for one mesh
 * load case, and derives from them whether the mesh counts as loaded and whether it can be rated.
 * Setters such as ATRT, ITRT, TAGT and PAGT fill the flank torques and speeds together. Writing
 * either speed, or finishing one of those setters, runs LTGT. A flank counts as loaded through
 * HGRT against the ASTT and ISTT thresholds. A case loaded on both flanks is rejected by CCTT and
 * ZTRT.
 */
using CALLEMEX.Geometry;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Translation;
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
    [Description("Mesh Load Case")]
    public abstract class WDU : GKG, IEquatable<WDU>
    {
        protected WDU(CCU P, LDU TT) : base(P, TT) { }
        protected WDU(XmlElement P, CCU TT, LDU GT) : base(P, TT, GT) { }


        /// <summary>
        /// Status messages raised by CCTT and updateStatus.
        /// </summary>
        private static readonly TranslatableString0Parameters KBU = (TranslatableString0Parameters)"Gear mesh design has errors";
        private static readonly TranslatableString0Parameters CBU = (TranslatableString0Parameters)"Gear mesh is loaded on both flanks so cannot be rated";
        private static readonly TranslatableString0Parameters FBU = (TranslatableString0Parameters)"Gear mesh is not loaded";

        [UEV]
        [BJV("PinionTorqueLeftFlank")]
        public double KTRT { get => XBU; set => XBU = value; }
        [BJV("PinionTorqueRightFlank")]
        [UEV]
        public double CTRT { get => ABU; set => ABU = value; }
        [BJV("WheelTorqueLeftFlank")]
        [UEV]
        public double FTRT { get => IBU; set => IBU = value; }
        [BJV("WheelTorqueRightFlank")]
        [UEV]
        public double XTRT { get => PBU; set => PBU = value; }
        public ROV NYY { get => JBU; set => JBU = value; }
        public ROV JTRT { get => QBU; set => QBU = value; }
        public LDU QTGT => (LDU)base.QTGT;
        public VDU ITGT => (VDU)base.ITGT;
        public VDU PTGT => (VDU)base.PTGT;

        public void TAGT(int P, double TT, double GT)
        { TAGT(QTGT.RGGT(P, MFW.UTGT(P)).MFW, TT, GT); }
        /// <summary>
        /// OTRT runs first and throws on a gear whose HYTT matches neither mesh gear. The later
        /// else throws only when HYTT matches but the JCU is neither gear's MFW.
        /// </summary>
        public void TAGT(JCU P, double TT, double GT)
        {
            OTRT(P, GT);
            if (P == ITGT.MFW)
            { UGRT = TT; }
            else if (P == PTGT.MFW)
            { MGRT = TT; }
            else
            { throw new ArgumentException("Cannot set the load case. Gear does not exist in mesh. "); }
            LTGT();
        }
        /// <summary>
        /// Gear A drives here. B's speed is -P / IJMT(B), and B's torque is TT * IJMT(B). For
        /// example, P = 100, IJMT(B) = 2 and TT = 10 give MGRT = -50 and a B torque of 20. HTO is
        /// set to GT * 2π / P.
        /// </summary>
        public void ATRT(double P, double TT, double GT)
        {
            UGRT = P;
            ITGT.QTRT = P;
            QTGT.HTO = GT * 2 * Math.PI / P;
            MGRT = -P / MFW.IJMT(PTGT.MFW);
            PTGT.QTRT = MGRT;
            OTRT(ITGT.MFW, TT);
            OTRT(PTGT.MFW, TT * MFW.IJMT(PTGT.MFW));
            LTGT();
        }
        /// <summary>
        /// Mirror of ATRT with gear B as the driver. A's speed and torque are scaled by IJMT(A).
        /// </summary>
        public void ITRT(double P, double TT, double GT)
        {
            MGRT = P;
            PTGT.QTRT = P;
            QTGT.HTO = GT * 2 * Math.PI / P;
            UGRT = -P / MFW.IJMT(ITGT.MFW);
            ITGT.QTRT = UGRT;
            OTRT(ITGT.MFW, TT * MFW.IJMT(ITGT.MFW));
            OTRT(PTGT.MFW, TT);
            LTGT();
        }
        public void PAGT(JCU P, double TT, double GT)
        { PAGT((VDU)QTGT.PCW(P, MFW.UTGT(P.HYTT)), TT, GT); }
        /// <summary>
        /// Gear A is tested first, so a VDU that matches both gears sets A's flanks. A match also
        /// counts when the mesh gear has WCW set and shares the same MFW.
        /// </summary>
        public void PAGT(VDU P, double TT, double GT)
        {
            if (double.IsNaN(TT) || double.IsInfinity(TT) || double.IsNaN(GT) || double.IsInfinity(GT))
            { throw new InvalidOperationException("Invalid torque value for gear " + P.Name); }

            if (P == ITGT || (ITGT.WCW && P.MFW == ITGT.MFW))
            {
                KTRT = TT;
                CTRT = GT;
            }
            else if (P == PTGT || (PTGT.WCW && P.MFW == PTGT.MFW))
            {
                FTRT = TT;
                XTRT = GT;
            }
            else
            { throw new InvalidOperationException("Unknown gear in ISOMesh SetTorqueFrom!"); }
            LTGT();
        }

        /// <summary>
        /// A WTRT of zero or below picks gear B.
        /// </summary>
        public VDU PTRT => WTRT > 0 ? ITGT : PTGT;
        public double NTRT(VDU P)
        { return NTRT(P.MFW); }
        /// <summary>
        /// Gears are matched by HYTT, and the result is the sum of both flank torques.
        /// </summary>
        public double NTRT(JCU P)
        {
            if (P.HYTT == ITGT.MFW.HYTT)
            {
                return VTRT;
            }
            else if (P.HYTT == PTGT.MFW.HYTT)
            {
                return LTRT;
            }
            else
            {
                throw new InvalidOperationException("Unknown gear in ISOMesh TorqueFrom!");
            }
        }

        /// <summary>
        /// The whole torque goes onto one flank and the other flank is zeroed. XYV chooses the
        /// right flank when it returns true. GT is true for gear A.
        /// </summary>
        public void OTRT(JCU P, double TT)
        {
            bool GT;
            if (P.HYTT == ITGT.MFW.HYTT)
            {
                GT = true;
            }
            else if (P.HYTT == PTGT.MFW.HYTT)
            {
                GT = false;
            }
            else
            { throw new ArgumentException("Unknown gear"); }

            if (XYV(TT, GT))
            {
                if (GT)
                {
                    KTRT = 0;
                    CTRT = TT;
                }
                else
                {
                    FTRT = 0;
                    XTRT = TT;
                }
            }
            else
            {
                if (GT)
                {
                    KTRT = TT;
                    CTRT = 0;
                }
                else
                {
                    FTRT = TT;
                    XTRT = 0;
                }
            }
        }
        public double SMUT(VDU P)
        {
            return Math.Abs(NTRT(P));
        }
        public double SMUT(JCU P)
        {
            return Math.Abs(NTRT(P));
        }
        public double VTRT => KTRT + CTRT;
        public double LTRT => FTRT + XTRT;

        [SFL("Gear B Torque", MeasurementType.Torque)]
        public double WBQT => Math.Abs(LTRT);
        [SFL("Gear A Torque", MeasurementType.Torque)]
        public double LBQT => Math.Abs(VTRT);
        /// <summary>
        /// For example, VTRT = 10 and UGRT = -100 give WTRT = -1000. YTRT is then false, PTRT picks
        /// gear B, and BTRT falls back to LTRT * MGRT.
        /// </summary>
        public double WTRT => VTRT * UGRT;
        public double NKGT => Math.Abs(WTRT);
        public bool YTRT => WTRT > 0;
        public double BTRT
        {
            get
            {
                if (YTRT)
                {
                    return WTRT;
                }
                else
                {
                    return LTRT * MGRT;
                }
            }
        }


        /// <summary>
        /// A CCTT that passes with no flank loaded adds the not-loaded message. A CCTT that fails
        /// has already added its own error.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);

            if (CCTT(status) && !GQB)
            { PXL.QT(status, FBU); }
        }
        /// <summary>
        /// With P null, no messages are written and only the check runs. Design errors are tested
        /// before the both-flanks case.
        /// </summary>
        public bool CCTT(HAL P = null)
        {
            if (MFW.EHGT())
            {
                if (P != null)
                { PXL.ET(P, KBU); }
                return false;
            }
            if (TGRT)
            {
                if (P != null)
                { PXL.ET(P, CBU); }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Needs MFW.SBRT(), and exactly one loaded flank.
        /// </summary>
        public bool ZTRT
        {
            get
            {
                if (!MFW.SBRT())
                {
                    return false;
                }
                if (!GQB)
                {
                    return false;
                }
                if (TGRT)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Also requires XBP.NG(UGRT, 0.0000001) to be false.
        /// </summary>
        public bool STRT => ZTRT && !XBP.NG(UGRT, 0.0000001);
        /// <summary>
        /// When DCUT holds and gear A's HTO is positive, both gears must give a positive RGRT.
        /// </summary>
        public bool AXGT
        {
            get
            {
                if (!ZTRT) { return false; }
                if (DCUT && ITGT.HTO > 0)
                {
                    if (!(RGRT(ITGT) > 0 && RGRT(PTGT) > 0)) { return false; }
                }
                return true;
            }
        }
        /// <summary>
        /// Either threshold is enough, and the comparisons are strict. For example, with ASTT = 1
        /// and ISTT = 50, a torque of 0.5 at speed 200 gives 100, which exceeds 50, so the flank
        /// counts as loaded.
        /// </summary>
        public bool HGRT(double P, double TT, double GT, double DT)
        {
            if (Math.Max(Math.Abs(TT), Math.Abs(DT)) > ASTT)
            {
                return true;
            }

            if (Math.Max(Math.Abs(P * TT), Math.Abs(GT * DT)) > ISTT)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// GGRT tests the left flanks (KTRT, FTRT) and DGRT tests the right flanks (CTRT, XTRT).
        /// GQB needs either, TGRT needs both.
        /// </summary>
        public bool GQB => GGRT || DGRT;
        public bool TGRT => GGRT && DGRT;
        public bool GGRT => HGRT(UGRT, KTRT, MGRT, FTRT);
        public bool DGRT => HGRT(UGRT, CTRT, MGRT, XTRT);
        /// <summary>
        /// The threshold comes from the mesh design's CDGT.TEB.GKDG. Either speed failing XBP.NG
        /// against it makes this true.
        /// </summary>
        public bool DCUT
        {
            get
            {
                var TT = QTGT.MFW.CDGT.TEB.GKDG;
                return !XBP.NG(UGRT, TT) || !XBP.NG(MGRT, TT);
            }
        }

        /// <summary>
        /// Torques are compared with a tolerance set to the design's ASTT, not this case's. Speeds
        /// and thresholds use XBP.WG's default.
        /// </summary>
        public bool Equals(WDU other)
        {
            if (other == null)
            {
                return false;
            }
            var P = AGV.ET(this, other);
            P &= XBP.WG(KTRT, other.KTRT, MFW.QTGT.CDGT.ASTT);
            P &= XBP.WG(CTRT, other.CTRT, MFW.QTGT.CDGT.ASTT);
            P &= XBP.WG(FTRT, other.FTRT, MFW.QTGT.CDGT.ASTT);
            P &= XBP.WG(XTRT, other.XTRT, MFW.QTGT.CDGT.ASTT);
            P &= XBP.WG(NBU, other.NBU);
            P &= XBP.WG(OBU, other.OBU);
            P &= XBP.WG(YQG, other.YQG);
            P &= XBP.WG(BQG, other.BQG);

            return P;
        }

        /// <summary>
        /// Stored under the attribute name given here. The UGRT setter runs LTGT on every write.
        /// </summary>
        [UEV]
        [BJV("SignedGearAToothPassingSpeed")]
        private double NBU;
        public double UGRT { get => NBU; set { NBU = value; LTGT(); } }
        [UEV]
        [BJV("SignedGearBToothPassingSpeed")]
        private double OBU;
        public double MGRT { get => OBU; set { OBU = value; LTGT(); } }
        public double EGRT => Math.Abs(UGRT);
        public double JGRT => Math.Abs(MGRT);
        public double QGRT(VDU P)
        {
            if (P == ITGT)
            {
                return UGRT;
            }
            else if (P == PTGT)
            {
                return MGRT;
            }
            else
            {
                throw new ArgumentException("Gear not in mesh");
            }
        }
        /// <summary>
        /// After ATRT(100, T, 30), HTO is 60π/100, so RGRT(gear A) = |100 * 0.6π / 2π| = 30, which
        /// is ATRT's third argument again.
        /// </summary>
        internal double RGRT(VDU P)
        {
            var a = KGRT(P);
            return Math.Abs(a * P.HTO / (2 * Math.PI));
        }
        public double KGRT(VDU P)
        {
            return Math.Abs(QGRT(P));
        }

        public virtual Gears.GearFlanks AYV => Gears.GearFlanks.Worst;
        [UEV]
        [BJV("MinTorqueForMeshToBeLoaded")]
        private double YQG;
        public double ASTT { get => YQG; set => YQG = value; }
        [UEV]
        [BJV("MinPowerForMeshToBeLoaded")]
        private double BQG;
        public double ISTT { get => BQG; set => BQG = value; }
        private ROV JBU;
        private ROV QBU;
        /// <summary>
        /// Takes the torque and whether it is gear A's, and decides which flank OTRT loads.
        /// </summary>
        protected abstract bool XYV(double P, bool TT);

        /// <summary>
        /// Flank torques for gear A left, A right, B left and B right, written through the four
        /// torque properties.
        /// </summary>
        private double XBU;
        private double ABU;
        private double IBU;
        private double PBU;


    }
}
