/*
 * Holds a tooth thickness specification as two normal thickness limits, a maximum in HGE and a
 * minimum in TGE, exposed as a two-element vector through QSO. IFL answers each
 * ToleranceMeasurement in a requested ThicknessType by running these limits through the converters
 * GFXT, WCXT, DFXT, UFXT and the TCXT methods. Allowances are measured against the nominal OFL,
 * which TCXT.WT derives from NFL. When TCXT is a DZU, NFL and AverageAllowance also read values
 * from its mate JSFT. The factory methods pick JQG.IMG or JQG.PMG as defaults, and the XML
 * variants apply SKXT only after the object is built.
 */
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using System;
using EYM = CALLEMEX.Gears.GearDesigns.Cylindrical.Gear;
using ComponentModel = System.ComponentModel;
using XmlElement = System.Xml.XmlElement;
using XmlDocument = System.Xml.XmlDocument;
namespace CALLEMEX
{
    [ComponentModel.Description("Tooth Thickness Specification")]
	public class FHM : DTM
	{
        /// <summary>
        /// Backs MaximumNormalThickness, which sets the maximum-metal limit and is also the base
        /// for ThicknessReduction.
        /// </summary>
        [UEV] private double HGE;
        /// <summary>
        /// Backs MinimumNormalThickness, which is used only for the minimum-metal limit.
        /// </summary>
        [UEV] private double TGE;
        protected FHM(JYM owner, KQG settings, int id, QIL<ToleranceMeasurement, ThicknessType> defaults) : base(owner, settings)
        {
            // Builds a new JQG from the id and the chosen defaults, with 3 passed as its third
            // argument.
            JQXT = new JQG(id, defaults, 3);
        }
        internal FHM(JYM owner, JQG specification, KQG settings) : base(owner, settings)
        {
            // Takes an existing JQG as it is, with no defaults applied.
            JQXT = specification;
        }
        public static FHM KQXT(JYM owner, KQG settings, int id)
        {
            return new FHM(owner, settings, id, JQG.IMG);
        }
        public static FHM CQXT(XmlElement element, JYM owner, KQG settings, int id)
        {
            var result = KQXT(owner, settings, id);
            // Runs after construction, so values read from the element replace the defaults set by
            // KQXT.
            result.SKXT(element);
            return result;
        }
        public static FHM FQXT(JYM owner, KQG settings, int id)
        {
            return new FHM(owner, settings, id, JQG.PMG);
        }
        public static FHM XQXT(XmlElement element, JYM owner, KQG settings, int id)
        {
            var result = FQXT(owner, settings, id);
            result.SKXT(element);
            return result;
        }
        /// <summary>
        /// Index 0 is the maximum and index 1 the minimum. The setter reads both indexes, so the
        /// vector must hold at least two elements. For example, limits of 3.20 and 3.10 give (3.20,
        /// 3.10).
        /// </summary>
        public override VectorND QSO
        {
            get { return new VectorND(MaximumNormalThickness, MinimumNormalThickness); }
            set
            {
                MaximumNormalThickness = value[0];
                MinimumNormalThickness = value[1];
            }
        }
        double MinimumNormalThickness
        {
            get { return TGE; }
            set { TGE = value; }
        }
        double MaximumNormalThickness
        {
            get { return HGE; }
            set { HGE = value; }
        }

        /// <summary>
        /// Matches the two elements that QSO reads and writes.
        /// </summary>
        public override int RSO
        {
            get { return 2; }
        }
        /// <summary>
        /// Builds a new EMM from source, then calls YCXT once for each entry of JQXT.XYTT, in
        /// enumeration order.
        /// </summary>
        public override EMM HCL(EMM source)
        {
            var result = new EMM(source);
            foreach (var entry in JQXT.XYTT)
            {
                YCXT(result, entry.Key, entry.Value);
            }
            return result;
        }

        /// <summary>
        /// The upper allowance is the negated thickness reduction, and the lower allowance also
        /// subtracts the tolerance. For example, in NormalThickness with OFL 3.30, maximum 3.20 and
        /// minimum 3.10, the reduction is 0.10, the upper allowance -0.10, the tolerance 0.10 and
        /// the lower allowance -0.20.
        /// </summary>
        public override double IFL(ThicknessType thicknessType, ToleranceMeasurement measurement)
        {
            switch (measurement)
            {
                case ToleranceMeasurement.Nominal: return CFXT(thicknessType);
                case ToleranceMeasurement.Tolerance: return Tolerance(thicknessType);
                case ToleranceMeasurement.MaximumMetal: return MaximumMetal(thicknessType);
                case ToleranceMeasurement.MeanMetal: return MeanMetal(thicknessType);
                case ToleranceMeasurement.MinimumMetal: return MinimumMetal(thicknessType);
                case ToleranceMeasurement.AverageAllowance: return AverageAllowance(thicknessType);
                case ToleranceMeasurement.UpperAllowance: return -ThicknessReduction(thicknessType);
                case ToleranceMeasurement.LowerAllowance: return -ThicknessReduction(thicknessType) - Tolerance(thicknessType);
                case ToleranceMeasurement.MinimumThicknessReduction: return ThicknessReduction(thicknessType);
                default: throw JMV.EG(measurement);
            }
        }

        /// <summary>
        /// Gives nominal minus maximum metal, with both sides converted into the requested type.
        /// ProfileShiftCoefficient is the exception: it compares NFL directly with TCXT.VT of the
        /// maximum thickness, because OFL is itself derived from NFL.
        /// </summary>
        double ThicknessReduction(ThicknessType thicknessType)
        {
            var thickness = MaximumNormalThickness;
            switch (thicknessType)
            {
                case ThicknessType.NormalThickness: return OFL - thickness;
                case ThicknessType.ChordalSpan: return GFXT(OFL) - GFXT(thickness);
                case ThicknessType.OverBalls: return WCXT(OFL) - WCXT(thickness);
                case ThicknessType.TransverseThickness: return TCXT.RU(OFL) - TCXT.RU(thickness);
                case ThicknessType.ProfileShiftCoefficient: return NFL - TCXT.VT(thickness);
                case ThicknessType.ProfileShift: return ((EYM)TCXT).LT(OFL) - ((EYM)TCXT).LT(thickness);
                case ThicknessType.NormalThicknessAtDiameter: return DFXT(OFL) - DFXT(thickness);
                case ThicknessType.TransverseThicknessAtDiameter: return UFXT(OFL) - UFXT(thickness);
                default:throw JMV.EG(thicknessType);
            }
        }
        protected override void PFL(EMM data)
        {
            //Do Nothing
        }
        /// <summary>
        /// Found as maximum minus minimum after conversion, so its sign follows the direction of
        /// each converter.
        /// </summary>
        double Tolerance(ThicknessType thicknessType)
        {
            return MaximumMetal(thicknessType) - MinimumMetal(thicknessType);
        }
        /// <summary>
        /// Most types take the midpoint between the maximum and the converted tolerance.
        /// </summary>
        double MeanMetal(ThicknessType thicknessType)
        {
            var maximum = MaximumMetal(thicknessType);
            switch (thicknessType)
            {
                case ThicknessType.NormalThickness:
                case ThicknessType.ChordalSpan:
                case ThicknessType.TransverseThickness:
                case ThicknessType.ProfileShift:
                case ThicknessType.NormalThicknessAtDiameter:
                case ThicknessType.TransverseThicknessAtDiameter:
                case ThicknessType.ProfileShiftCoefficient:
                    return maximum - Tolerance(thicknessType)/2;
                case ThicknessType.OverBalls:
                    // For OverBalls, converts the maximum-metal ball value back to a normal
                    // thickness with TCXT.DG, using the QVB setting. It then subtracts half the
                    // normal thickness tolerance and converts the result back to OverBalls. The
                    // mean is therefore taken in normal thickness, not as the midpoint of the two
                    // ball dimensions.
                    var maximumThickness = TCXT.DG(maximum, CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(QVB));
                    var meanThickness = maximumThickness - Tolerance(ThicknessType.NormalThickness) / 2;
                    return WCXT(meanThickness);
                default:throw JMV.EG(thicknessType);
            }
        }
        /// <summary>
        /// Uses the same conversions as MaximumMetal but starts from MinimumNormalThickness.
        /// </summary>
        double MinimumMetal(ThicknessType thicknessType)
        {
            var thickness = MinimumNormalThickness;
            switch (thicknessType)
            {
                case ThicknessType.NormalThickness: return thickness;
                case ThicknessType.ChordalSpan: return GFXT(thickness);
                case ThicknessType.OverBalls: return WCXT(thickness);
                case ThicknessType.TransverseThickness: return TCXT.RU(thickness);
                case ThicknessType.ProfileShiftCoefficient: return TCXT.VT(thickness);
                case ThicknessType.ProfileShift: return ((EYM)TCXT).LT(thickness);
                case ThicknessType.NormalThicknessAtDiameter: return DFXT(thickness);
                case ThicknessType.TransverseThicknessAtDiameter: return UFXT(thickness);
                default: throw JMV.EG(thicknessType);
            }
        }

        double MaximumMetal(ThicknessType thicknessType)
        {
            var thickness = MaximumNormalThickness;
            switch (thicknessType)
            {
                case ThicknessType.NormalThickness: return thickness;
                case ThicknessType.ChordalSpan: return GFXT(thickness);
                case ThicknessType.OverBalls: return WCXT(thickness);
                case ThicknessType.TransverseThickness: return TCXT.RU(thickness);
                case ThicknessType.ProfileShiftCoefficient: return TCXT.VT(thickness);
                case ThicknessType.ProfileShift: return ((EYM)TCXT).LT(thickness);
                case ThicknessType.NormalThicknessAtDiameter: return DFXT(thickness);
                case ThicknessType.TransverseThicknessAtDiameter: return UFXT(thickness);
                default: throw JMV.EG(thicknessType);
            }
        }
        public override string TCL(ToleranceMeasurement measurement)
        {
            // When QFXT is set, the tolerance is shown as "Default" and not as a number. Every
            // other case goes to the base class.
            if (measurement == ToleranceMeasurement.Tolerance && QFXT)
                return "Default";
            return base.TCL(measurement);
        }
        protected override double OFL
        {
            // Read-only, because it is derived from NFL through TCXT.WT, and setting it throws.
            get { return this.TCXT.WT(NFL); }
            set { throw new NotSupportedException(); }
        }

        protected override double NFL
        {
            get
            {
                // A gear that is not a DZU has no mate, so it falls back to its own mean-metal
                // value.
                if (!(this.TCXT is DZU gear))
                {
                    var meanMetal = RCXT[ToleranceMeasurement.MeanMetal];
                    return CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(meanMetal);
                }
                var mate = gear.JSFT;
                // Takes the mate's mean metal minus this gear's mean metal and scales the
                // difference by UBO. For example, a mate mean of 3.25 and an own mean of 3.15 give
                // 0.10. With UBO equal to 2, the result is mate.WNJT.JOXT minus 0.05.
                var difference = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(mate.RCXT[ToleranceMeasurement.MeanMetal]) - CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(RCXT[ToleranceMeasurement.MeanMetal]);
                var result = CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(mate.WNJT.JOXT) - difference / ((EYM)TCXT).UBO;
                return result;
            }
            set { throw new NotSupportedException(); }
        }

        double AverageAllowance(ThicknessType thicknessType)
        {
            // A gear that is not a DZU reports an average allowance of zero.
            if (!(this.TCXT is DZU gear))
            {
                return 0;
            }
            var mate = gear.JSFT;
            // Passes the same thickness type to the mate's IFL and returns the mate's answer
            // unchanged.
            return mate.IFL(thicknessType, ToleranceMeasurement.AverageAllowance);
        }

    }
}
