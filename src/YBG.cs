/*
 * Provides an abstract base for an ISO 6336 single-flank rating of a cylindrical gear. It re-types
 * the base rating's geometry, factor-set and PKGT references and builds stresses from factors read
 * off FUV. Contact stress and the stress conversions multiply by CIUT, or by its root IKV. When
 * the boolean flag is set they also apply FIUT or MJMT, so each forward method has an exact
 * inverse partner. Root-stress helpers derive a stress correction factor from a cached notch
 * parameter, and a form factor that subclasses may override. The reportable-property list marks
 * four bending geometry values invalid for some geometry sources.
 */
using CALLEMEX;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX
{

    /// <summary>
    /// Abstract gear single flank rating according to ISO. This should be derived by classes that
    /// describe a specific rating method.
    /// </summary>
    [Description("ISO 6336 Abstract Gear Single Flank Rating")]
    public abstract class YBG : CylindricalGearSingleFlankRating
    {

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        protected YBG(HZG P, ZBG TT) : base(P, TT) { }

        #region properties

        /// <summary>
        /// These re-declared properties cast the base value on every get, so a base value of
        /// another type makes the getter throw InvalidCastException.
        /// </summary>
        public new HZG IKGT
        {
            get { return (HZG)base.IKGT; }
            set { base.IKGT = value; }
        }

        public new ZBG FUV
        {
            get { return (ZBG)base.FUV; }
            set { base.FUV = value; }
        }

        public new TZG PKGT
        {
            get { return (TZG)base.PKGT; }
            set { base.PKGT = value; }
        }

        [SFL("Nominal Tooth Root Stress", "&sigma;<sub>F0</sub>", MeasurementType.Stress)]
        [Category("Bending")]
        public abstract double SRV { get; }

        protected abstract double HKV { get; }
        #endregion

        #region computes

        /// <summary>
        /// A zero OJMT returns 0 before any square root is taken; otherwise IKV 2, MJMT 1.5 and
        /// OJMT 100 give 300.
        /// </summary>
        protected override double CalculatedContactStress()
        {
            if (FUV.OJMT == 0.0) return 0;
            return IKV * MJMT * FUV.OJMT;
        }

        /// <summary>
        /// Equals the square root of CIUT unless a derived class overrides it; CIUT itself is not
        /// virtual, so the two can then differ.
        /// </summary>
        protected virtual double IKV
        {
            get { return Math.Sqrt(FUV.VXTT * FUV.YJMT * FUV.PUV); }
        }

        private double MJMT
        {
            get { return Math.Sqrt(FUV.DRV * FUV.MRV); }
        }

        /// <summary>
        /// Scales the root of P by VJMT and IKV, e.g. P 400, VJMT 1 and IKV 2 give 40; the flag
        /// adds the same MJMT factor that CalculatedContactStress applies.
        /// </summary>
        public override double PermissibleBendingStressAt(double P, bool TT)
        {
            double GT = Math.Sqrt(P) * FUV.VJMT * IKV;
            if (TT) GT *= MJMT;
            return GT;
        }

        /// <summary>
        /// Mirrors PermissibleBendingStressAt step for step, dividing where it multiplies and
        /// passing the quotient and MJMT through KWP.RT.
        /// </summary>
        public override double PermissibleContactStressAt(double P, bool TT)
        {
            double GT = KWP.RT(P / FUV.VJMT / IKV);
            if (TT) GT /= KWP.RT(MJMT);
            return GT;
        }

        [SFL("Roughness Factor", "Z<sub>R</sub>", MeasurementType.Dimensionless)]
        public virtual double OKV
        {
            get { return 1; }
        }

        protected double CIUT
        {
            get { return FUV.VXTT * FUV.YJMT * FUV.PUV; }
        }

        protected double FIUT
        {
            get { return FUV.GKV * FUV.TKV; }
        }

        /// <summary>
        /// ContactStressAt undoes BendingStressAt: ContactStressAt(BendingStressAt(P, TT), TT) == P when HKV, CIUT and, with TT, FIUT are nonzero.
        /// </summary>
        public override double BendingStressAt(double P, bool TT)
        {
            double GT = P * HKV * CIUT;
            if (TT) GT *= FIUT;
            return GT;
        }

        public override double ContactStressAt(double P, bool TT)
        {
            double GT = P / HKV / CIUT;
            if (TT) GT /= FIUT;
            return GT;
        }

        [SFL("Face Width for Root Stress", "b", MeasurementType.Length)]
        [Category("Bending")]
        public double EJMT
        {
            get
            {
                // Each end allowance is capped at UBO before being added: UVGT 20, UBO 3, ZHUT 5
                // and SHUT 1 give 20 + 3 + 1 = 24.
                double P = FUV.UVGT + Math.Min(UBO, ZHUT) + Math.Min(UBO, SHUT);
                return P;
            }
        }

        [Category("Bending")]
        [SFL("G", MeasurementType.Dimensionless)]
        public double JJMT
        {
            get { return IKGT.JJMT; }
        }

        [Category("Bending")]
        [SFL("E", MeasurementType.Dimensionless)]
        public double QJMT
        {
            get { return IKGT.QJMT; }
        }

        [Category("Bending")]
        [SFL("H", MeasurementType.Dimensionless)]
        public double RJMT
        {
            get { return IKGT.RJMT; }
        }

        [Category("Bending")]
        [SFL("Intermediate Angle", MeasurementType.Angle)]
        public double KJMT
        {
            get { return IKGT.KJMT; }
        }

        [Category("Bending")]
        [SFL("Stress Correction Factor", "Y<sub>S</sub>", MeasurementType.Dimensionless)]
        public double NPGT
        {
            get
            {
                // Same formula as CJMT, but it reads the cached YLDT instead of clamping its own
                // notch value; a ratio of 2 with notch 1 gives (1.2 + 0.26) * 1 = 1.46, since 1 to
                // any power is 1.
                double P = TJV / GJV;
                double TT = YLDT;
                return (1.2 + 0.13 * P) * Math.Pow(TT, 1 / (1.21 + 2.3 / P));
            }
        }

        /// <summary>
        /// Lets callers compute the factor without an instance; TT / (2 * P) is clamped to [1, 8]
        /// exactly as YLDT clamps its value, and TT / GT gives the ratio.
        /// </summary>
        public static double CJMT(double P, double TT, double GT)
        {
            double DT = TT / GT;
            double IT = Math.Min(8, Math.Max(1, TT / (2 * P)));
            return (1.2 + 0.13 * DT) * Math.Pow(IT, 1 / (1.21 + 2.3 / DT));
        }

        [SFL("Stress Correction Factor (Bending) for Test Gears", "Y<sub>ST</sub>", MeasurementType.Dimensionless)]
        public double FJMT
        {
            get { return 2.0; }
        }

        [Category("Bending")]
        [SFL("Form Factor", "Y<sub>F</sub>", MeasurementType.Dimensionless)]
        public double XJMT
        {
            get { return CKV(); }
        }

        protected virtual double CKV()
        {
            double P = TJV;
            double TT = GJV;
            // Both GJV and TJV are scaled by UBO, and TJV / UBO passes through KWP.RT before it
            // divides the cosine-weighted numerator.
            double DT = 6.0 * TT / (UBO) * Math.Cos(IKGT.IMUT) / (KWP.RT(P / (UBO)) * Math.Cos(JBO));
            return DT;
        }

        [SFL("Notch Parameter", "q<sub>s</sub>", MeasurementType.Dimensionless)]
        public double YLDT
        {
            get
            {
                double P;
                // Computed once per cache under the "Notch Parameter" key and clamped to [1, 8]:
                // TJV 10 with DJV 1 gives 5, while DJV 0.5 gives 10, which is stored as 8.
                if (!Cache.FT("Notch Parameter", out P))
                    Cache["Notch Parameter"] = P = Math.Min(8, Math.Max(1, TJV / (2 * DJV)));
                return P;
            }
        }

        /// <summary>
        /// Fixes the hardness band for this rating at 0.1 lower and 0.2 upper.
        /// </summary>
        protected override double LowerHardnessLimit
        {
            get { return 0.1; }
        }

        protected override double UpperHardnessLimit
        {
            get { return 0.2; }
        }

        protected override double YGV(FailureModes P)
        {
            // Gives 1 for the three listed failure modes; any other mode gives NaN, which carries
            // through any arithmetic that uses it.
            if (P == FailureModes.Pitting || P == FailureModes.Bending || P == FailureModes.RIM) return 1;
            return double.NaN;
        }


        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // The sequence is built lazily, so the base entries and the condition below are
                // evaluated anew on each enumeration, not when the property is read.
                foreach (Expression<GXL> item in base.invalidReportableProperties)
                {
                    yield return item;
                }
                // A VGUT of 0 or the pinion-type cutter value leaves E, G, H and the intermediate
                // angle reportable; any other source lists all four as invalid.
                if (IKGT.VGUT != 0 && IKGT.VGUT != CylindricalGearRatingGeometryDataSource.PinionTypeCutter)
                {
                    yield return () => QJMT;
                    yield return () => JJMT;
                    yield return () => RJMT;
                    yield return () => KJMT;
                }
            }
        }

        #endregion
    }
}
