/*
 * Computes the dimensionless B2 quantities of one virtual cylindrical gear by dividing mesh
 * lengths by the value cached in WVG. The chain runs from CHDT through FHDT to the tip, base, path
 * and pitch values. The constructor caches that divisor, both gears' KDL angles and OHDT, while
 * every other member is recomputed on each read. Subclasses supply NMV and the helix angle AMV,
 * and may override IMV and PMV.
 */
using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [Description("Virtual Cylindrical Gear ISO 10300 Method B2")]
    public abstract class DPG : TPG
    {
        private readonly double WVG;
        private readonly double YVG;
        private readonly double BVG;
        private readonly double ZVG;

        protected abstract double NMV { get; }
        public double GHDT => WVG;

        protected DPG(ConicalGearMeshDesign P, bool TT, bool GT) : base(P, TT, GT)
        {
            WVG = P.QTGT.MML;
            YVG = P.DAGT.KDL;
            BVG = P.GAGT.KDL;
            // This must stay after the YVG assignment: OHDT reads EHDT, which returns YVG, and
            // would see 0 if it ran earlier.
            ZVG = OHDT;
        }

        #region Cone Data

        protected ConicalGearMeshDesign ISGT => (ConicalGearMeshDesign)KSGT;

        protected XVU DHDT => ISGT.DAGT;

        protected XVU UHDT => ISGT.GAGT;

        protected XVU MHDT => (XVU)CSGT;

        #endregion Cone Data

        #region Forces

        protected virtual double IMV => DHDT.XQL;

        protected virtual double PMV => UHDT.XQL;

        protected double EHDT => YVG;

        protected double JHDT => BVG;

        #endregion Forces

        #region Scalars

        private double QHDT => GHDT;

        private double RHDT => ZVG;

        /// <summary>
        /// NAGT selects the GAGT-side data here and in KHDT and GQL; otherwise the DAGT side is
        /// used.
        /// </summary>
        public double KDL => NAGT ? JHDT : EHDT;

        public double KHDT => NAGT ? PMV : IMV;

        public double GQL => NAGT ? UHDT.GQL : DHDT.GQL;

        /// <summary>
        /// Addendum is divided by GHDT, the mean normal module, so every B-method length here is dimensionless.
        /// </summary>
        protected override double TEV => MHDT.BEL / QHDT;

        #endregion Scalars

        #region Dynamic

        [LHV("ISO 10300-1:2014", "B 2")]
        [SFL("Relative Mean Back Cone Distance", "R<sub>mpt</sub>-", MeasurementType.Single)]
        public double CHDT => KHDT * Math.Tan(GQL) / QHDT;

        [LHV("ISO 10300-1:2014", "B 5")]
        [SFL("Relative Mean Virtual Pitch Radius", "r<sub>vn</sub>", MeasurementType.Single)]
        public double FHDT => CHDT / KWP.RT(Math.Cos(KDL));

        /// <summary>
        /// <para>ISO 10300-1:2014 B 7</para>
        /// </summary>
        [LHV("ISO 10300-1:2014", "B 7")]
        [SFL("Relative Mean Virtual Dedendum", "h<sub>vfm</sub>", MeasurementType.Single)]
        public double XHDT => MHDT.IRL / QHDT;

        [LHV("ISO 10300-1:2014", "B 8")]
        [SFL("Relative Virtual Tooth Thickness", "S<sub>vmn</sub>", MeasurementType.Single)]
        public double AHDT => NMV / QHDT;

        [LHV("ISO 10300-1:2014", "B 9")]
        [SFL("Relative Mean Virtual Tip Radius", "r<sub>va</sub>", MeasurementType.Single)]
        public double IHDT => FHDT + TEV;

        [LHV("ISO 10300-1:2014", "B 11")]
        [SFL("Relative Edge Radius Of Tool", "ρ<sub>va0</sub>", MeasurementType.Single)]
        public double PHDT => NHDT(FSGT);

        private double NHDT(bool P)
        {
            HNU _IRU = MHDT.MQL;

            // EKL is taken when P matches NAGT (both true or both false) and JKL when they differ,
            // so PHDT switches between them as FSGT changes.
            double _Result = ((P && NAGT) || (!NAGT && !P))
                ? _IRU.EKL
                : _IRU.JKL;

            return _Result / QHDT;
        }

        /// <summary>
        /// <para>ISO 10300-1:2014 B 14</para>
        /// </summary>
        [SFL("Adjusted Pressure Angle", "α<sub>a</sub>", MeasurementType.Angle)]
        [LHV("ISO 10300-1:2014", "B 14")]
        public double OHDT => ISGT.QTGT.MRL - Math.PI / 2d * Math.Cos(DHDT.GQL) * Math.Cos(EHDT) / DHDT.SYO;

        /// <summary>
        /// Twice the relative pitch radius, so YDL and the inherited HWO = YDL + 2·TEV stay
        /// dimensionless.
        /// </summary>
        protected override double GEV => FHDT * 2d;

        [SFL("Relative Mean Base Radius of Virtual Cylindrical Gear", "r<sub>vbn</sub>", MeasurementType.Single)]
        [LHV("ISO 10300-1:2014", "B 16")]
        public double VHDT => FHDT * Math.Cos(RHDT);

        /// <summary>
        /// Base helix angle from sin(MBO)·cos(RHDT); e.g. MBO 30° and RHDT 20° give asin(0.5·0.940)
        /// ≈ 28.0°.
        /// </summary>
        protected override double DEV => Math.Asin(Math.Sin(MBO) * Math.Cos(RHDT));

        /// <summary>
        /// <para>ISO 10300-1:2014 B 17</para>
        /// </summary>
        [LHV("ISO 10300-1:2014", "B 17")]
        [LHV("ISO 10300-1:2014", "B 18")]
        [SFL("Relative Length Of Action From Tip To Pitch Circle In Normal Section", "g<sub>vαn</sub>", MeasurementType.Single)]
        public double LHDT => Math.Sqrt(KWP.RT(IHDT) - KWP.RT(VHDT)) - FHDT * Math.Sin(RHDT);


        /// <summary>
        /// See ISO 10300-1:2014 B 20
        /// </summary>
        [LHV("ISO 10300-1:2014", "B 20")]
        [SFL("Relative Mean Normal Pitch for Virtual Cylindrical Gears", "p<sub>mn</sub>", MeasurementType.Single)]
        public double WHDT => 2d * Math.PI * UBO /
                                  ( QHDT * Math.Cos(RHDT) * ( KWP.RT(Math.Cos(JHDT)) + KWP.RT(Math.Cos(EHDT)) + 2d * KWP.RT(Math.Tan(RHDT)) ) );



        #endregion Dynamic

    }


}
