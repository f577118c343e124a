/*
 * Models a gear shaper cutter on top of CWD. It stores addendum and dedendum factors, an edge
 * shape (single circle or Catmull-Rom spline), protuberance and semi-topping inputs, and derives
 * the diameters from them. Most design results come from the YBD built from the shaper itself and
 * read through KNJT. On a spline edge with protuberance, changes to edge inputs refit the tip
 * control distance by root search until the design's protuberance equals OPV. ENV sizes the shaper
 * and chooses its tooth count from a gear and tool data. DOV derives a virtual spur counterpart,
 * and FNV checks a shaper against a gear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.Geometry.TwoD.Curves;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;
using Hand = CALLEMEX.Gears.Hand;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Shaper")]
    public sealed class YYD : CWD
    {
        #region 构造函数
        /// <summary>
        /// Field initialisers still supply every default listed below when this constructor runs.
        /// </summary>
        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        public YYD()
        {
        }
        // The shaper's own saved inputs (addendum and dedendum factors, edge, protuberance...) are copied as
        // well as the cutter base's, and the thickness specification taken over by the base is solved for them.
        public YYD(YYD P) : base(P)
        {
            PropertyCopier.SetProperties(this, P);
            AEJT.ReSolve();
        }

        // Takes over the whole saved state of the shaper P, its tooth thickness specification too, as the
        // copy constructor does (KUL.UT writes the [BJV] members only, and CWD writes the specification in YGO).
        public void GOO(YYD P)
        {
            KUL.UT(this, P);
            AEJT.HFL(P.AEJT.SCL());
        }

        private const string StorageOnlyDescription = "This parameter is not used in cutter simulation and should be only used for storage.";
        private const string StorageCategory = "Cutter Storage Parameters";
        private static readonly TranslatableString0Parameters ShaperName = "Shaper";
        private static readonly TranslatableString0Parameters ProtuberanceNotProduced = "Shaper has not produced the desired protuberance. Please check shaper design.";
        public const string EAU = "This is the height below the tip at which the protuberance blade starts.";

        /// <summary>
        /// FNV reports this for an internal gear whose tooth count RBO is no greater than SYO; {0}
        /// takes the name passed to FNV as GT.
        /// </summary>
        [ParameterDescription("gear name")]
        public static readonly TranslatableString1Parameter LAU = "Selected cutter of {0} is not compatible (For internal gears, the number of teeth on the shaper must not be greater than the number of teeth on the gear.)";

        /// <summary>
        /// FNV reports this when the CGM.YT values of shaper and gear differ by more than the PAJT
        /// tolerance.
        /// </summary>
        [ParameterDescription("gear name")]
        public static readonly TranslatableString1Parameter WAU = "Selected cutter of {0} is not compatible the base helix angle of the shaper and gear must match.";

        [BinaryJsonValue("SemiPAngle")]
        private double semiToppingPressureAngle;

        [BinaryJsonValue("HasSemitoppingBlade")]
        private bool hasSemiToppingBlade;

        [BinaryJsonValue("HeightAtSemitoppingThickness")]
        private double semiToppingMeasurementDiameter;

        [BinaryJsonValue("SemitoppingThickness")]
        private double semiToppingThickness;

        /// <summary>
        /// Backs YTB. ENV writes each candidate diameter here and reads it back while choosing SYO.
        /// </summary>
        [BinaryJsonValue("NominalDiameter")]
        private double nominalDiameter = 0.1;

        /// <summary>
        /// With the defaults 1.25 and 1 and a zero AEJT.WNJT.ROXT, HWO is YDL + 2.5 UBO and TWO is
        /// YDL - 2 UBO.
        /// </summary>
        [BinaryJsonValue("NominalAddendumFactor")]
        private double nominalAddendumFactor = 1.25;

        [BinaryJsonValue("NominalDedendumFactor")]
        private double nominalDedendumFactor = 1;

        /// <summary>
        /// Read through YPJT, which passes DefaultSemiToppingStartRadius to WYRG on every read
        /// before returning this object.
        /// </summary>
        [BinaryJsonValue("SemitoppingStartRadius")]
        private OverridableDynamic<double> semiToppingStartRadius = new OverridableDynamic<double>();

        /// <summary>
        /// Angles are held in radians: 5 degrees here, 6 for the flank angle below.
        /// </summary>
        [BinaryJsonValue("CircleBladeRakeAngle")]
        private double circleBladeRakeAngle = UnitConversions.ToRadians(5);

        [BinaryJsonValue("CircleBladeFlankAngle")]
        private double circleBladeFlankAngle = UnitConversions.ToRadians(6);

        [BinaryJsonValue("ShaperEdgeType")]
        private ShaperEdgeTypes shaperEdgeType;

        [BinaryJsonValue("TipThickness")]
        private double tipThickness;

        [BinaryJsonValue("TipControlDistance")]
        private double tipControlDistance;

        [BinaryJsonValue("BladeControlDistance")]
        private double bladeControlDistance;

        /// <summary>
        /// Saved data is matched by these keys. "EdgeHeight" belongs to the protuberance height and
        /// "EdgHeight" to the edge height below, so swapping either would load older values into
        /// the wrong field.
        /// </summary>
        [BinaryJsonValue("EdgeHeight")]
        private double protuberanceHeight;

        [BinaryJsonValue("Protuberance")]
        private double protuberance;

        [BinaryJsonValue("ProtuberanceAngle")]
        private double protuberanceAngle;

        [BinaryJsonValue("HasProtuberance")]
        private bool hasProtuberance;

        [BinaryJsonValue("EdgHeight")]
        private double edgeHeight;

        [BinaryJsonValue("UseMaximumEdgeRadius")]
        private bool useMaximumEdgeRadius;

        #endregion

        #region 公有属性

        [Description(StorageOnlyDescription)]
        [Category(StorageCategory)]
        [MetadataProperty("Nominal Diameter", MeasurementType.MeasuredLength)]
        public double YTB
        {
            get => nominalDiameter;
            set { nominalDiameter = value; OnChanged(); }
        }

        [MetadataProperty("Nominal Addendum", "h<sub>a0</sub>", MeasurementType.MeasuredLength)]
        public double MPJT
        {
            // A length is the factor times UBO, so UBO must be nonzero for the setter. Example:
            // factor 1.25 with UBO 0.004 reads 0.005.
            get => EPJT * UBO;
            set { EPJT = value / UBO; OnChanged(); }
        }

        [MetadataProperty("Nominal Addendum Factor", MeasurementType.NoMeasurement)]
        public double EPJT
        {
            get => nominalAddendumFactor;
            // Zero is accepted. Because MPJT and HWO write through this setter, a negative result
            // from either of them throws here as well.
            set { if (value < 0) throw new InvalidOperationException("Nominal addendum factor for shaper must not be less than zero."); nominalAddendumFactor = value; OnChanged(); }
        }

        [MetadataProperty("Nominal Dedendum", "h<sub>f0</sub>", MeasurementType.MeasuredLength)]
        public double HCJT
        {
            get => JPJT * UBO;
            set { JPJT = value / UBO; OnChanged(); }
        }

        [MetadataProperty("Nominal Dedendum Factor", MeasurementType.NoMeasurement)]
        public double JPJT
        {
            get => nominalDedendumFactor;
            set { nominalDedendumFactor = value; OnChanged(); }
        }

        public double QPJT
        {
            // Reads and writes the base value directly, bypassing the override below. It therefore
            // gives the stored edge radius even while UCJT makes KPV report the design's maximum.
            get => base.KPV;
            set { base.KPV = value; OnChanged(); }
        }

        [MetadataProperty("Use Maximum Edge Radius?")]
        [Category("Edge Design Parameters")]
        public bool UCJT
        {
            get => useMaximumEdgeRadius;
            set { useMaximumEdgeRadius = value; OnChanged(); }
        }

        [Description("The edge radius of the cutter tip which when roughing, determines the gear root fillet shape.")]
        [MetadataProperty("Edge Radius", "&rho;<sub>0</sub>", MeasurementType.MeasuredLength)]
        [Category("Edge Design Parameters")]
        public override double KPV
        {
            // While UCJT is set, the design's HBJT is reported and any value written is only kept
            // in the base. That stored value shows again once UCJT is cleared.
            get => UCJT ? KNJT.HBJT : base.KPV;
            set => base.KPV = value;
        }

        [MetadataProperty("Has Protuberance?")]
        [Category("Edge Design Parameters")]
        public bool NPV
        {
            get => hasProtuberance;
            set
            {
                // Writing the same value does nothing. Only turning protuberance on for a spline
                // edge refits; turning it off leaves MIJT as it was.
                if (hasProtuberance != value)
                {
                    hasProtuberance = value;
                    Cache.AT();
                    if (IPJT == ShaperEdgeTypes.CatmullRomSpline && hasProtuberance)
                    {
                        Cache.AT();
                        FitTipControlDistance();
                    }
                    OnChanged();
                }
            }
        }

        [Description("This is the greatest distance the protuberance and fillet section project from the involute plane of the blade face.")]
        [Category("Edge Design Parameters")]
        [MetadataProperty("Protuberance", "&sigma;<sub>P</sub>", MeasurementType.MeasuredLength)]
        public double OPV
        {
            get => protuberance;
            set
            {
                // Negative and NaN values throw, while zero passes this check.
                if (value < 0 || double.IsNaN(value)) throw new ArgumentOutOfRangeException("Protuberance", "Protuberance value must be greater than zero: ");
                if (protuberance != value)
                {
                    // The USJT maximum of the design applies only to non-spline edges; a spline
                    // edge may take any non-negative value.
                    if (IPJT != ShaperEdgeTypes.CatmullRomSpline && value > KNJT.USJT) throw new ArgumentOutOfRangeException("Protuberance", "Protuberance value must be less than the maximum (" + KNJT.USJT + "): ");
                    protuberance = value;
                    // Writes the field directly, so the NPV setter's Cache.AT call is not made
                    // here. A zero value leaves the flag as it was.
                    if (protuberance > 0) hasProtuberance = true;
                    if (IPJT == ShaperEdgeTypes.CatmullRomSpline && hasProtuberance)
                    {
                        FitTipControlDistance();
                    }
                    OnChanged();
                }
            }
        }

        [Description("This is the angle in the normal section between the tangent of the last point of the main flank and the protuberance blade.")]
        [MetadataProperty("Protuberance Angle", MeasurementType.Angle)]
        [Category("Edge Design Parameters")]
        public double RPJT
        {
            get => protuberanceAngle;
            set
            {
                // Ignored without error unless the edge is a spline. When it is, the refit runs
                // whether or not protuberance is on.
                if (IPJT != ShaperEdgeTypes.CatmullRomSpline) return;
                protuberanceAngle = value;
                FitTipControlDistance();
                OnChanged();
            }
        }

        [Description("Field for verification of protuberance.")]
        [MetadataProperty("Actual Protuberance", MeasurementType.MeasuredLength)]
        [Category("Edge Design Parameters")]
        public double KPJT => KNJT.KPJT;

        [MetadataProperty("Has Semi-Topping Blade?", MeasurementType.NoMeasurement)]
        public bool CPJT
        {
            get => hasSemiToppingBlade;
            set
            {
                if (hasSemiToppingBlade != value)
                {
                    hasSemiToppingBlade = value;
                    if (hasSemiToppingBlade)
                    {
                        // A pressure angle below JBO is raised to the larger of JBO + 10 degrees
                        // and 45 degrees. Example: JBO 20 gives 45, and JBO 40 gives 50.
                        if (semiToppingPressureAngle < JBO) semiToppingPressureAngle = Math.Max(JBO + UnitConversions.ToRadians(10), UnitConversions.ToRadians(45));
                        // When either stored measurement is missing, both are seeded at a radius
                        // r, taken as the larger of the root radius and the stored start radius.
                        // The diameter comes from the design's NWJT at r and the thickness from
                        // CGM.QG at diameter 2r. Turning the blade off keeps the stored values.
                        if (semiToppingThickness == 0 || semiToppingMeasurementDiameter == 0)
                        {
                            var r = Math.Max(TWO / 2, OverridableBase<double>.TGUG(semiToppingStartRadius));
                            var d = KNJT.NWJT.VQ(r).ROA * 2;
                            semiToppingMeasurementDiameter = d;
                            semiToppingThickness = CGM.QG(KNJT.CBJT, r * 2, OverridableBase<double>.TGUG(AEJT.WTXT.ROXT));
                        }
                    }
                    OnChanged();
                }
            }
        }

        [Description("This is constrained to be greater than the root and base diameters, and lower than the highest point on the involute.")]
        [MetadataProperty("Root Form Diameter", MeasurementType.MeasuredLength, Shorthand = "Form Diameter"), ReadOnly(true)]
        public override double QWO => JPV();

        protected override double JPV()
        {
            // Read-only and recomputed from UYO and TWO on every read; FPJT is half of it.
            return XBP.ST(UYO, TWO);
        }

        public double FPJT => 0.5 * QWO;

        [Description(StorageOnlyDescription)]
        [Category(StorageCategory)]
        [MetadataProperty("Circle Blade Rake Angle", MeasurementType.Angle)]
        public double XPJT
        {
            get => circleBladeRakeAngle;
            set { circleBladeRakeAngle = value; OnChanged(); }
        }

        [Description(StorageOnlyDescription)]
        [Category(StorageCategory)]
        [MetadataProperty("Circle Blade Flank Angle", MeasurementType.Angle)]
        public double APJT
        {
            get => circleBladeFlankAngle;
            set { circleBladeFlankAngle = value; OnChanged(); }
        }

        [MetadataProperty("Shaper Edge Type")]
        [Category("Edge Design Parameters")]
        public ShaperEdgeTypes IPJT
        {
            get => shaperEdgeType;
            set
            {
                shaperEdgeType = value;
                // Any assignment of the spline type reinitialises the edge, even when the type is
                // already spline, overwriting tip thickness and control distances. OnChanged runs
                // for every value.
                if (shaperEdgeType == ShaperEdgeTypes.CatmullRomSpline) InitialiseSplineEdge(); OnChanged();
            }
        }

        public double ASGT => HWO / 2;

        [MetadataProperty("Tip Diameter", "d<sub>a</sub>", MeasurementType.MeasuredLength)]
        public double HWO
        {
            get
            {
                // Tip diameter = YDL + 2 (EPJT + shift) UBO, where the shift is AEJT.WNJT.ROXT.
                // Example: YDL 0.1, EPJT 1.25, shift 0 and UBO 0.004 give 0.11.
                var dt = YDL + 2 * (EPJT + OverridableBase<double>.TGUG(AEJT.WNJT.ROXT)) * UBO;
                return dt;
            }
            set
            {
                var ddc = value;
                // The inverse of the getter, stored as a factor. Example: 0.11 gives 0.5 * 0.01 /
                // 0.004 - 0 = 1.25.
                EPJT = 0.5 * (ddc - YDL) / UBO - OverridableBase<double>.TGUG(AEJT.WNJT.ROXT);
            }
        }

        [MetadataProperty("Root Diameter", "d<sub>f</sub>", MeasurementType.MeasuredLength)]
        public double TWO
        {
            get
            {
                // The shift enters tip and root with the same sign, so it moves both diameters
                // together. Example: JPJT 1, shift 0, UBO 0.004 give 0.1 - 0.008 = 0.092.
                var sd = YDL - 2 * (JPJT - OverridableBase<double>.TGUG(AEJT.WNJT.ROXT)) * UBO;
                return sd;
            }
            set
            {
                var ddc = value;
                JPJT = 0.5 * (YDL - ddc) / UBO + OverridableBase<double>.TGUG(AEJT.WNJT.ROXT);
            }
        }

        [Browsable(false)]
        [MetadataProperty("Semi-Topping Angle", "r<sub>er</sub>", MeasurementType.Angle)]
        public double LPV
        {
            // The setter stores the sum in NPJT, so LPV has no field of its own.
            get => NPJT - SemiToppingStartPressureAngle;
            set { NPJT = value + SemiToppingStartPressureAngle; OnChanged(); }
        }

        #region 专属的
        private double SemiToppingStartPressureAngle
        {
            get
            {
                var ssg = KNJT;
                var ASK = ssg.RZJT.ROA;
                // If ROA over XEY leaves [-1, 1], Math.Acos returns NaN and LPV carries it.
                return Math.Acos(ASK / ssg.RZJT.XEY);
            }
        }

        [MetadataProperty("Semi-Topping Pressure Angle", "&alpha;'<sub>KP0</sub>", MeasurementType.Angle)]
        public double NPJT { get => semiToppingPressureAngle; set { semiToppingPressureAngle = value; OnChanged(); } }

        [Description("Diameter at the start of the semi-topping blade on the shaper")]
        [MetadataProperty("Semi-Topping Diameter", "d<sub>E</sub>", MeasurementType.MeasuredLength)]
        [Browsable(true)]
        public OverridableDynamic<double> OPJT
        {
            // The read factor 2 and write factor 0.5 are inverses, which keeps OPJT and YPJT on
            // the same scale.
            get => RCL.UT(YPJT, 2);
            set => YPJT = RCL.UT(value, 0.5);
        }

        [MetadataProperty("Diameter At Semi-Topping Thickness Measurement", MeasurementType.MeasuredLength)]
        public double VPJT
        {
            get
            {
                // While the start radius is overridden, both this diameter and LPJT are derived
                // and listed as read-only. A value written meanwhile stays in the field and only
                // shows once the override is removed.
                if (YPJT.Overridden)
                {
                    var CHD = KNJT.NWJT;
                    var sed = CHD.VQ(CHD.BD(OverridableBase<double>.TGUG(YPJT))).ROA * 2;
                    return sed;
                }
                return semiToppingMeasurementDiameter;
            }
            set { semiToppingMeasurementDiameter = value; OnChanged(); }
        }

        [MetadataProperty("Normal Thickness At Specified Diameter For Semi-Topping", MeasurementType.MeasuredLength)]
        public double LPJT
        {
            get
            {
                if (YPJT.Overridden) return CGM.QG(KNJT.CBJT, OverridableBase<double>.TGUG(YPJT) * 2, OverridableBase<double>.TGUG(AEJT.WTXT.ROXT));
                return semiToppingThickness;
            }
            set { semiToppingThickness = value; OnChanged(); }
        }

        /// <summary>
        /// Used when choosing the default start radius and the calculated flag of a radius loaded
        /// from XML.
        /// </summary>
        private bool HasSemiToppingMeasurement => semiToppingThickness != 0 && semiToppingMeasurementDiameter != 0;

        public OverridableDynamic<double> YPJT
        {
            get { semiToppingStartRadius.WYRG(DefaultSemiToppingStartRadius); return semiToppingStartRadius; }
            set { semiToppingStartRadius = value; OnChanged(); }
        }
        #endregion
        #region 专属的（不可克隆）

        [Description("The length of the arc top of the tooth.")]
        [MetadataProperty("Tip Thickness", "S<sub>a0F</sub>", MeasurementType.MeasuredLength)]
        [Category("Edge Design Parameters")]
        // A new tip refits the tip control distance to the protuberance, on the design rebuilt for it.
        public double UUJT { get => tipThickness; set { tipThickness = value; if (IPJT == ShaperEdgeTypes.CatmullRomSpline && NPV) { Cache.AT(); FitTipControlDistance(); } OnChanged(); } }

        [Description("One of the parameters that control the shape of the fillet.")]
        [MetadataProperty("Tip Control Distance", MeasurementType.MeasuredLength)]
        [Browsable(true)]
        [Category("Edge Design Parameters")]
        public double MIJT
        {
            // NaN is ignored. This setter never refits, and that matters because
            // FitTipControlDistance stores its result through it.
            get => tipControlDistance; set { if (double.IsNaN(value)) return; tipControlDistance = value; OnChanged(); }
        }

        [Description("One of the parameters that control the shape of the fillet.")]
        [Category("Edge Design Parameters")]
        [MetadataProperty("Blade Control Distance", MeasurementType.MeasuredLength)]
        public double EIJT
        {
            get => bladeControlDistance;
            set
            {
                bladeControlDistance = value;
                // OnChanged is outside the condition and runs on every write.
                if (IPJT == ShaperEdgeTypes.CatmullRomSpline && NPV) FitTipControlDistance(); OnChanged();
            }
        }

        [Description("This is the height below the tip at which the protuberance blade starts.")]
        [Category("Edge Design Parameters")]
        [MetadataProperty("Protuberance Height", MeasurementType.MeasuredLength)]
        public double VPV { get => protuberanceHeight; set { protuberanceHeight = value; OnChanged(); } }

        [Description("This is the height of the edge circle from the tip.")]
        [Browsable(true)]
        [Category("Edge Design Parameters")]
        [MetadataProperty("Edge Height", MeasurementType.MeasuredLength)]
        public double XPV
        {
            get
            {
                // A single-circle edge reports the design's CVJT and ignores the stored height.
                if (IPJT == ShaperEdgeTypes.SingleCircle) return KNJT.CVJT; else return edgeHeight;
            }
            set
            {
                // With protuberance, a spline edge raises the protuberance height to the new edge
                // height, and other edges throw. The non-positive check is in the else branch, so
                // it runs only when that first condition fails.
                if (NPV && value > VPV)
                {
                    if (IPJT == ShaperEdgeTypes.CatmullRomSpline) protuberanceHeight = value; else
                        throw new InvalidOperationException("Edge Height cannot exceed protuberance height of:" + SCV.SD.TEQG(VPV, true));
                }
                else if (value <= 0)
                {
                    throw new InvalidOperationException("Edge height must be greater than zero.");
                }
                // Stored even for single-circle edges, where the getter ignores it.
                edgeHeight = value;
                if (IPJT == ShaperEdgeTypes.CatmullRomSpline && NPV) FitTipControlDistance(); OnChanged();
            }
        }
        #endregion
        #endregion

        #region 半径和尺寸获取

        /// <summary>
        /// YDL, DGTT and UYO chain off PSGT and DVGT, so they depend only on UBO, MBO, JBO and SYO
        /// and are recomputed on every read.
        /// </summary>
        public double PSGT => CGM.CT(UBO, MBO);

        public double DVGT
        {
            get
            {
                var sfd = CGM.UT(JBO, MBO);
                return sfd;
            }
        }

        public double YDL => CGM.RT(PSGT, SYO);

        public double DGTT => CGM.GT(YDL, DVGT);

        public double UYO => CGM.DT(YDL, DVGT);

        #endregion
        #region 只读公有属性

        [MetadataProperty("Whole Depth", MeasurementType.MeasuredLength)]
        public double TUL => MPJT + HCJT;

        public double BPJT => EPJT;

        /// <summary>
        /// Taken from the stored edge radius through QPJT, so it ignores UCJT.
        /// </summary>
        public double ZPJT => QPJT / UBO;

        public double SPJT => OPV / UBO;

        public bool IOUT => MBO == 0;

        public double HNJT
        {
            get
            {
                // A value found under this key is returned; otherwise the count is computed and
                // stored under the same key.
                if (Cache.FT("MinimumNumberOfTeeth", out double ck))
                    return ck;
                // Lower bound d = 2 cos(MBO) / (1 - cos(DVGT)) * (JPJT - shift). Example: MBO 0,
                // DVGT 20 degrees, JPJT 1 and shift 0 give 2 / 0.0603 ≈ 33.2 teeth.
                var d = 2 * Math.Cos(MBO) / (1 - Math.Cos(DVGT)) * (JPJT - OverridableBase<double>.TGUG(AEJT.WNJT.ROXT));

                if (IPJT == ShaperEdgeTypes.SingleCircle)
                {
                // The root search over [1, int.MaxValue] runs only for single-circle edges.
                // The search ends within a tenth of a tooth (IRN's step tolerance) where the function is
                // within 1e-6 of zero (its tolerance).
                var rd = new IRN(new CRN(MinimumTeethFunction), new DoubleRange(1, int.MaxValue), 1.0e-6, 0.1)
                {
                    CM = false
                };

                ck = rd.FU();

                // A root above 200, or a function still negative at int.MaxValue, is replaced by
                // 10000.
                if (ck > 200)
                    ck = 10000;
                if (MinimumTeethFunction(int.MaxValue) < 0)
                    ck = 10000;
                }

                // NaN becomes 1, so the Math.Max with d decides. For non-single-circle edges no
                // search runs before that Math.Max.
                if (double.IsNaN(ck))
                    ck = 1;
                Cache["MinimumNumberOfTeeth"] = ck = Math.Max(ck, d);
                return ck;
            }
        }

        private double MinimumTeethFunction(double P, params object[] TT)
        {
            // RD follows the HWO / 2 formula with P * UBO / cos(MBO) in place of YDL, and OD is
            // that pitch term times cos(DVGT).
            double RD = P * UBO / Math.Cos(MBO) / 2 + (EPJT + OverridableBase<double>.TGUG(AEJT.WNJT.ROXT)) * UBO;
            double OD = P * UBO * Math.Cos(DVGT) / Math.Cos(MBO) / 2;
            // fin has the form of RNJT, with P in place of DNJT and DVGT in place of JBO, since
            // QNJT / P equals (π + 4 shift tan JBO) / (2P).
            double fin = (Math.PI + 4 * OverridableBase<double>.TGUG(AEJT.WNJT.ROXT) * Math.Tan(JBO)) / (2 * P) + XBP.NU(DVGT);
            var f = KPV;
            var a = NPV ? OPV : 0;

            var ss = OD;
            var sss = RD;
            // When RD - f is smaller than OD, the square root is NaN, which HNJT turns into 1.
            var dd = (Math.Sqrt((sss - f) * (sss - f) - ss * ss) + f) / ss;
            // Protuberance OPV enters only while NPV is set.
            var nice = fin + a / ss;

            var area = ss * (-Math.Sin(dd - nice) + (dd - f / ss) * Math.Cos(dd - nice));
            return area;
        }

        public override void GNV()
        {
            // Assigning the spline type runs InitialiseSplineEdge; a spline edge is left
            // unchanged.
            if (IPJT == ShaperEdgeTypes.SingleCircle) IPJT = ShaperEdgeTypes.CatmullRomSpline;
        }

        private void InitialiseSplineEdge()
        {
            // Writes the field directly, bypassing XPV's checks against protuberance height.
            edgeHeight = KNJT.CVJT;
            YBD dg;
            UZP ba;
            double sa;
            if (NPV)
            {
                dg = KNJT;
                ba = dg.SYJT(ASGT);
                sa = Math.PI / 2 - ba.PXET;

                // The normal tip thickness: the blade's transverse arc 2 * sa * ASGT across the tip
                // helix, as the design turns it back to transverse. Spur: ASGT 32.5 and sa 0.3 give 19.5.
                UUJT = 2 * sa * ASGT * Math.Cos(CGM.NG(dg.CBJT, HWO));

                // The type is already spline when this runs, so the UUJT and EIJT setters each
                // refit too. The explicit call below runs last, with both inputs in place.
                EIJT = 0.5 * dg.GWJT;

                FitTipControlDistance();
            }
            else
            {
                // Without protuberance nothing is fitted: tip thickness is zero and both control
                // distances are half of the design's GWJT and UWJT.
                UUJT = 0;
                YBD sg = KNJT;
                EIJT = 0.5 * sg.GWJT;
                MIJT = 0.5 * sg.UWJT;
            }
        }

        public override IUN[] TNV
        {
            get
            {
                // All three slots are always filled: two from the branch, then tip thickness. Each
                // entry pairs a property with a range and a tolerance through DUN.AT.
                IUN[] r = new IUN[3];
                var i = 0;

                DoubleRange eRoundEnd = new DoubleRange(0.0001, 2);
                DoubleRange eRoundStart = new DoubleRange(0.000001, 0.01);
                DoubleRange pAngle = new DoubleRange(0, Math.PI / 4);

                // With protuberance, MIJT is solved by FitTipControlDistance and listed as
                // read-only, so the protuberance angle (0 to 45 degrees) takes its slot.
                if (NPV)
                {
                    r[i++] = DUN.AT<YYD>(x => x.EIJT, this, eRoundEnd, 1e-7);
                    r[i++] = DUN.AT<YYD>(x => x.RPJT, this, pAngle, 1e-5);
                }
                else
                {
                    r[i++] = DUN.AT<YYD>(x => x.EIJT, this, eRoundEnd, 1e-7);
                    r[i++] = DUN.AT<YYD>(x => x.MIJT, this, eRoundStart, 1.0e-7);
                }

                double ar = UZP.HVIT(FPV.GOV, FPV.HOV).XEY;

                // The tip thickness runs across the whole tip, to twice the blade's distance from the centre line,
                // normal as the tip thickness is (InitialiseSplineEdge).
                DoubleRange sRound = new DoubleRange(0.000001, 2 * ar * Math.Cos(CGM.NG(KNJT.CBJT, HWO)));

                r[i++] = DUN.AT<YYD>(x => x.UUJT, this, sRound, 1e-5);

                return r;
            }
        }

        private void FitTipControlDistance()
        {
            // Searches tip control distances from 1e-9 to 0.02 with tolerances of 1e-9. A NaN
            // result leaves the previous MIJT in place.
            var ca = new IRN(new CRN(ProtuberanceError), new DoubleRange(1.0e-9, 0.02), 1e-9, 1.0e-9)
            {
                CM = false
            };
            var a = ca.FU();
            if (!double.IsNaN(a))
            {
                MIJT = a;
            }
        }

        private double ProtuberanceError(double P, params object[] TT)
        {
            // Builds the design from KNJT.VZJT with the trial tip control distance P and the
            // current blade control distance. It returns that design's AZJT minus the target OPV,
            // so zero means the targets match.
            var dg = KNJT.VZJT(P, EIJT);
            var a = KNJT.AZJT(dg) - OPV;
            return a;
        }

        [MetadataProperty("Virtual Tooth Number", "n<sub>o</sub>", MeasurementType.NoMeasurement)]
        public double DNJT => !IOUT ? SYO / KWP.KT(Math.Cos(MBO)) : SYO;

        public double UNJT => 0.5 * DNJT;

        public double MNJT => UNJT * Math.Cos(JBO);

        [MetadataProperty("Radius To Centre S Of Tool Tip Radius", "r<sup>S</sup><sub>n0</sub>", MeasurementType.NoMeasurement)]
        public double ENJT => UNJT + BPJT + OverridableBase<double>.TGUG(AEJT.WNJT.ROXT) - ZPJT;

        public double JNJT => Math.Acos(MNJT / ENJT);

        public double QNJT => 0.5 * Math.PI + 2 * OverridableBase<double>.TGUG(AEJT.WNJT.ROXT) * Math.Tan(JBO);

        public double RNJT => XBP.NU(JBO) + QNJT / DNJT;

        public override TranslatableString0Parameters JNV => ShaperName;

        #endregion

        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                // Derived values are locked: the semi-topping measurement while the radius is
                // overridden, KPJT always, XPV on single circles, the fitted MIJT, and KPV while
                // UCJT is set.
                foreach (var pt in base.readOnlyProperties)
                    yield return pt;

                if (YPJT.Overridden)
                {
                    yield return () => VPJT;
                    yield return () => LPJT;
                }
                yield return () => KPJT;
                if (IPJT == ShaperEdgeTypes.SingleCircle) yield return () => XPV;
                if (IPJT == ShaperEdgeTypes.CatmullRomSpline && NPV) yield return () => MIJT;
                if (UCJT) yield return () => KPV;
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var pt in base.invalidReportableProperties)
                    yield return pt;

                // Lists the inputs that do not apply to the current edge type. Protuberance values
                // are listed only while NPV is clear; spline edges also list KPV and UCJT.
                switch (IPJT)
                {
                    case ShaperEdgeTypes.SingleCircle:
                        if (!NPV)
                        {
                            yield return () => KPJT;
                            yield return () => OPV;
                            yield return () => VPV;
                        }
                        yield return () => RPJT;
                        yield return () => UUJT;
                        yield return () => EIJT;
                        yield return () => MIJT;
                        break;
                    case ShaperEdgeTypes.CatmullRomSpline:
                        if (!NPV)
                        {
                            yield return () => KPJT;
                            yield return () => OPV;
                            yield return () => RPJT;
                            yield return () => VPV;
                        }
                        yield return () => KPV;
                        yield return () => UCJT;
                        break;
                }

                // With semi-topping on, QWO is listed; with it off, every semi-topping input is.
                if (CPJT) yield return () => QWO;
                else
                {
                    yield return () => LPV;
                    yield return () => OPJT;
                    yield return () => NPJT;
                    yield return () => VPJT;
                    yield return () => LPJT;
                }

                if (MBO == 0) yield return () => VKJT;

                yield return () => QNV;
            }
        }

        #region IGearMaker

        public override XBD FPV => KNJT;

        /// <summary>
        /// UNV and MNV build a new YBD on each read while QNV is set; otherwise they return the
        /// nominal KNJT.
        /// </summary>
        public override XBD UNV => CNJT;

        public override XBD MNV => FNJT;
        #endregion

        #region 设计计算
        /// <summary>
        /// Obtained through Cache.LT under the key "NominalShaperDesign", with a factory that
        /// builds a YBD from this shaper.
        /// </summary>
        public YBD KNJT => Cache.LT("NominalShaperDesign", () => new YBD(this));
        public YBD CNJT => QNV ? new YBD(this) : KNJT;
        public YBD FNJT => QNV ? new YBD(this) : KNJT;

        protected override void updateStatus(HAL status)
        {
            // The base status comes first. Nothing further is checked when UOO is set or when the
            // SYO check through PXL.P reports true.
            base.updateStatus(status);

            if (UOO) return;
            if (PXL.P<YYD, double>(status, this, x => x.SYO).VT(1, 0d)) return;

            // Only non-single-circle edges are checked; on single circles OPV is already capped by
            // USJT in its setter. A gap above 1e-9 between KPJT and OPV is reported.
            if (NPV && IPJT != ShaperEdgeTypes.SingleCircle && !XBP.WG(KPJT, OPV, 1.0e-9))
            {
                PXL.ET(status, ProtuberanceNotProduced);
            }
        }

        public override void ENV(KGM P, EZD TT, XWD GT, SBD DT, FWD UT = null)
        {
            UBO = P.UBO;
            JBO = P.JBO;
            MBO = P.MBO;
            VKJT = P.EBO ? Hand.Left : Hand.Right;
            // The factors come from the gear's diameters and CGM.RT(P), and the shift is
            // overridden with -bw. If the addendum factor comes out negative, the EPJT setter
            // throws.
            var aw = P.TWO + P.UBO * TT.XDQT;
            var bw = CGM.VT(P, P.XNV);
            EPJT = -(aw - CGM.RT(P)) / (2 * P.UBO) + bw;
            JPJT = 0.5 * (P.HWO - CGM.RT(P)) / P.UBO - bw + TT.FDQT;
            AEJT.WNJT.ROXT = new Overridable<double>(-bw, true, null, null);

            // HNJT is evaluated with the new factors; a negative count drops the shift to zero.
            if (HNJT < 0)
            {
                AEJT.WNJT.ROXT = new Overridable<double>(0, true, null, null);
            }
            IPJT = ShaperEdgeTypes.SingleCircle;

            NPV = GT.DT > 1.0e-8;

            // The edge is single-circle at this point, so the OPV setter throws if GT.DT exceeds
            // KNJT.USJT.
            if (NPV) OPV = GT.DT;
            if (!CGM.PG(P)) KPV = GT.GT;

            // A diameter just under ceil(HNJT) teeth. Example: HNJT 16.3 gives (17 - 0.4999) times
            // the CGM.CT factor.
            var aa = (Math.Ceiling(HNJT) - 0.4999) * CGM.CT(UBO, MBO);
            double[] nteeth = { 0.0750, 0.1000, 0.1250, 0.1500 };

            // Example: |CGM.LG(P)| of 60 gives 38, and 25 gives the floor of 10. Without PG the
            // limit is 1000.
            var maxTeeth = CGM.PG(P) ? (int)Math.Max(Math.Abs(CGM.LG(P)) - 22, 10) : 1000;

            if (CGM.PG(P) && maxTeeth > HNJT && nteeth[0] * Math.Cos(MBO) / UBO > maxTeeth)
            {
                var min = (int)Math.Ceiling(HNJT);
                // Candidates become the diameters for tooth counts from maxTeeth down to
                // ceil(HNJT) + 1. Example: maxTeeth 38 and HNJT 16.3 give 21 entries for 38 down
                // to 18 teeth.
                nteeth = new double[maxTeeth - min];
                var n = 0;
                for (int i = maxTeeth; i > min; i--)
                {
                    var u = i * CGM.CT(UBO, MBO);
                    nteeth[n] = u;
                    n++;
                }
            }

            // At least one candidate is always tried. Diameters below aa round the tooth count up
            // and others round to nearest. Example: 0.075 / 0.004 = 18.75 gives 19 either way. The
            // loop stops once TWO is no longer below UYO or the candidates run out.
            int j = 0;
            do
            {
                YTB = nteeth[j];
                if (YTB < aa)
                {
                    SYO = (int)Math.Ceiling(YTB / (UBO / Math.Cos(MBO)));
                }
                else
                {
                    SYO = (int)Math.Round(YTB / (UBO / Math.Cos(MBO)), 0, MidpointRounding.AwayFromZero);
                }
                j++;
            } while (TWO < UYO && j < nteeth.Length);

            if (SYO < HNJT)
                SYO = (int)Math.Ceiling(HNJT);

            var cwa = 4e-6;
            while (KNJT.GSJT - cwa < HWO && SYO < maxTeeth) SYO++;

            CPJT = false;
            if (NPV)
            {
                // The design EBJT comes from is requested only after the tiny protuberance height
                // and edge radius are in place.
                VPV = 2e-8;
                KPV = 2e-6;
                VPV = KNJT.EBJT;
            }

            // Example: HBJT 0.001 with GT.GT 0.002 gives an edge radius of 0.0009.
            KPV = Math.Min(GT.GT, 0.9 * KNJT.HBJT);
        }

        public IYD DOV()
        {
            var spur = XYD.WXJT<YYD>();
            spur.GOO(this);
            spur.UCJT = false;
            // Semi-topping carries over only from a helical shaper. Its diameter is saved and the
            // blade is switched off while the spur is resized.
            var semiTopping = spur.CPJT && !spur.IOUT;
            double semiToppingDiameter = 0;
            if (semiTopping)
            {
                semiToppingDiameter = OverridableBase<double>.TGUG(spur.OPJT);
                spur.CPJT = false;
            }
            spur.MBO = 0;
            spur.SYO = YZU.GT(this);
            // Shifting tip and root by the same change in YDL keeps the addendum and dedendum
            // lengths. Example: a YDL going from 0.1 to 0.13 moves a tip of 0.11 to 0.14.
            var dd = spur.YDL - YDL;
            spur.HWO = dd + HWO;
            spur.TWO = dd + TWO;
            // Example: radius 0.001 at MBO 30 degrees gives 0.000866.
            spur.KPV = KPV * Math.Cos(MBO);
            var sg = spur.KNJT;
            if (spur.IPJT == ShaperEdgeTypes.SingleCircle && spur.KPV > sg.HBJT)
            {
                var minimum = 1e-7;
                // Kept just under the spur design's HBJT, with a floor of 1e-7.
                spur.KPV = Math.Max(sg.HBJT - 1e-9, minimum);
            }
            // The virtual spur's blade is not the helical normal section to the micrometre (its tip
            // is thinner), so its tip control distance is fitted to the protuberance on its own blade.
            if (spur.IPJT == ShaperEdgeTypes.CatmullRomSpline && spur.NPV && !IOUT) spur.FitTipControlDistance();
            if (semiTopping)
            {
                // Setting CPJT may seed the two measurements, and the next two lines then
                // overwrite both. The diameter is moved by the same dd as the tip.
                spur.CPJT = true;
                spur.LPJT = CGM.QG(spur.KNJT.CBJT, semiToppingDiameter, spur.KNJT.CBJT.XNV);
                spur.VPJT = semiToppingDiameter + dd;
            }
            return spur;
        }

        #endregion

        #region 求刀顶过渡曲线点

        protected override LZM CNV(UZP P)
        {
            var af = FPV.LLJT(FlankSections.TransitionLine);
            var d = FPV.HOV.XEY;

            // The incoming P is always replaced before use, either by FPV.GOV or by a point
            // derived from the transition-line flank.
            P = GSM.XC(af, null) ? FPV.GOV : VUV.DG(af.UR.XJ(d, true));
            return NHE.IA(FPV.HOV, P, d, true);
        }
        #endregion

        #region 校正参数
        /// <summary>
        /// How far the shaper's base pitch may differ from the gear's (CGM.YT of each, which
        /// carries the base helix angle) before the shaper is reported as not matching: a length
        /// tolerance of 1 nm, like the cutters' other length comparisons, unless the user sets one.
        /// </summary>
        [Description("Tolerance for the check that the base helix (base pitch) of the shaper and the gear match.")]
        [MetadataProperty("Base Helix Match Tolerance", MeasurementType.MeasuredLength)]
        public Overridable<double> PAJT { get => baseHelixMatchTolerance; set { baseHelixMatchTolerance = value; OnChanged(); } }

        [BinaryJsonValue("BaseHelixMatchTolerance")]
        private Overridable<double> baseHelixMatchTolerance = new Overridable<double>(1e-9, 1e-9, false);

        protected override bool FNV(FZD P, bool TT, string GT, HAL DT)
        {
            // A base failure returns false at once. The two checks below only report into DT, so
            // both may be raised before EHGT decides the result.
            var valid = base.FNV(P, TT, GT, DT);
            if (!valid) return false;

            if (P.QBO == InternalExternalType.Internal)
            {
                if (P.RBO <= SYO) PXL.ET(DT, LAU, GT);
            }
            var a = OverridableBase<double>.TGUG(PAJT);
            if (!XBP.ZG(CGM.YT(this), CGM.YT(P), a)) PXL.ET(DT, WAU, GT);
            return !DT.EHGT;
        }
        #endregion

        /// <summary>
        /// Twice the design's YYJT.
        /// </summary>
        protected override double EPV => KNJT.YYJT * 2;

        #region 其它

        public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            base.ReadAdditionalXml(element, progress);
            // A ToothThickness attribute becomes an overridden tooth thickness.
            if (element.HasAttribute("ToothThickness"))
            {
                AEJT.WTXT.ROXT = new Overridable<double>(HRV.ReadAttribute<double>(element, "ToothThickness"), true, null, null);
            }
            // Taken from the fields already loaded, so a radius read below is constructed with
            // calculated true exactly when no semi-topping measurement is stored.
            var calculated = !HasSemiToppingMeasurement;
            if (HRV.VT<double>(element, "SemitoppingRadius", out double radius))
            {
                semiToppingStartRadius = new OverridableDynamic<double>(radius, null, calculated, null, null);
            }
            if (element.HasAttribute("ShaperHand"))
            {
                VKJT = HRV.ReadAttribute<Hand>(element, "ShaperHand");
            }
        }

        private double DefaultSemiToppingStartRadius()
        {
            // With a stored measurement, the design's RZJT.XEY is used; otherwise the root radius
            // TWO / 2 is.
            if (HasSemiToppingMeasurement) return KNJT.RZJT.XEY; else return TWO / 2;
        }
        #endregion
    }
}
