using System;
using System.ComponentModel;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Single flank rating of a cylindrical gear. The gear (IKGT) holds the values the rating
    /// builder copied in; the geometry of the involute is worked out from them here, and each
    /// standard supplies its stresses, permissible stresses and factors.
    /// </summary>
    [Description("Cylindrical Gear Single Flank Rating")]
    public abstract class LVG : JFG
    {
        protected LVG(DLG gear, TLG mesh) : base(gear, mesh) { }

        public new DLG IKGT { get => (DLG)base.IKGT; set => base.IKGT = value; }

        public new TLG FUV { get => (TLG)base.FUV; set => base.FUV = value; }

        public new BLG PKGT { get => (BLG)base.PKGT; set => base.PKGT = value; }

        /// <summary>Material of the gear.</summary>
        public abstract WHD SDV { get; }

        public override TTD ZGV => SDV;

        /// <summary>The inverse of the combined derating factors of a failure mode.</summary>
        protected abstract double UJV(FailureModes mode);

        /// <summary>Theoretical load of the gear.</summary>
        protected abstract double MJV();

        /// <summary>Strength limit.</summary>
        protected abstract double EJV();

        /// <summary>Bending stress from a load, with or without the load distribution factor.</summary>
        public abstract double QJV(double load, bool applyFactor);

        /// <summary>Load from a bending stress; the inverse of QJV.</summary>
        public abstract double JJV(double stress, bool applyFactor);

        /// <summary>Contact stress from a load, with or without the gear set scale.</summary>
        public abstract double KJV(double load, bool applyFactor);

        /// <summary>Load from a contact stress; the inverse of KJV.</summary>
        public abstract double RJV(double stress, bool applyFactor);

        protected abstract double UQV { get; }

        protected abstract double MQV { get; }

        /// <summary>Tooth thickness at the critical section.</summary>
        public virtual double TJV => IKGT.TJV;

        /// <summary>Height of the Lewis parabola.</summary>
        public virtual double GJV => IKGT.GJV;

        /// <summary>Root fillet radius.</summary>
        public virtual double DJV => IKGT.DJV;

        public double UBO => IKGT.UBO;

        public double JBO => IKGT.JBO;

        public double MBO => IKGT.MBO;

        public double HWO => IKGT.HWO;

        public double ZDL => IKGT.ZDL;

        public bool AGY => IKGT.AGY;

        public bool VHUT => IKGT.VHUT;

        public double QHTT => IKGT.QHTT;

        /// <summary>Signed number of teeth.</summary>
        public double SYO => IKGT.QHTT;

        public double WPGT => IKGT.WPGT;

        public Overridable<double> XGUT => IKGT.XGUT;

        public double YHUT => IKGT.YHUT;

        public double ZHUT => IKGT.ZHUT;

        public double SHUT => IKGT.SHUT;

        public double RTUT => IKGT.RTUT;

        public double IPGT => IKGT.IPGT;

        public double DTUT => IKGT.DTUT;

        public Overridable<double> CGUT => IKGT.CGUT;

        /// <summary>Reference diameter.</summary>
        public double YDL => CGM.RT(IKGT);

        /// <summary>Transverse pressure angle.</summary>
        public double DVGT => CGM.UT(IKGT);

        /// <summary>Base diameter.</summary>
        public double UYO => CGM.DT(IKGT);

        /// <summary>Base radius.</summary>
        public double DGTT => CGM.GT(IKGT);

        /// <summary>Base helix angle.</summary>
        public double XSGT => CGM.MT(IKGT);

        /// <summary>Pressure angle at the tip.</summary>
        public double IGUT => Math.Acos(Math.Abs(UYO / HWO));

        /// <summary>Tangential force at the working pitch circle.</summary>
        public double FTUT => 2 * TZO / ZDL;

        /// <summary>
        /// Roll distance of this gear at a position on the line of action, given as the roll
        /// distance of the pinion of the mesh.
        /// </summary>
        private double RollDistanceAt(double position) => ReferenceEquals(FUV.ZKGT, this) ? position : FUV.NUUT(position);

        /// <summary>Tangent of the pressure angle at a position on the line of action.</summary>
        public double UTUT(double position) => RollDistanceAt(position) / DGTT;

        /// <summary>Rolling velocity of the flank at a position on the line of action.</summary>
        public double BTUT(double position) => Math.Abs(TTO) * RollDistanceAt(position);
    }
}
