/*
 * Holds an analysis of a set of gears and meshes, together with the abstract per-gear and per-set
 * load case bases and a sealed per-gear load case. The analysis builds its gear and mesh objects
 * either from load-case objects or from XML, and builds its rating objects and TCG helper lazily,
 * caching each in a field. Reading SAGT first gives every mesh its load case through UTRT, then
 * asks the input design IKL to build a rating for the current method in PLG.LYY.MJUT. IOO resets
 * the base state and then passes the three cached fields to IQV.XG. A gear load case reads its
 * duration from the parent set load case, and speed setters call RTGT only after the new value is
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.Utility;
using CALLEMEX.Geometry;
using CALLEMEX.Utility.Property;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Cylindrical Gear Set Load Distribution Analysis")]
    public class NDU : ITU
    {
        /// <summary>
        /// Cached rating for VBQT; null until first read.
        /// </summary>
        YLG TBU;

        /// <summary>
        /// Only this constructor sets GTRT to true; an instance built from XML keeps the field
        /// default, false.
        /// </summary>
        public NDU(VQM P, HUU TT, bool GT = false)
            : base(P, TT, GT)
        {
            this.GTRT = true;
        }

        public NDU(System.Xml.XmlElement P, DCU TT)
            : base(P, TT)
        {
        }

        /// <summary>
        /// Backing field for GTRT; defaults to false.
        /// </summary>
        bool GBU;
        public bool GTRT
        {
            get
            {
                return GBU;
            }
            set
            {
                GBU = value;
            }
        }

        /// <summary>
        /// Builds the per-gear analysis; the cast throws InvalidCastException if P is not a DZU.
        /// </summary>
        public override NRG HTV(JCU P)
        {
            return new GDU((DZU)P, this);
        }
        /// <summary>
        /// Builds the per-mesh analysis; the cast throws if P is not a QYU.
        /// </summary>
        public override ORG HTV(CCU P)
        {
            return new RDU((QYU)P, this);
        }
        protected override NRG TTV(XmlElement P, JCU TT)
        {
            return new GDU(P, TT, this);
        }
        protected override ORG GTV(XmlElement P, CCU TT)
        {
            return new RDU(P, TT, this);
        }

        /// <summary>
        /// Runs the base step first, then calls ZUGT on the input design.
        /// </summary>
        protected override void XTV()
        {
            base.XTV();
            this.IKL.ZUGT();
        }

        /// <summary>
        /// Narrows the base MFW to PWU; the cast throws if the base object is of another type.
        /// </summary>
        public PWU MFW
        {
            get
            {
                return (PWU)base.MFW;
            }
        }
        public VQM IKL
        {
            get
            {
                return (VQM)this.VHV;
            }
        }

        public HUU DDGT
        {
            get
            {
                return (HUU)base.DDGT;
            }
        }


        public RDU PCW(CCU P)
        {
            return (RDU)base.PCW(P);
        }

        /// <summary>
        /// Runs the base reset first, then hands HBU, TBU and SYU by reference to IQV.XG. The
        /// getters for SAGT, VBQT and NBQT rebuild a field only when it is null.
        /// </summary>
        public override void IOO()
        {
            base.IOO();
            IQV.XG(ref this.HBU);
            IQV.XG(ref this.TBU);
            IQV.XG(ref this.SYU);
        }

        /// <summary>
        /// Reading SAGT here may trigger the full rating build (UTRT and MHL) if it is not cached
        /// yet.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            if (LDGT(false))
            {
                status.FZRG(this.SAGT.Status);
            }
        }

        /// <summary>
        /// Lazily created TCG for NBQT; ETRT tests this field directly.
        /// </summary>
        TCG SYU;

        /// <summary>
        /// Largest OZQT over all meshes, e.g. values 1.2, 3.5 and 2.0 give 3.5. With no meshes, Max
        /// throws InvalidOperationException.
        /// </summary>
        public double DTRT
        {
            get
            {
                return this.JTGT.Select(P => P.OZQT).Max();
            }
        }

        /// <summary>
        /// For each mesh, looks up a load case in P using the HYTT and UTGT values of both gears
        /// (ITGT, PTGT), then hands it to the mesh through ZZQT.
        /// </summary>
        public void UTRT(HUU P)
        {
            foreach (RDU gear in this.JTGT)
            {
                // The hard cast throws InvalidCastException if FGGT returns something other than
                // an SDU.
                var anSDU = (SDU)P.FGGT(gear.ITGT.HYTT, gear.PTGT.HYTT, gear.ITGT.UTGT, gear.PTGT.UTGT);
                // The ATGT result replaces the looked-up case only when both the mesh flag WCW and
                // the load case flag HGGT are set.
                if (gear.WCW && P.HGGT)
                {
                    anSDU = (SDU)anSDU.ATGT(gear.DTGT);
                }
                gear.ZZQT(anSDU);
            }
        }
        /// <summary>
        /// Builds its rating once and caches it, so a later change to PLG.LYY.MJUT does not change
        /// it. Unlike SAGT, this getter does not call UTRT first.
        /// </summary>
        public YLG VBQT
        {
            get
            {
                if (this.TBU == null)
                {
                    // IsoTR15144R2010 and Aws95 are passed through unchanged; every other method
                    // falls back to Din3990.
                    if (PLG.LYY.MJUT == CALLEMEX.Materials.CylindricalGearRatingMethods.IsoTR15144R2010)
                    {
                        this.TBU = this.IKL.MHL(this.DDGT, CALLEMEX.Materials.CylindricalGearRatingMethods.IsoTR15144R2010);
                    }
                    else if (PLG.LYY.MJUT == CALLEMEX.Materials.CylindricalGearRatingMethods.Aws95)
                    {
                        this.TBU = this.IKL.MHL(this.DDGT, CALLEMEX.Materials.CylindricalGearRatingMethods.Aws95);
                    }
                    else
                    {
                        this.TBU = this.IKL.MHL(this.DDGT, CALLEMEX.Materials.CylindricalGearRatingMethods.Din3990);
                    }
                }
                return this.TBU;
            }
        }

        /// <summary>
        /// Builds a new list on every read. Cast throws if any mesh is not an RDU.
        /// </summary>
        public List<RDU> JTGT
        {
            get
            {
                return this.Meshes.Cast<RDU>().ToList();
            }
        }
        public List<RDU> UGGT
        {
            get
            {
                return base.UGGT.Cast<RDU>().ToList();
            }
        }
        /// <summary>
        /// Only meshes whose JDGT flag is set.
        /// </summary>
        [NamedObjectList("Meshes")]
        public IReadOnlyList<RDU> MTRT
        {
            get
            {
                return this.JTGT.Where(P => P.JDGT).ToList();
            }
        }

        YLG HBU;
        [ExpandableProperty("Rating")]
        public YLG SAGT
        {
            get
            {
                // UTRT must run before MHL so each mesh already holds its load case when the
                // rating is built.
                if (this.HBU == null)
                {
                    this.UTRT(this.DDGT);
                    this.HBU = IKL.MHL(DDGT, PLG.LYY.MJUT);
                }
                return this.HBU;
            }
        }
        /// <summary>
        /// Input always returns the design. For every other display type, ZGGT yields null before
        /// the Result check is reached; Result gives the rating, and any other type gives this
        /// analysis.
        /// </summary>
        public override UZV JTV(CALLEMEX.Utility.Report.CustomReporterDisplayTypes P)
        {
            if (P == Utility.Report.CustomReporterDisplayTypes.Input)
            {
                return this.IKL;
            }
            else if (ZGGT)
            {
                return null;
            }
            else if (P == Utility.Report.CustomReporterDisplayTypes.Result)
            {
                return this.SAGT;
            }
            return this;
        }

        /// <summary>
        /// Creates the TCG on first read and returns the same instance afterwards.
        /// </summary>
        public TCG NBQT
        {
            get
            {
                if (this.SYU == null)
                {
                    this.SYU = new TCG(this);
                }
                return this.SYU;
            }
        }

        /// <summary>
        /// Reports whether NBQT has been read, without creating the TCG.
        /// </summary>
        public bool ETRT
        {
            get
            {
                return this.SYU != null;
            }
        }


        public override bool DYV
        {
            get { return true; }
        }

        protected override HEU ATV()
        {
            return new DEU(this);
        }
    }

    [System.ComponentModel.Description("Gear Load Case Base")]
    public abstract class VDU : BRG
    {
        [BJV("SignedActualGearSpeed")]
        double DBU;
        [BJV("SignedPlanetarySpeed")]
        double UBU;
        /// <summary>
        /// Default sump temperature used until EQV is set.
        /// </summary>
        [BJV("SumpTemperature")]
        double EBU = 66.407;
        [BJV("GearTemperature")]
        double MBU;
        ROV JBU;

        protected VDU(JCU P, EKG TT)
            : base(P, TT)
        {
        }
        public ROV NYY
        {
            get
            {
                return this.JBU;
            }
            set
            {
                this.JBU = value;
            }
        }

        ROV QBU;
        public ROV JTRT
        {
            get
            {
                return this.QBU;
            }
            set
            {
                this.QBU = value;
            }
        }
        /// <summary>
        /// Copies NYY and JTRT only when the target is also a VDU; other targets get just the base
        /// copy.
        /// </summary>
        internal override void YHV(NRG P)
        {
            base.YHV(P);
            VDU a = P as VDU;
            if (a != null)
            {
                a.NYY = this.NYY;
                a.JTRT = this.JTRT;
            }
        }

        public LDU QTGT
        {
            get
            {
                return (LDU)base.QTGT;
            }
        }

        [SFL("Sump Temperature", "&theta;<sub>oil</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Temperature)]
        public double EQV
        {
            get
            {
                return this.EBU;
            }
            set
            {
                this.EBU = value;
            }
        }
        /// <summary>
        /// Has no setter: the value always comes from the parent set load case.
        /// </summary>
        [SFL("Duration", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Time)]
        public double HTO
        {
            get
            {
                return this.QTGT.HTO;
            }
        }
        public double QTRT
        {
            get
            {
                return this.DBU;
            }
            set
            {
                // The value is stored before RTGT runs, so RTGT sees the new speed.
                this.DBU = value;
                this.RTGT();
            }
        }
        public double RTRT
        {
            get
            {
                return this.UBU;
            }
            set
            {
                // As for QTRT, the value is stored before RTGT runs.
                this.UBU = value;
                this.RTGT();
            }
        }
        [SFL("Gear Temperature", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Temperature)]
        public double TBUT
        {
            get
            {
                return this.MBU;
            }
            set
            {
                this.MBU = value;
            }
        }
    }

    [System.ComponentModel.Description("Gear Set Load Case Base")]
    public abstract class LDU : EKG
    {
        [BJV("UnitDuration")]
        double RBU;
        [SFL("Unit Duration", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Time)]
        public double HTO
        {
            get
            {
                return this.RBU;
            }
            set
            {
                // Negative input is stored as its magnitude, e.g. -3600 becomes 3600, before IGGT
                // runs.
                this.RBU = Math.Abs(value);
                IGGT();
            }
        }

        ROV BQ;
        public ROV AEB
        {
            get
            {
                return BQ;
            }
            set
            {
                BQ = value;
            }
        }

        /// <summary>
        /// Backing name; starts as an empty string rather than null.
        /// </summary>
        [BJV("LoadCaseName")]
        string JQ = "";
        [SFL("Name")]
        public override string Name
        {
            get
            {
                return JQ;
            }
            set
            {
                JQ = value;
            }
        }
        // The air temperature (ambient and assembly) in °C that the VDI 2736 tooth temperatures start
        // from: a room's 20 °C unless set.
        double JMD = 20.0;
        public double KBUT
        {
            get
            {
                return JMD;
            }
            set
            {
                JMD = value;
            }
        }

        /// <summary>
        /// Prefers an explicitly set AEB; otherwise derives the value from Name through ROV.JLQG.
        /// </summary>
        [System.ComponentModel.Browsable(false), SFL("Load Case Name", CALLEMEX.Utility.Property.PropertyRestrictions.ReadOnly)]
        public ROV GTO
        {
            get
            {
                if (null != this.AEB)
                    return this.AEB;
                return ROV.JLQG(Name);
            }
        }

        protected LDU(DCU P, bool TT)
            : base(P, TT)
        {
        }
        protected LDU(System.Xml.XmlElement P, DCU TT)
            : base(P, TT)
        {
        }
    }

    [System.ComponentModel.Description("Cylindrical Gear Load Case")]
    public sealed class YDU : VDU
    {
        [BJV("ReversedBendingFactor")]
        CALLEMEX.Utility.Property.Overridable<double> VBU = new CALLEMEX.Utility.Property.Overridable<double>();

        public YDU(DZU P, HUU TT)
            : base(P, TT)
        {
        }
        /// <summary>
        /// Base construction runs first, then WHV reads the stored values from the XML element.
        /// </summary>
        public YDU(System.Xml.XmlElement P, DZU TT, HUU GT)
            : base(TT, GT)
        {
            this.WHV(P);
        }

        public DZU MFW
        {
            get
            {
                return (DZU)base.MFW;
            }
        }              

        [SFL("Reversed Bending Factor", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.PowerDensity)]
        public CALLEMEX.Utility.Property.Overridable<double> CGUT
        {
            get
            {
                return this.VBU;
            }
            set
            {
                this.VBU = value;
            }
        }

        /// <summary>
        /// Scales P by TT.QGRT(this), divides by the XNFT value for the mating gear's UTGT, and
        /// passes the result to the gear's own CGRT. For example, P = 100, QGRT = 2 and XNFT = 4
        /// give aP = 50.
        /// </summary>
        public BEM CGRT(double P, SDU TT, CALLEMEX.Gears.CylindricalFlanks GT, double DT, FTM UT)
        {
            double aP = P * TT.QGRT(this) / MFW.XNFT(TT.MFW.UTGT(MFW.HYTT));
            return MFW.CGRT(aP, UTGT, TT.MFW, GT, DT, 0, UT);
        }
    }
}
