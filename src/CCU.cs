using System.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Materials.Efficiency;

namespace CALLEMEX
{
    /// <summary>
    /// Gear Mesh Design under the names that the gear and set designs use: a pair of gears of one
    /// set, each with the clone it meshes through (-1 for none).
    /// </summary>
    public abstract class CCU : RCU
    {
        [BJV("CloneIDA")]
        private int pinionCloneID = -1;

        [BJV("CloneIDB")]
        private int wheelCloneID = -1;

        private JCU pinion;

        private JCU wheel;

        protected CCU()
        {
        }

        protected CCU(DCU P)
        {
        }

        protected CCU(JCU P, JCU TT, int GT, int DT)
        {
            if (P.QTGT != TT.QTGT)
            {
                throw new InvalidOperationException("Attempt to mesh gears in different sets!");
            }

            link(P, TT);
            pinionCloneID = GT;
            wheelCloneID = DT;
        }

        public abstract double WGL(JCU P);

        public JCU ITGT => pinion;

        public JCU PTGT => wheel;

        public DCU QTGT => pinion.QTGT;

        // This mesh's model in the gear set's active FE model, null when there is none.
        public RQU UUGT => QTGT.MXQT?.JTGT.FirstOrDefault(model => model.MFW == this);

        public IReadOnlyList<JCU> NTGT => new[] { pinion, wheel };

        public int FTGT
        {
            get => pinionCloneID;
            set => pinionCloneID = value;
        }

        public int XTGT
        {
            get => wheelCloneID;
            set => wheelCloneID = value;
        }

        public override string Name
        {
            get => ITGT.CBRT(FTGT) + " to " + PTGT.CBRT(XTGT);
            set
            {
            }
        }

        public override string FullName => QTGT.FullName + " (" + Name + ")";

        public virtual string DrawingName => Name;

        public override string ToString() => Name;

        /// <summary>
        /// Registers the mesh with both gears; the set finds its meshes through its gears.
        /// </summary>
        private void link(JCU a, JCU b)
        {
            pinion = a;
            wheel = b;
            pinion.JGGT(this);
            wheel.JGGT(this);
        }

        public JCU OTGT(JCU P)
        {
            if (P == pinion)
            {
                return wheel;
            }

            if (P == wheel)
            {
                return pinion;
            }

            throw new InvalidOperationException("Cannot find the other gear, specified gear does not exist in mesh");
        }

        public JCU OACT(JCU P) => OTGT(P);

        public int UTGT(JCU P)
        {
            if (P == pinion)
            {
                return pinionCloneID;
            }

            if (P == wheel)
            {
                return wheelCloneID;
            }

            throw new ArgumentException("Unknown gear in CloneID(GearDesign gear)");
        }

        public int UTGT(int P)
        {
            if (P == pinion.HYTT)
            {
                return pinionCloneID;
            }

            if (P == wheel.HYTT)
            {
                return wheelCloneID;
            }

            throw new ArgumentException("Unknown gear in CloneID(GearDesign gear)");
        }

        public int QZRT(JCU P) => UTGT(OTGT(P));

        /// <summary>
        /// Keeps the clone IDs packed when the clone <paramref name="TT"/> of gear <paramref name="P"/> is deleted.
        /// </summary>
        public void EZRT(int P, int TT)
        {
            if (P == pinion.HYTT && pinionCloneID > TT)
            {
                pinionCloneID--;
            }
            else if (P == wheel.HYTT && wheelCloneID > TT)
            {
                wheelCloneID--;
            }
        }

        /// <summary>
        /// Tells the set that the gears and meshes need recalculation after a change to the mesh.
        /// </summary>
        internal void LTGT() => QTGT.AWRT();

        public virtual void LGL()
        {
            pinion.QGGT(this);
            wheel.QGGT(this);
            QTGT.notifyDeletion(this);
        }

        public void ZHV(XmlElement P)
        {
            XmlElement element = HRV.WT(P, "GearMesh");
            element.SetAttribute("PinionID", pinion.HYTT.ToString());
            element.SetAttribute("WheelID", wheel.HYTT.ToString());
            AUL.ET(element, this, false, null);
        }

        public virtual void WHV(XmlElement P, DCU TT)
        {
            HRV.UG(P, this);
            if (pinion == null)
            {
                link(TT.GetGearWithID(HRV.ReadAttribute<int>(P, "PinionID")), TT.GetGearWithID(HRV.ReadAttribute<int>(P, "WheelID")));
            }
        }

        public virtual bool ZTL(CCU P, StringBuilder TT) => AGV.QT(this, P, TT, 1e-12, 1e-9);

        /// <summary>
        /// Turns an angle of gear <paramref name="P"/> into one of the other gear: z_P / z_other, as
        /// WDU.ATRT takes it (gear B's speed is gear A's over IJMT(B), its torque gear A's times it).
        /// </summary>
        public double IJMT(JCU P) => WGL(P);

        public double ZYW => WGL(pinion);

        /// <summary>
        /// The speed ratio folded so that it is never below 1.
        /// </summary>
        public double LZRT
        {
            get
            {
                double ratio = Math.Abs(ZYW);
                return ratio < 1.0 ? 1.0 / ratio : ratio;
            }
        }

        public double MeshRatio => LZRT;

        public double GetUnitlessMeshRatio(double P) => P < 1.0 ? 1.0 / P : P;

        public virtual double YGL(EfficiencyRatingMethod P, double TT, GearFlanks GT) => 1.0;

        public virtual string BGL(EfficiencyRatingMethod P) => EnumHelper.GetDescription(P);

        /// <summary>
        /// Pitch line velocity of the mesh when its first gear turns at the angular speed P (signed,
        /// rad/s), as the friction models take it; a mesh type with a pitch line overrides this, and
        /// it is not defined (NaN) for one without.
        /// </summary>
        public virtual double SGL(double P) => double.NaN;

        protected virtual double QXRT() => 0.0;

        protected virtual double RXRT() => 0.0;

        public double QYRT => QXRT();

        public double RYRT => RXRT();

        public double JYRT => Math.Min(QYRT, RYRT);

        public bool OTL => pinion.OTL || wheel.OTL;

        public int VTL => Math.Max(pinion.VTL, wheel.VTL);
    }
}
