/*
 * Models a gear material whose allowable stresses and S-N curves are picked from tables keyed by
 * an AGMAMaterialClasses value (BCMT) and an AGMAMaterialGrade (ZCMT). The class and grade,
 * together with RADG, KADG and the clipped core hardness HFMT, give the contact and bending stress
 * numbers JFV and EFV. When YFMT is set, the curves scale OJV and VJV instead. GCV and DCV
 * multiply that stress by fixed factors and by the overridable factors WCMT and YCMT to build
 * three-point curves. Setting the class to None copies the previous curves into QXMT and JXMT, and
 * the read-only and reportable property lists change with the class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Every setter that changes state calls OnChanged, and the getters below recompute from the
    /// class and grade on each read, so nothing derived is cached here.
    /// </summary>
    [Description("AGMA Cylindrical Gear Material")]
    public sealed class JHD : WHD
    {
        [BJV("MaterialGrade")]
        private AGMAMaterialGrade grade;
        [BJV("MaterialApplication")]
        private AGMAMaterialApplications application;
        /// <summary>
        /// Stored raw and clipped to GFMT only when read or written, so it can fall outside the
        /// current range after the class or grade changes.
        /// </summary>
        [BJV("CoreHardness")]
        private double coreHardness = 300;
        /// <summary>
        /// Starts as CarburisedAndHardened, so a new instance has JFV and EFV from the carburised
        /// table and three grades in SCMT.
        /// </summary>
        [BJV("MaterialClass")]
        private AGMAMaterialClasses materialClass = AGMAMaterialClasses.CarburisedAndHardened;
        [BJV("ContactStressCycleFactorAt1E10Cycles")]
        private Overridable<double> contactStressCycleFactorAt1E10Cycles = new Overridable<double>();
        [BJV("BendingStressCycleFactorAt1E10Cycles")]
        private Overridable<double> bendingStressCycleFactorAt1E10Cycles = new Overridable<double>();

        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        public JHD()
        {
        }

        /// <summary>
        /// Hands source to the base constructor; this body assigns none of the fields declared in
        /// this class.
        /// </summary>
        public JHD(JHD source)
            : base(source)
        {
        }

        /// <summary>
        /// True only when the class is None, the same case in which BCMT's setter fills QXMT and
        /// JXMT from the previous curves.
        /// </summary>
        public override bool YCV
        {
            get
            {
                return this.BCMT == AGMAMaterialClasses.None;
            }
        }

        public override bool BCV
        {
            get
            {
                return this.BCMT == AGMAMaterialClasses.None;
            }
        }

        /// <summary>
        /// Equal only if the base comparison passes and AGV.ET also matches this and other, with
        /// the two tolerances 1e-08 and 1e-07.
        /// </summary>
        public override bool AOO(XTW<YGW> other)
        {
            return base.AOO(other) && AGV.ET(this, other, null, 1e-08, 1e-07);
        }

        /// <summary>
        /// Chooses which calculated value WCMT and YCMT take: General selects the higher factors,
        /// and any other application selects the lower ones.
        /// </summary>
        [SFL("Material Application")]
        [Category("Miscellaneous")]
        public AGMAMaterialApplications LCMT
        {
            get
            {
                return this.application;
            }
            set
            {
                this.application = value;
                this.OnChanged();
            }
        }

        /// <summary>
        /// Contact stress factor applied at the 1e10-cycle point of GCV.
        /// </summary>
        [SFL("Stress Cycle Factor at 1E10 Cycles (Contact)", MeasurementType.UnitlessRatio)]
        [Category("S-N Curve")]
        [Description("Defines the slope of the SN curve at high number of cycles as defined by the shaded area in Figure 17 of AGMA 2101-D04. If set to 'From Material Application' the upper boundary of the area is used for a general application while the lower boundary is used for a critical application.")]
        public Overridable<double> WCMT
        {
            get
            {
                // Refreshed on every read, so a change to LCMT shows up the next time the factor
                // is read, with no need for the setter to run.
                this.contactStressCycleFactorAt1E10Cycles.SetCalculatedValue((this.LCMT == AGMAMaterialApplications.General ? 0.853 : 0.679), "From Material Application");
                return this.contactStressCycleFactorAt1E10Cycles;
            }
            set
            {
                // The range check and assignment run only when TRGT returns true for the incoming
                // and current values; otherwise the setter leaves the field alone and raises no
                // change.
                if (OverridableBase<double>.TRGT(value, this.contactStressCycleFactorAt1E10Cycles))
                {
                    // Accepts 0 through 1 inclusive. The upper bound matches the 1.0 factor at the
                    // 1e7 point in GCV, so the 1e10 point is never above it.
                    if (OverridableBase<double>.TGUG(value) < 0.0 || OverridableBase<double>.TGUG(value) > 1.0)
                        throw new InvalidEnumArgumentException("Value for Stress Cycle Factor at 1E10 Cycles (Contact) should be greater than 0 and less than 1");
                    this.contactStressCycleFactorAt1E10Cycles = value;
                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// Bending stress factor applied at the 1e10-cycle point of DCV.
        /// </summary>
        [SFL("Stress Cycle Factor at 1E10 Cycles (Bending)", MeasurementType.UnitlessRatio)]
        [Category("S-N Curve")]
        [Description("Defines the slope of the SN curve at high number of cycles as defined by the shaded area in Figure 18 of AGMA 2101-D04. If set to 'From Material Application' the upper boundary of the area is used for a general application while the lower boundary is used for a critical application.")]
        public Overridable<double> YCMT
        {
            get
            {
                // Like WCMT, recomputed from LCMT on each read: 0.9 for General, 0.8 for any other
                // application.
                this.bendingStressCycleFactorAt1E10Cycles.SetCalculatedValue((this.LCMT == AGMAMaterialApplications.General ? 0.9 : 0.8), "From Material Application");
                return this.bendingStressCycleFactorAt1E10Cycles;
            }
            set
            {
                if (OverridableBase<double>.TRGT(value, this.bendingStressCycleFactorAt1E10Cycles))
                {
                    // Allows up to 1.04, the same factor DCV uses at its 3e6 point, so the 1e10
                    // point never ends above that point.
                    if (OverridableBase<double>.TGUG(value) < 0.0 || OverridableBase<double>.TGUG(value) > 1.04)
                        throw new InvalidEnumArgumentException("Value for Stress Cycle Factor at 1E10 Cycles (Bending) should be greater than 0 and less than 1.04");
                    this.bendingStressCycleFactorAt1E10Cycles = value;
                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// The key for nearly every table in this class: JFV, EFV, GFMT, TCV, SCMT and the property
        /// lists all switch on it.
        /// </summary>
        [SFL("Material Class")]
        [Category("Miscellaneous")]
        public AGMAMaterialClasses BCMT
        {
            get
            {
                return this.materialClass;
            }
            set
            {
                // Setting the current value again does nothing and raises no change.
                if (this.materialClass != value)
                {
                    // Both curves are read before the assignment, so the copies made below come
                    // from their values under the previous class.
                    XIP previousCurve = this.EXMT;
                    XIP previousOtherCurve = this.MXMT;
                    this.materialClass = value;
                    if (this.materialClass == AGMAMaterialClasses.None)
                    {
                        // Only an empty curve, with no UPDG points, is replaced, so existing
                        // points in QXMT or JXMT are kept when switching to None.
                        if (this.QXMT.UPDG.Count == 0)
                            this.QXMT = previousCurve.AFL();
                        if (this.JXMT.UPDG.Count == 0)
                            this.JXMT = previousOtherCurve.AFL();
                    }
                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// The grade stored here is not checked against SCMT, so a Grade3 can remain after
        /// switching to a class that lists only two grades.
        /// </summary>
        [SFL("Grade")]
        [Category("Miscellaneous")]
        public AGMAMaterialGrade ZCMT
        {
            get
            {
                return this.grade;
            }
            set
            {
                if (this.grade != value)
                {
                    this.grade = value;
                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// Returns a new array on each read: two grades for the through-hardened, flame or
        /// induction and nitrided-through-hardened or Nitralloy classes, and three for any other
        /// class, None and the irons included.
        /// </summary>
        public AGMAMaterialGrade[] SCMT
        {
            get
            {
                switch (this.BCMT)
                {
                    case AGMAMaterialClasses.ThroughHardened:
                    case AGMAMaterialClasses.FlameOrInductionHardenedTypeA:
                    case AGMAMaterialClasses.FlameOrInductionHardenedTypeB:
                    case AGMAMaterialClasses.NitridedThroughHardened:
                    case AGMAMaterialClasses.Nitralloy135M:
                    case AGMAMaterialClasses.Nitralloy135MHighCaseHardness:
                        return new AGMAMaterialGrade[2]
                        {
              AGMAMaterialGrade.Grade1,
              AGMAMaterialGrade.Grade2
                        };
                    default:
                        return new AGMAMaterialGrade[3]
                        {
              AGMAMaterialGrade.Grade1,
              AGMAMaterialGrade.Grade2,
              AGMAMaterialGrade.Grade3
                        };
                }
            }
        }

        /// <summary>
        /// Both the getter and the setter clip to GFMT. For example, with NitridedChromeSteel
        /// (range 300 to 338), a value of 350 is stored and read back as 338.
        /// </summary>
        [SFL("Core Hardness (HB)", MeasurementType.UnitlessRatio)]
        [Category("Hardness")]
        public double HFMT
        {
            get
            {
                // Clipping on read as well keeps the result inside the range even when the class
                // or grade changed after the value was stored.
                return this.GFMT.Clip(this.coreHardness);
            }
            set
            {
                this.coreHardness = this.GFMT.Clip(value);
                this.OnChanged();
            }
        }

        public double TFMT
        {
            get
            {
                // Converts the clipped Brinell core hardness to Rockwell C through IAP.KT.
                return IAP.KT(HardnessType.Brinell, HardnessType.RockwellC, this.HFMT);
            }
        }

        /// <summary>
        /// Gives fixed ranges only for the nitrided classes named here. Nitralloy with a grade
        /// other than 1 or 2, and every other class, fall through to a range built from IAP.MT.
        /// </summary>
        public DoubleRange GFMT
        {
            get
            {
                if (this.BCMT == AGMAMaterialClasses.NitridedThroughHardened)
                    return new DoubleRange(270.0, 340.0);
                // Grade 2 raises the lower limit from 270 to 272; the upper limit stays at 340.
                if (this.BCMT == AGMAMaterialClasses.Nitralloy135M || this.BCMT == AGMAMaterialClasses.Nitralloy135MHighCaseHardness)
                {
                    if (this.ZCMT == AGMAMaterialGrade.Grade1)
                        return new DoubleRange(270.0, 340.0);
                    if (this.ZCMT == AGMAMaterialGrade.Grade2)
                        return new DoubleRange(272.0, 340.0);
                }
                else if (this.BCMT == AGMAMaterialClasses.NitridedChromeSteel)
                    return new DoubleRange(300.0, 338.0);
                return new DoubleRange(IAP.MT);
            }
        }

        /// <summary>
        /// Contact allowable stress number that GCV scales when YFMT is false. For ThroughHardened
        /// Grade1 with RADG at 300, it gives 2220000 × 300 + 200000000 = 866000000.
        /// </summary>
        protected override double JFV
        {
            get
            {
                if (this.BCMT == AGMAMaterialClasses.ThroughHardened && this.ZCMT == AGMAMaterialGrade.Grade1)
                    return 2220000.0 * this.RADG + 200000000.0;
                if (this.BCMT == AGMAMaterialClasses.ThroughHardened && this.ZCMT == AGMAMaterialGrade.Grade2)
                    return 2410000.0 * this.RADG + 237000000.0;
                // The KADG ≥ 54 band is tested before the ≥ 50 band, so a value of 56 takes the
                // first band and a value of 52 takes the second.
                if ((this.BCMT == AGMAMaterialClasses.FlameOrInductionHardenedTypeA || this.BCMT == AGMAMaterialClasses.FlameOrInductionHardenedTypeB) && this.KADG >= 54.0)
                {
                    // A grade with no case here leaves the switch and skips the rest of the
                    // else-if chain, reaching the iron checks below and then 0.
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 1205000000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 1345000000.0;
                    }
                }
                else if ((this.BCMT == AGMAMaterialClasses.FlameOrInductionHardenedTypeA || this.BCMT == AGMAMaterialClasses.FlameOrInductionHardenedTypeB) && this.KADG >= 50.0)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 1170000000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 1310000000.0;
                    }
                }
                else if (this.BCMT == AGMAMaterialClasses.CarburisedAndHardened)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 1240000000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 1550000000.0;
                        case AGMAMaterialGrade.Grade3:
                            return 1895000000.0;
                    }
                }
                else if (this.BCMT == AGMAMaterialClasses.NitridedThroughHardened && this.KADG >= 48.0)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 1070000000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 1160000000.0;
                        case AGMAMaterialGrade.Grade3:
                            return 1240000000.0;
                    }
                }
                else if (this.BCMT == AGMAMaterialClasses.NitridedThroughHardened && this.KADG >= 46.0)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 1035000000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 1125000000.0;
                        case AGMAMaterialGrade.Grade3:
                            return 1205000000.0;
                    }
                }
                else if (this.BCMT == AGMAMaterialClasses.NitridedChromeSteel && this.KADG >= 60.0)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 1215000000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 1350000000.0;
                        case AGMAMaterialGrade.Grade3:
                            return 1490000000.0;
                    }
                }
                else if (this.BCMT == AGMAMaterialClasses.NitridedChromeSteel && this.KADG >= 54.0)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 1070000000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 1185000000.0;
                        case AGMAMaterialGrade.Grade3:
                            return 1305000000.0;
                    }
                }
                else if (this.BCMT == AGMAMaterialClasses.Nitralloy135M)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 1170000000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 1260000000.0;
                        case AGMAMaterialGrade.Grade3:
                            return 1345000000.0;
                    }
                }
                else if (this.BCMT == AGMAMaterialClasses.Nitralloy135MHighCaseHardness)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 1185000000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 1300000000.0;
                        case AGMAMaterialGrade.Grade3:
                            return 1415000000.0;
                    }
                }
                // The grey and ductile iron checks sit outside the else-if chain and ignore the
                // grade. None, or any case not matched, ends at 0.
                if (this.BCMT == AGMAMaterialClasses.GreyIronClass20)
                    return 345000000.0;
                if (this.BCMT == AGMAMaterialClasses.GreyIronClass30)
                    return 450000000.0;
                if (this.BCMT == AGMAMaterialClasses.GreyIronClass40)
                    return 520000000.0;
                if (this.BCMT == AGMAMaterialClasses.DuctileIron60_40_18)
                    return 530000000.0;
                if (this.BCMT == AGMAMaterialClasses.DuctileIron80_55_06)
                    return 530000000.0;
                if (this.BCMT == AGMAMaterialClasses.DuctileIron100_70_03)
                    return 635000000.0;
                if (this.BCMT == AGMAMaterialClasses.DuctileIron120_90_02)
                    return 710000000.0;
                return 0.0;
            }
        }

        /// <summary>
        /// Bending allowable stress number that DCV scales when YFMT is false. It follows the same
        /// class-then-grade lookup as JFV, but has no KADG bands.
        /// </summary>
        protected override double EFV
        {
            get
            {
                // Linear in RADG. For Grade2 with RADG at 300, it gives 703000 × 300 + 113000000 =
                // 323900000.
                if (this.BCMT == AGMAMaterialClasses.ThroughHardened && this.ZCMT == AGMAMaterialGrade.Grade1)
                    return 533000.0 * this.RADG + 88300000.0;
                if (this.BCMT == AGMAMaterialClasses.ThroughHardened && this.ZCMT == AGMAMaterialGrade.Grade2)
                    return 703000.0 * this.RADG + 113000000.0;
                if (this.BCMT == AGMAMaterialClasses.FlameOrInductionHardenedTypeA)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 310000000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 380000000.0;
                    }
                }
                else if (this.BCMT == AGMAMaterialClasses.FlameOrInductionHardenedTypeB)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                        case AGMAMaterialGrade.Grade2:
                            return 150000000.0;
                    }
                }
                else if (this.BCMT == AGMAMaterialClasses.CarburisedAndHardened)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 380000000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 450000000.0;
                        case AGMAMaterialGrade.Grade3:
                            return 515000000.0;
                    }
                }
                else if (this.BCMT == AGMAMaterialClasses.NitridedThroughHardened)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 568000.0 * this.HFMT + 83800000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 749000.0 * this.HFMT + 110000000.0;
                    }
                }
                else if (this.BCMT == AGMAMaterialClasses.NitridedChromeSteel)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            // The three grades share one slope and differ only in offset. With
                            // HFMT at 300, Grade1 gives 725500 × 300 + 63980000 = 281630000.
                            return 725500.0 * this.HFMT + 63980000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 725500.0 * this.HFMT + 153630000.0;
                        case AGMAMaterialGrade.Grade3:
                            return 725500.0 * this.HFMT + 201910000.0;
                    }
                }
                else if (this.BCMT == AGMAMaterialClasses.Nitralloy135M || this.BCMT == AGMAMaterialClasses.Nitralloy135MHighCaseHardness)
                {
                    switch (this.ZCMT)
                    {
                        case AGMAMaterialGrade.Grade1:
                            return 594000.0 * this.HFMT + 87760000.0;
                        case AGMAMaterialGrade.Grade2:
                            return 784800.0 * this.HFMT + 114810000.0;
                    }
                }
                if (this.BCMT == AGMAMaterialClasses.GreyIronClass20)
                    return 34500000.0;
                if (this.BCMT == AGMAMaterialClasses.GreyIronClass30)
                    return 59000000.0;
                if (this.BCMT == AGMAMaterialClasses.GreyIronClass40)
                    return 90000000.0;
                if (this.BCMT == AGMAMaterialClasses.DuctileIron60_40_18)
                    return 150000000.0;
                if (this.BCMT == AGMAMaterialClasses.DuctileIron80_55_06)
                    return 150000000.0;
                if (this.BCMT == AGMAMaterialClasses.DuctileIron100_70_03)
                    return 185000000.0;
                if (this.BCMT == AGMAMaterialClasses.DuctileIron120_90_02)
                    return 215000000.0;
                return 0.0;
            }
        }

        /// <summary>
        /// True for the four nitrided classes; GCV and DCV use it to pick the factor at their
        /// first, low-cycle point.
        /// </summary>
        public override bool GFV
        {
            get
            {
                switch (this.BCMT)
                {
                    case AGMAMaterialClasses.NitridedThroughHardened:
                    case AGMAMaterialClasses.NitridedChromeSteel:
                    case AGMAMaterialClasses.Nitralloy135M:
                    case AGMAMaterialClasses.Nitralloy135MHighCaseHardness:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Builds the contact S-N curve from three points at 1e4, 1e7 and 1e10 cycles, taking the
        /// user value OJV when YFMT is true and the table value JFV otherwise.
        /// </summary>
        public override XIP GCV
        {
            get
            {
                TBP curvePoints = new TBP();
                double y;
                if (this.YFMT)
                    y = this.OJV;
                else
                    y = this.JFV;
                // For example, with y at 1e9 and a class that is not nitrided, the points are
                // 1.472e9, 1e9, and then WCMT times 1e9 (0.853e9 for a General application).
                if (this.GFV)
                    curvePoints.BT(10000.0, 1.1 * y);
                else
                    curvePoints.BT(10000.0, 1.472 * y);
                curvePoints.BT(10000000.0, y);
                // Reading WCMT here also refreshes its calculated value from LCMT first.
                curvePoints.BT(10000000000.0, OverridableBase<double>.TGUG(this.WCMT) * y);
                return new XIP(curvePoints);
            }
        }

        /// <summary>
        /// Builds the bending S-N curve from points at 1e3, 3e6 and 1e10 cycles, using VJV when
        /// YFMT is true and EFV otherwise.
        /// </summary>
        public override XIP DCV
        {
            get
            {
                TBP curvePoints = new TBP();
                double y;
                if (this.YFMT)
                    y = this.VJV;
                else
                    y = this.EFV;
                // The order matters: nitrided classes take 2.0 whatever their RADG, then the
                // case-hardened classes take 2.7, and only the rest use the RADG bands, tested
                // highest first. RADG at 300 gives 2.4; at 200 it gives 1.6.
                if (this.GFV)
                    curvePoints.BT(1000.0, 2.0 * y);
                else if (this.BCMT == AGMAMaterialClasses.CarburisedAndHardened || this.BCMT == AGMAMaterialClasses.FlameOrInductionHardenedTypeA || this.BCMT == AGMAMaterialClasses.FlameOrInductionHardenedTypeB)
                    curvePoints.BT(1000.0, 2.7 * y);
                else if (this.RADG >= 400.0)
                    curvePoints.BT(1000.0, 3.4 * y);
                else if (this.RADG >= 250.0)
                    curvePoints.BT(1000.0, 2.4 * y);
                else
                    curvePoints.BT(1000.0, 1.6 * y);
                curvePoints.BT(3000000.0, 1.04 * y);
                curvePoints.BT(10000000000.0, OverridableBase<double>.TGUG(this.YCMT) * y);
                return new XIP(curvePoints);
            }
        }

        /// <summary>
        /// Surface hardness range expressed in Rockwell B; every bound is converted from a Brinell
        /// or Rockwell C figure through IAP.KT.
        /// </summary>
        public override DoubleRange TCV
        {
            get
            {
                switch (this.BCMT)
                {
                    case AGMAMaterialClasses.ThroughHardened:
                        return new DoubleRange(IAP.KT(HardnessType.Brinell, HardnessType.RockwellB, 185.0), IAP.KT(HardnessType.Brinell, HardnessType.RockwellB, 410.0));
                    case AGMAMaterialClasses.FlameOrInductionHardenedTypeA:
                    case AGMAMaterialClasses.FlameOrInductionHardenedTypeB:
                        if (this.ZCMT == AGMAMaterialGrade.Grade1)
                            return new DoubleRange(IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 50.0), IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 65.0));
                        if (this.ZCMT == AGMAMaterialGrade.Grade2)
                            return new DoubleRange(IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 54.0), IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 65.0));
                        // A flame or induction grade other than 1 or 2 breaks out to the default
                        // range built from IAP.UT, as do None and the irons.
                        break;
                    case AGMAMaterialClasses.CarburisedAndHardened:
                        if (this.ZCMT == AGMAMaterialGrade.Grade1)
                            return new DoubleRange(IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 55.0), IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 64.0));
                        // Any carburised grade other than Grade1 gets the narrower 58 to 64
                        // Rockwell C range.
                        return new DoubleRange(IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 58.0), IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 64.0));
                    case AGMAMaterialClasses.NitridedThroughHardened:
                        return new DoubleRange(IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 46.0), IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 65.0));
                    case AGMAMaterialClasses.NitridedChromeSteel:
                        return new DoubleRange(IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 54.0), IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 65.0));
                    case AGMAMaterialClasses.Nitralloy135M:
                    case AGMAMaterialClasses.Nitralloy135MHighCaseHardness:
                        return new DoubleRange(IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 60.0), IAP.KT(HardnessType.RockwellC, HardnessType.RockwellB, 65.0));
                }
                return new DoubleRange(IAP.UT);
            }
        }

        /// <summary>
        /// Forwards both accessors to the base; the override exists only to attach the label,
        /// description and category shown above.
        /// </summary>
        [SFL("Allowable Stress Number (Bending)", "&sigma;<sub>FE</sub>", MeasurementType.Stress)]
        [Description("Modified by the Stress Cycle Factor, Y_N, to calculate the reference stress at 3*10^6 cycles for AGMA. This property can only be specified when 'Specify Allowable Stress Numbers?' is selected.")]
        [Category("S-N Curve")]
        public override double VJV
        {
            get
            {
                return base.VJV;
            }
            set
            {
                base.VJV = value;
            }
        }

        /// <summary>
        /// Yields the base entries first, then adds this class's own. Each lambda captures this, so
        /// the result reflects the class and flags at the time of enumeration.
        /// </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (System.Linq.Expressions.Expression<GXL> x in base.readOnlyProperties)
                    yield return x;
                // With class None all three stress entries are read-only. Otherwise OFMT and VFMT
                // decide them separately: OFMT controls KGUT and VJV, and VFMT controls OJV.
                if (this.BCMT == AGMAMaterialClasses.None)
                {
                    yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.KGUT);
                    yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.VJV);
                    yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.OJV);
                }
                else
                {
                    if (!this.OFMT)
                    {
                        yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.KGUT);
                        yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.VJV);
                    }
                    if (!this.VFMT)
                        yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.OJV);
                }
            }
        }

        /// <summary>
        /// Lists properties that should not be reported for the current state, starting with the
        /// base entries.
        /// </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (System.Linq.Expressions.Expression<GXL> x in base.invalidReportableProperties)
                    yield return x;
                // Core hardness is flagged for every class outside the nitrided family, which
                // matches EFV reading HFMT only for those classes.
                if (!(this.BCMT == AGMAMaterialClasses.Nitralloy135M || this.BCMT == AGMAMaterialClasses.Nitralloy135MHighCaseHardness || this.BCMT == AGMAMaterialClasses.NitridedThroughHardened || this.BCMT == AGMAMaterialClasses.NitridedChromeSteel))
                    yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.HFMT);
                // Without a class, the application, the factor overrides and the specify flags
                // have no table to act on, so they are flagged.
                if (this.BCMT == AGMAMaterialClasses.None)
                {
                    yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.VFMT);
                    yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.OFMT);
                    yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.LCMT);
                    yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.WCMT);
                    yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.YCMT);
                }
                if (!WOL.CT(UVL.NJM))
                    yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.NFMT);
                // VCV is flagged whatever the class.
                yield return (System.Linq.Expressions.Expression<GXL>)(() => (object)this.VCV);
            }
        }

        /// <summary>
        /// Linear scan comparing BCMT with each entry; returns false for an empty array.
        /// </summary>
        private bool IsMaterialClassOneOf(params AGMAMaterialClasses[] materialClasses)
        {
            foreach (AGMAMaterialClasses agmaMaterialClasses in materialClasses)
            {
                if (this.BCMT == agmaMaterialClasses)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for six classes: carburised, both flame or induction types, both Nitralloy variants
        /// and nitrided chrome steel.
        /// </summary>
        public override bool UFV
        {
            get
            {
                List<AGMAMaterialClasses> agmaMaterialClassesList = new List<AGMAMaterialClasses>(new AGMAMaterialClasses[]
                {
          AGMAMaterialClasses.CarburisedAndHardened,
          AGMAMaterialClasses.FlameOrInductionHardenedTypeA,
          AGMAMaterialClasses.FlameOrInductionHardenedTypeB,
          AGMAMaterialClasses.Nitralloy135M,
          AGMAMaterialClasses.Nitralloy135MHighCaseHardness,
          AGMAMaterialClasses.NitridedChromeSteel
                });
                return IsMaterialClassOneOf(agmaMaterialClassesList.ToArray());
            }
        }

        /// <summary>
        /// True only for ThroughHardened and NitridedThroughHardened.
        /// </summary>
        public override bool MFV
        {
            get
            {
                List<AGMAMaterialClasses> agmaMaterialClassesList = new List<AGMAMaterialClasses>(new AGMAMaterialClasses[2]
                {
          AGMAMaterialClasses.ThroughHardened,
          AGMAMaterialClasses.NitridedThroughHardened
                });
                return IsMaterialClassOneOf(agmaMaterialClassesList.ToArray());
            }
        }

        public override bool HFV
        {
            get
            {
                return this.BCMT == AGMAMaterialClasses.CarburisedAndHardened;
            }
        }

        public override bool TFV
        {
            get
            {
                return false;
            }
        }

        protected override double WCV
        {
            get
            {
                return 1.0;
            }
        }

        /// <summary>
        /// Throws ArgumentException for any failure mode not in GIP.KLRT. Otherwise it gets a curve
        /// from SGV with both extra arguments at 1.0 and returns the UPDG entry at index AWY − 2.
        /// </summary>
        public override double ECV(FailureModes failureMode)
        {
            if (!GIP.KLRT.Contains(failureMode))
                throw new ArgumentException("Invalid failure mode for metal gears.");
            XIP xip = this.SGV(failureMode, 1.0, 1.0);
            return xip.UPDG.RPUG(xip.AWY - 2);
        }
    }
}
