using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    /// <summary>
    /// Conical Gear Design: a gear of a conical set, the set's pinion or one of its wheels.
    /// </summary>
    public abstract class RNU : JCU
    {
        protected RNU(DCU P, bool TT) : base(P)
        {
            NAGT = TT;
        }

        protected RNU(DCU P, XmlElement TT) : base(P, TT)
        {
        }

        public new LNU QTGT => (LNU)base.QTGT;

        /// <summary>
        /// The mesh of this gear.
        /// </summary>
        public WIU CMUT => (WIU)JTGT.FirstOrDefault();

        /// <summary>
        /// The gear this gear meshes with.
        /// </summary>
        public RNU EPGT => (RNU)CMUT.OTGT(this);

        /// <summary>
        /// The meshed gear design of this gear in its mesh.
        /// </summary>
        public BNU CQCT => CMUT.ITGT == this ? CMUT.EIGT : CMUT.QIGT;

        public bool IsPinion => NAGT;

        /// <summary>
        /// The concave flank of the pinion and the convex flank of a wheel are their drive flanks.
        /// </summary>
        public ConicalFlanks MRCT(ActiveConicalFlank P) => (P == ActiveConicalFlank.Drive) == NAGT ? ConicalFlanks.Concave : ConicalFlanks.Convex;

        public ActiveConicalFlank DRCT(ConicalFlanks P) => (P == ConicalFlanks.Concave) == NAGT ? ActiveConicalFlank.Drive : ActiveConicalFlank.Coast;

        /// <summary>
        /// Takes the imported data of this gear; each kind of gear reads what it has.
        /// </summary>
        internal virtual void ALO(XElement element)
        {
        }

        /// <summary>
        /// 1 for a left hand gear, -1 for a right hand one.
        /// </summary>
        public int YNJT => YSRT == Hand.Left ? 1 : -1;

        public abstract double AJL(RNU P);
        public abstract double BEL { get; }
        public abstract double CEL { get; }
        public abstract double DJL { get; }
        public abstract double EJL { get; }
        public abstract double FEL { get; }
        public abstract double KEL { get; }
        public abstract double MJL { get; }
        public abstract double NEL { get; }
        public abstract double OEL { get; }
        public abstract double UJL { get; }
        public abstract double WEL { get; }
        public abstract double YEL { get; }
        public abstract UZP XJL { get; }
        public abstract double KDL { get; }

        /// <summary>
        /// Outer pitch diameter.
        /// </summary>
        public abstract double JEL { get; }

        /// <summary>
        /// Outer tip diameter.
        /// </summary>
        public abstract double XEL { get; }

        public abstract double VEL { get; }

        /// <summary>
        /// Face angle.
        /// </summary>
        protected abstract double REL();

        /// <summary>
        /// Face angle as the pitch angle plus the addendum angle.
        /// </summary>
        protected abstract double SEL { get; }

        /// <summary>
        /// Root angle.
        /// </summary>
        public abstract double RJL();

        protected abstract double LEL { get; }

        /// <summary>
        /// Mean dedendum.
        /// </summary>
        protected abstract double ZEL { get; }

        /// <summary>
        /// Topland height: outer depth less the depth lost across the face.
        /// </summary>
        protected abstract double HJL { get; }

        /// <summary>
        /// Outer whole depth.
        /// </summary>
        public abstract double TJL { get; }

        /// <summary>
        /// Distance from the crossing point to the apex of the face cone.
        /// </summary>
        protected abstract double JJL { get; }

        /// <summary>
        /// Distance from the crossing point to the apex of the root cone.
        /// </summary>
        protected abstract double QJL { get; }

        /// <summary>
        /// Outer tip point, front tip point and outer root point of the axial section (axial distance
        /// from the crossing point, radius).
        /// </summary>
        public abstract UZP KJL { get; }

        public abstract UZP CJL { get; }

        public abstract UZP FJL { get; }

        /// <summary>
        /// Inner tip diameter: the outer tip diameter less the face width taken along the face cone.
        /// </summary>
        public virtual double AEL => XEL - 2.0 * JRV * Math.Sin(GQL + WEL) / Math.Cos(WEL);

        /// <summary>
        /// Outer root diameter.
        /// </summary>
        public virtual double IEL => JEL - 2.0 * HUL * Math.Cos(GQL);

        /// <summary>
        /// Inner root diameter: the outer root diameter less the face width taken along the root cone.
        /// </summary>
        public virtual double PEL => IEL - 2.0 * JRV * Math.Sin(GQL - YEL) / Math.Cos(YEL);

        /// <summary>
        /// Axial distance of the mean point for zero machine settings.
        /// </summary>
        public virtual double ZJL() => MJL;

        /// <summary>
        /// Whole depth at the mean point.
        /// </summary>
        public virtual double AQL => BEL + ZEL;

        /// <summary>
        /// Mean dedendum for the cutter's point width.
        /// </summary>
        protected virtual double UQL => ZEL;

        /// <summary>
        /// Cutter edge radius on a flank: a sharp edge unless the kind of gear knows its cutter.
        /// </summary>
        public virtual double OUL(ActiveConicalFlank P) => 0.0;

        public virtual double OUL(ConicalFlanks P) => OUL(DRCT(P));

        public virtual ConicalManufactureMethods QQL { get; set; } = ConicalManufactureMethods.GeneratingTilt;

        public virtual ConicalMachineSettingCalculationMethods RQL { get; set; } = ConicalMachineSettingCalculationMethods.Gleason;

        /// <summary>
        /// The manufacture methods that this gear can be cut by.
        /// </summary>
        public virtual List<ConicalManufactureMethods> JQL(bool includeModifiedRoll)
        {
            return Enum.GetValues(typeof(ConicalManufactureMethods)).Cast<ConicalManufactureMethods>()
                .Where(m => includeModifiedRoll || (m != ConicalManufactureMethods.FormateModifiedRoll && m != ConicalManufactureMethods.GeneratingModifiedRoll))
                .ToList();
        }

        /// <summary>
        /// The machine setting calculation methods for a manufacture method; only generated gears
        /// have their settings worked out by this program.
        /// </summary>
        public virtual List<ConicalMachineSettingCalculationMethods> KQL(ConicalManufactureMethods P, bool TT)
        {
            var methods = new List<ConicalMachineSettingCalculationMethods> { ConicalMachineSettingCalculationMethods.Gleason };
            if (P == ConicalManufactureMethods.GeneratingTilt || P == ConicalManufactureMethods.GeneratingTiltWithOffset)
            {
                methods.Add(ConicalMachineSettingCalculationMethods.CALLEMEX);
            }
            if (TT)
            {
                methods.Add(ConicalMachineSettingCalculationMethods.Specified);
            }
            return methods;
        }

        public virtual RSG EEL => null;

        /// <summary>
        /// Conical gears are not graded by the accuracy standards of cylindrical gears.
        /// </summary>
        public override FEG STL => null;

        public override string CGV(GearFlanks P)
        {
            if (P == GearFlanks.FlankA)
            {
                return MRCT(ActiveConicalFlank.Drive).ToString();
            }
            if (P == GearFlanks.FlankB)
            {
                return MRCT(ActiveConicalFlank.Coast).ToString();
            }
            return "Worst";
        }

        /// <summary>
        /// The inner end of the pitch line of tooth P, about the gear axis (z along the axis from the
        /// pitch apex).
        /// </summary>
        public override QZP HGL(int P)
        {
            double innerConeDistance = JEL / (2.0 * Math.Sin(GQL)) - JRV;
            double radius = innerConeDistance * Math.Sin(GQL);
            double angle = 2.0 * Math.PI * P / SYO;
            return new QZP(radius * Math.Cos(angle), radius * Math.Sin(angle), innerConeDistance * Math.Cos(GQL));
        }

        /// <summary>
        /// Base diameter of the outer pitch circle at the pressure angle.
        /// </summary>
        public override double UGL => JEL * Math.Cos(JGL);

        public override double MGL => XEL;

        /// <summary>
        /// Outer transverse module.
        /// </summary>
        protected override double EGL => JEL / SYO;

        protected override double JGL => QTGT is JVU bevel ? bevel.NWO : 20.0 * Math.PI / 180.0;

        public override IEnumerable<TKG> QGL => Enumerable.Empty<TKG>();

        public override double RGL => JRV;

        public override double KGL => XEL;

        /// <summary>
        /// The coast flank is seen from the other side, so its face width axis runs the other way.
        /// </summary>
        public override bool XGL(GearFlanks P) => P == GearFlanks.FlankB;

        /// <summary>
        /// The wheel of a mesh is seen from the other side, so its profile axis runs the other way.
        /// </summary>
        public override bool AGL(CCU P) => P != null && P.PTGT == this;
        public bool NAGT { get; set; }
        public Hand YSRT { get; set; }
        public bool VRL { get; set; }
        public virtual double ARL { get; set; }
        public virtual double CQL { get; set; }
        public virtual double FQL { get; set; }
        public virtual double GQL { get; set; }
        public virtual double HUL { get; set; }
        public virtual double IRL { get; set; }
        public virtual double NRL { get; set; }
        public virtual double PRL { get; set; }
        public virtual double SDL { get; set; }
        public virtual double XQL { get; set; }
        public virtual FrontEndTypes DQL { get; set; }
        public virtual HNU EQL { get; set; }
        public virtual HNU MQL { get; set; }
        public double ARCT { get; set; }
        public double BQCT { get; set; }
        public double CRCT { get; set; }
        public double CVKT { get; set; }
        public double KVKT { get; set; }
        public double VWGT { get; set; }
        public double LXKT { get; set; }
        public double RRCT { get; set; }
        public double SKCT { get; set; }
        public double XRCT { get; set; }
        public UZP EKCT { get; set; }
        public UZP JKCT { get; set; }
        public UZP NKCT { get; set; }
        public UZP PKCT { get; set; }
        public UZP MKCT { get; set; }
        public UZP UKCT { get; set; }
        public COM VFV { get; set; }
    }
}
