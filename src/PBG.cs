using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("ISO 6336 1996 Mesh Single Flank Rating")]
    public class PBG : KBG
    {
        public PBG(XBG P) : base(P) { }

        protected override JFG HDV(QXG P) => new IBG((FBG)P, this);

        [SFL("Rating Standard Name")]
        public override string TDV => "ISO 6336:1996";

        // Initial equivalent misalignment F_βx (ISO 6336-1:1996): with a favourable contact
        // pattern the lead correction is taken off, otherwise the manufacturing deviation is added;
        // never below its minimum.
        protected override double WKV()
        {
            double x = PKGT.GHGT == MisalignmentContactPatternEnhancements.ContactPatternFavourable
                ? Math.Abs(Math.Abs(WGMT) - Math.Max(ZKGT.IKGT.HQMT.GM(5), SKGT.IKGT.HQMT.GM(5)))
                : Math.Abs(WGMT) + OverridableBase<double>.TGUG(YGMT);
            return Math.Max(x, UGMT);
        }

        // Z_β = √cos β (ISO 6336-2:1996).
        [SFL("Helix Angle Factor (Contact)", "Z<sub>&beta;</sub>")]
        public override double DKV => Math.Sqrt(Math.Cos(ZKGT.MBO));

        // K_Fα, kept between 1 and ε_γ / (0.25·ε_α + 0.75) (ISO 6336-1:1996).
        [SFL("Transverse Load Factor (Bending)", "K<sub>F&alpha;</sub>")]
        public override double TKV => PKGT.CQMT ? PKGT.FQMT : Math.Max(1, Math.Min(DGMT, JDDT / (0.25 * FYGT + 0.75)));

        // Exponent term of the dynamic factor from the ratio of mesh stiffness times deviation to
        // the specific load.
        protected override double URV()
        {
            double ratio = DTMT * 0.85 * TTMT / (2 * NJMT / UVGT);
            return ratio >= 1 ? Math.Sqrt(ratio * 4) : ratio + 1;
        }

        // B_k = |1 - c'·C_a / (F_t·K_A / b)| (ISO 6336-1:1996) for accuracy grades finer
        // than 6; grades 6 to 12 give 1.
        [Description(RED)]
        [SFL(KED, "B<sub>k</sub>", MeasurementType.NotApplicable)]
        public override double FKV
        {
            get
            {
                double relief = HTUT <= 0 ? FHMT : HTUT;
                int grade = ZKGT.IKGT.SJMT.EXL;
                if (grade >= 0 && grade < 6)
                    return Math.Abs(1 - HUDT * relief / XKV);
                if (grade >= 6 && grade <= 12)
                    return 1;
                throw new InvalidOperationException("ISO quality grade out of range");
            }
        }
    }
}
