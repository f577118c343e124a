/*
 * Holds the per-member parameters that NPG.HDV receives as a QXG, casts to OPG and passes to BPG
 * or HNG. The constructor keeps the TPG and casts its CSGT to XVU, which throws
 * InvalidCastException for any other type; both stay fixed afterwards. Every other value is a
 * plain mutable field with no validation, so unset ones read as their defaults, 0 for doubles and
 * false for TCDT.
 */
using System;
using System.Linq.Expressions;
using CALLEMEX.MathUtility;
using CALLEMEX.GleasonCALLEMEXLink;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Parameter Assignment
    /// </summary>
    public sealed class OPG : UOG
    {
        /// <summary>
        /// izo is the XVU view of nkdt.CSGT taken at construction; if CSGT is later reassigned on
        /// nkdt, izo keeps the earlier object.
        /// </summary>
        readonly TPG nkdt;
        readonly XVU izo;
        RZG sdv;
        double okdt;
        double vkdt;
        double qel;
        double syo;
        double kdl;
        double jrv;
        double ubo;
        double lkdt;
        double wkdt;
        HNU mql;
        double ykdt;
        CutterMethod bkdt;
        double zkdt;
        double skdt;
        double hcdt;
        bool tcdt;
        public OPG(TPG P)
        {
            nkdt = P;
            izo = (XVU)P.CSGT;
        }

        public TPG NKDT => nkdt;
        public XVU IZO => izo;
        public RZG SDV
        {
            get
            {
                return sdv;
            }
            set
            {
                sdv = value;
            }
        }
        public double OKDT
        {
            get
            {
                return okdt;
            }
            set
            {
                okdt = value;
            }
        }
        public double VKDT { get => vkdt; set => vkdt = value; }
        public double QEL { get => qel; set => qel = value; }
        public double SYO { get => syo; set => syo = value; }
        public double KDL { get => kdl; set => kdl = value; }
        public double JRV { get => jrv; set => jrv = value; }
        public double UBO { get => ubo; set => ubo = value; }
        public double LKDT { get => lkdt; set => lkdt = value; }
        public double WKDT { get => wkdt; set => wkdt = value; }
        public HNU MQL { get => mql; set => mql = value; }
        public double YKDT { get => ykdt; set => ykdt = value; }
        public CutterMethod BKDT { get => bkdt; set => bkdt = value; }
        public double ZKDT
        {
            get
            {
                return zkdt;
            }
            set
            {
                zkdt = value;
            }
        }
        public double SKDT
        {
            get
            {
                return skdt;
            }
            set
            {
                skdt = value;
            }
        }
        public double HCDT { get => hcdt; set => hcdt = value; }
        public bool TCDT { get => tcdt; set => tcdt = value; }
        /// <summary>
        /// Computed on each read, not stored: UBO divided by the cosine of KDL, which Math.Cos
        /// treats as radians. UBO 10 gives 10 at KDL 0 and 20 at π/3.
        /// </summary>
        public double GCDT { get => UBO / Math.Cos(KDL); }
        /// <summary>
        /// RRV and KML read through to izo on every access rather than keeping their own fields.
        /// </summary>
        public KVU RRV { get => izo.ZHFT; }
        public double KML => izo.XQL;

    }
}
