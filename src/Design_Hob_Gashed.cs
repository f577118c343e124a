/*
 * Models a gashed cylindrical gear hob as a cutter design. Its inputs (edge type, protuberance,
 * semi-topping, control distances, gash count and tolerances) sit in serialized fields behind
 * properties whose setters call OnChanged. The derived shapes are IBD objects built from this hob
 * and kept in Cache under string keys: the nominal shape always, and, when QNV is on,
 * max-material, min-material and highest-SAP variants offset by half of each tolerance. When the
 * edge is a Catmull-Rom spline with a protuberance and the hob is not in specific AA mode,
 * OnChanged first root-solves the tip control distance against the max-material shape. ENV and
 * CreateFromDataSheet fill the inputs in a set order, because several setters read values assigned
 * before them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using MeasurementType = CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType;
using static System.Math;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// The design of a gashed cylindrical gear hob
    /// </summary>
    ///
    [Description("Cylindrical Gear Hob Design")]
    public sealed class VYD : NWD
    {
        #region ==Fields==

        /// <summary>
        /// Backs SecondaryBladeRelief. Nothing clamps it; updateStatus only checks it against the
        /// 10° and 12° values worked out from HWO and BAJT.
        /// </summary>
        [SerializedName("BladeRelief")]
        private double _bladeRelief;
        /// <summary>
        /// Read directly by the OPV getter, which returns zero while this flag is off even if a
        /// protuberance value is stored.
        /// </summary>
        [SerializedName("HasProtuberance")]
        private bool _hasProtuberance;
        /// <summary>
        /// Chooses, across many properties, between values read from the nominal shape (Arc) and
        /// values stored here (CatmullRomSpline).
        /// </summary>
        [SerializedName("HobEdgeType")]
        private HobEdgeTypes _hobEdgeType;
        /// <summary>
        /// Carries no attribute of its own; the EdgeHeight property wrapping it does. With an Arc
        /// edge every read of EdgeHeight overwrites it from the nominal shape.
        /// </summary>
        private double _edgeHeight;
        [SerializedName("FlatTipWidth")]
        private double _flatTipWidth;
        [SerializedName("Protuberance")]
        private double _protuberance;
        [SerializedName("SemiToppingAngle")]
        private double _semiToppingAngle;
        [SerializedName("SemiToppingHeight")]
        private double _semiToppingHeight;
        [SerializedName("HasSemiToppingBlade")]
        private bool _hasSemiToppingBlade;
        /// <summary>
        /// Written straight by the XPV setter when a spline edge height goes past it, which skips
        /// the OnChanged call in the VPV setter.
        /// </summary>
        [SerializedName("ProtuberanceHeight")]
        private double _protuberanceHeight;
        [SerializedName("ProtuberanceTolerance")]
        private double _protuberanceTolerance;
        [SerializedName("ProtuberanceHeightTolerance")]
        private double _protuberanceHeightTolerance;
        [SerializedName("EdgeRadiusTolerance")]
        private double _edgeRadiusTolerance;
        [SerializedName("AddendumTolerance")]
        private double _addendumTolerance;
        [SerializedName("NormalThicknessTolerance")]
        private double _normalThicknessTolerance;
        [SerializedName("SemiToppingBladeHeightTolerance")]
        private double _semiToppingBladeHeightTolerance;
        /// <summary>
        /// Read directly, not through SemiTippingAngleTolerance, by the three toleranced shapes.
        /// </summary>
        [SerializedName("SemiToppingAngleTolerance")]
        private double _semiToppingAngleTolerance;
        /// <summary>
        /// Used only while DIJT is CatmullRomSpline; for other edge types gamma is worked out from
        /// IPV and this field is ignored.
        /// </summary>
        [SerializedName("ProtuberanceAngle")]
        private double _protuberanceAngle = 0.09;
        /// <summary>
        /// Used as a divisor in GetSecondaryBladeRelief. A zero count gives a non-finite relief in
        /// double arithmetic rather than an exception.
        /// </summary>
        [SerializedName("NumberOfGashes")]
        private int _numberOfGashes = 17;
        /// <summary>
        /// Tip and blade control distances: their sum over GearDimensions.PNT is
        /// OverallControlDistance and blade over tip is ControlDistanceRatio. In
        /// spline-with-protuberance mode the root solve in OnChanged overwrites the tip value.
        /// </summary>
        [SerializedName("TipControlDistance")]
        private double _tipControlDistance = 1e-05;
        [SerializedName("BladeControlDistance")]
        private double _bladeControlDistance = 1e-05;
        [SerializedName("Height")]
        private double _height;
        /// <summary>
        /// When set, OnChanged skips the tip control distance solve and updateStatus merges in the
        /// status of each linked gear.
        /// </summary>
        [SerializedName("IsInSpecificAAManufactureMode")]
        private bool _isInSpecificAAManufactureMode;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Design_Hob_Gashed"/> class.
        /// This constructor should be called by NamedDatabase.Create only
        /// </summary>
        [System.Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        public VYD()
        {
            // Set first, because the default relief assigned at the end divides by BAJT and scales
            // with this value.
            HWO = 0.1;
            UBO = 0.0041;
            JBO = UnitConversions.ToRadians(20);


            // The default tooth geometry is set before the protuberance flag. The NPV
            // setter reads VPV and the edge height, which depend on it.
            XNV = new Overridable<double>(0.007063, true);
            TUL = 0.0118;
            SemiToppingHeight = 11.543e-3;
            LPV = UnitConversions.ToRadians(52.2);
            SDL = 0.00743;
            KPV = 1.2e-3;
            // Turning the protuberance on copies XPV into VPV and, for an Arc edge, raises it to
            // at least 1.01 times the nominal MVJT or the old height, so the tooth values above
            // must already be in place.
            NPV = true;
            // Set after NPV, though the setter only refuses negative or NaN values while the
            // protuberance is on.
            OPV = 4.2e-5;
            // Goes through the gamma setter. For a non-spline edge this becomes IPV = JBO − 5° and
            // is range-checked against the nominal shape.
            ProtuberanceAngleGamma = UnitConversions.ToRadians(5.0);
            GCJT = WormType.ZA;
            // The relief is set last because it depends on HWO and BAJT.
            SecondaryBladeRelief = defaultSecondaryBladeRelief;
        }

        /// <summary>
        /// A copy contructor
        /// </summary>
        /// <param name="rhs"></param>
        public VYD(VYD rhs) : base(rhs)
        {
            // The inputs of the hob and of its rack design (the cutter base copies its own).
            for (Type type = typeof(VYD); type != typeof(IYD); type = type.BaseType)
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    field.SetValue(this, field.GetValue(rhs));
        }

        #region ==Translatable Strings==

        /// <summary>
        /// Returned by JNV as the design type name.
        /// </summary>
        private static readonly TranslatableString0Parameters _strDesignTypeName =
            "Hob";

        /// <summary>
        /// Added to the status by FNV when the gear being checked is internal.
        /// </summary>
        private static readonly TranslatableString0Parameters _strInternalGearsCannotBeHobbed =
            "Hobbing cannot be used to manufacture Internal Gears.";

        #endregion

        #region ==Internally Limited Properties==
        /// <summary>
        /// Read-only; it reports DVJT of the cached nominal shape, so it follows the inputs only as
        /// far as that shape does.
        /// </summary>
        [CALLEMEXAttribute(
            DisplayName = "Actual Protuberance",
            UnitsType = MeasurementType.Distance,
            Options = new string[] { XMLSettingOption.LENGTH_IN_INCHES_ONLY_IF_XML_USES_INCHES }
            )]
        [Category("Edge Design Parameters")]
        public double ActualProtuberance
        { get { return VVJT.DVJT; } }

        /// <summary>
        /// The angle of the start of the protuberance section of the hob
        /// </summary>
        [CALLEMEXAttribute(UnitsType = MeasurementType.Angle,
                      Abbreviation = "&gamma;<sub>0</sub>",
        DisplayName = "Protuberance Angle"
        )]
        [Category("Edge Design Parameters")]
        [Description("This is the angle of the protuberance from the main section of the blade. In the hob normal section.")]
        [GreaterThanValue(0.0, double.MaxValue)]
        public double ProtuberanceAngleGamma
        {
            get
            {
                // With a spline edge, gamma is stored directly. Otherwise it is derived as
                // JBO − alpha, so gamma and alpha always sum to the pressure angle.
                if (DIJT == HobEdgeTypes.CatmullRomSpline)
                    return _protuberanceAngle;
                return JBO - IPV;
            }
            // Spline edges keep gamma as an input of its own. Other edge types turn it into alpha
            // and let the IPV setter do the check and store it.
            set
            {
                if (DIJT == HobEdgeTypes.CatmullRomSpline)
                {
                    _protuberanceAngle = value;
                    // For a spline edge with a protuberance, this OnChanged starts the root solve
                    // of the tip control distance.
                    OnChanged();
                }
                else
                {
                    // Because alpha = JBO − gamma, the allowed alpha range [min, max]
                    // maps to the gamma range [JBO − max, JBO − min].
                    if (value < JBO - VVJT.QVJT || value > JBO - VVJT.RVJT)
                    {
                        var strMessage = "The angle of the protuberance blade relative to the main blade cannot be negative or make the protuberance blade go beyond vertical. The valid range is " +
                             (SCV.For(MeasurementType.Angle)).ToDisplayString(JBO - VVJT.QVJT, true) + " to " +
                             (SCV.For(MeasurementType.Angle)).ToDisplayString(JBO - VVJT.RVJT, true);

                        // Example: with JBO 20° and a nominal alpha range of 5° to 15°, gamma must
                        // lie between 5° and 15°; a gamma of 16° would give alpha 4°, below the
                        // minimum, and lands here.
                        throw new ArgumentOutOfRangeException("ProtuberanceAngleGamma", strMessage);
                    }
                    // For an Arc edge the IPV setter stores this angle only as a protuberance
                    // height (VPV via UVJT). No angle field is written.
                    IPV = JBO - value;
                }

            }
        }
        /// <summary>
        /// Protuberance pressure angle alpha. With an Arc edge it is read back from the nominal
        /// shape, because the setter keeps only a height; otherwise it is derived from gamma.
        /// </summary>
        public override double IPV
        {
            get
            {
                if (DIJT == HobEdgeTypes.Arc)
                {
                    return VVJT.IPV;
                }

                return JBO - ProtuberanceAngleGamma;
            }
            set
            {
                // The check runs for every edge type, before the value is turned into a height or
                // a gamma.
                if (value < VVJT.RVJT || value > VVJT.QVJT)
                {
                    string strMessage = "The protuberance pressure angle must be greater than the minimum protuberance blade pressure angle and less than the main blade pressure angle nearest the hob tip. " +
                         "The valid range is " + (SCV.For(MeasurementType.Angle)).ToDisplayString(VVJT.RVJT, true) + " to " +
                         (SCV.For(MeasurementType.Angle)).ToDisplayString(VVJT.QVJT, true);
                    throw new ArgumentOutOfRangeException("ProtuberanceAngleAlpha", strMessage);
                }

                if (DIJT == HobEdgeTypes.Arc)
                {
                    // UVJT of the nominal shape turns the angle into the height at which the
                    // protuberance blade starts. The VPV setter then fires OnChanged.
                    VPV = VVJT.UVJT(value);
                }
                else
                {
                    // For a spline edge this reaches the gamma setter's spline branch, which
                    // stores the angle and fires OnChanged.
                    ProtuberanceAngleGamma = JBO - value;
                }
            }
        }
        #endregion

        #region ==External Design Parameters==


        /// <summary>
        /// The number of gashes around the hob
        /// </summary>
        [CALLEMEXAttribute(
            DisplayName = "Number of Gashes",
            UnitsType = MeasurementType.Ratio1
        )]
        [Category("Cutter Design Details")]
        public int BAJT
        {
            get { return _numberOfGashes; }
            // Changing the gash count does not rescale SecondaryBladeRelief; only the default and
            // the status bounds move with it.
            set { _numberOfGashes = value; OnChanged(); }
        }

        /// <summary>
        /// Equivalent to blade relief in common hob design terms (input blade relief rounding for manufactured tools)
        /// </summary>
        [CALLEMEXAttribute(
            DisplayName = "Blade Relief",
            Abbreviation = "k",
            UnitsType = MeasurementType.Distance
        )]
        [Category("Cutter Design Details")]
        public double SecondaryBladeRelief
        {
            get => _bladeRelief;
            // Any value is accepted here; values outside the 10°–12° band are only reported by
            // updateStatus.
            set { _bladeRelief = value; OnChanged(); }
        }




        /// <summary>
        /// This is the default at an 11° relief angle. The status check warns outside the range
        /// from 10° to 12°. All three values follow HWO and BAJT.
        /// </summary>
        private double defaultSecondaryBladeRelief => GetSecondaryBladeRelief(UnitConversions.ToRadians(11));

        /// <summary>
        /// Upper bound used by the status check; it moves with HWO and BAJT just as the default
        /// does.
        /// </summary>
        private double MaxSecondaryBladeRelief => GetSecondaryBladeRelief(UnitConversions.ToRadians(12));
        private double MinSecondaryBladeRelief => GetSecondaryBladeRelief(UnitConversions.ToRadians(10));

        /// <summary>
        /// Relief for a given relief angle: π·HWO/BAJT·tan(angle).
        /// </summary>
        private double GetSecondaryBladeRelief(double reliefAngle)
        {
            // Example: HWO 0.1 and 17 gashes give π·0.1/17 ≈ 0.018480. At 11° that is
            // 0.018480·0.19438 ≈ 0.003592; at 10° ≈ 0.003259; at 12° ≈ 0.003928.
            return PI * HWO / BAJT * Tan(reliefAngle);
        }


        #endregion

        /// <summary>
        /// The axial position of the hob section that is cut with.
        /// </summary>
        [SFL("Height", MeasurementType.Length)]
        public double ZAJT
        {
            get { return _height; }
            // Stored as given and fires OnChanged; no range is enforced here.
            set { _height = value; OnChanged(); }
        }

        /// <summary>
        /// Whether the hob is made for the specific gears it is linked to (SpecificGears), whose
        /// status it then reports, in place of its own edge, protuberance and semi-topping inputs.
        /// </summary>
        [CALLEMEXAttribute(DisplayName = "Is In Specific AA Manufacture Mode?")]
        public bool IsInSpecificAAManufactureMode
        {
            get { return _isInSpecificAAManufactureMode; }
            // Fires OnChanged with the new mode already set, so switching the mode on means this
            // call skips the tip distance solve.
            set { _isInSpecificAAManufactureMode = value; OnChanged(); }
        }

        /// <summary>
        /// The gears the hob is made for in specific AA manufacture mode.
        /// </summary>
        [Browsable(false)]
        public List<SpecificGearLink> SpecificGears { get; } = new List<SpecificGearLink>();

        // A copy of the hob with the tip and blade control distances P and TT, set as inputs (no refit).
        internal VYD WithControlDistances(double P, double TT)
        {
            // The initializer writes the fields after the copy constructor has run. It bypasses
            // the MIJT and EIJT setters, so neither OnChanged nor its root solve runs on the copy.
            return new VYD(this) { _tipControlDistance = P, _bladeControlDistance = TT };
        }

        /// <summary>
        /// Builds a value constraint for one property of owner through DUN.AT, with the given range
        /// and step. TNV uses it for each of its entries.
        /// </summary>
        private static IUN CreateValueConstraint(VYD owner, Expression<Func<VYD, object>> property, DoubleRange range, double step) =>
            DUN.AT(property, owner, range, step);

        #region ==Design Parameters==
        [CALLEMEXAttribute(
            DisplayName = "Hob Edge Type"
        )]
        [Category("Edge Design Parameters")]
        [Description("Select different Hob Edge Types to get different ways to control the shape and size of the cutter tip, " +
            "and therefore the gear root fillet shape.")]
        public HobEdgeTypes DIJT
        {
            get { return _hobEdgeType; }
            set
            {
                // Assigning the current edge type does nothing and fires no OnChanged.
                if (_hobEdgeType != value)
                {
                    // Only the Arc-to-spline change carries data over. The edge height is copied
                    // from VPV while the old type is still set, so the spline edge starts where
                    // the protuberance began.
                    if (_hobEdgeType == HobEdgeTypes.Arc &&
                        value == HobEdgeTypes.CatmullRomSpline)
                    {
                        // Copy the end of the protuberance section
                        // to be used as the edge height.
                        if (NPV)
                        {
                            EdgeHeight = VPV;
                        }
                    }

                    // The new type is stored before OnChanged, so any root solve that call starts
                    // already sees the spline edge.
                    _hobEdgeType = value;


                    OnChanged();
                }
            }
        }


        [SerializedName("EdgeHeight")]
        double EdgeHeight
        {
            // With an Arc edge each read refreshes the field from the nominal ANV. After a switch
            // to spline the field therefore keeps the last value read or copied.
            get
            {
                if (DIJT == HobEdgeTypes.Arc)
                {
                    _edgeHeight = VVJT.ANV;
                }
                return _edgeHeight;
            }
            // Writes only the field. Callers such as XPV fire OnChanged themselves.
            set { _edgeHeight = value; }
        }

        [CALLEMEXAttribute(
            DisplayName = "Edge Height",
            UnitsType = MeasurementType.Distance
            )]
        [Description("This is the height of the edge circle from the tip.")]
        [Category("Edge Design Parameters")]
        public override double XPV
        {
            get { return EdgeHeight; }
            // Order of checks: with a protuberance, a value above VPV either drags VPV up (spline)
            // or is refused (Arc); otherwise a value of zero or less is refused.
            set
            {
                if (NPV && value > VPV)
                {
                    if (DIJT == HobEdgeTypes.CatmullRomSpline)
                    {
                        // Example: VPV 0.005 on a spline edge and a new edge height of 0.006 sets
                        // both to 0.006, so ProtuberanceHeightFromEdgeDesign becomes 0.
                        _protuberanceHeight = value;
                    }
                    else
                    {
                        throw new InvalidOperationException("Edge Height cannot exceed protuberance height of:" +
                                                            (SCV.For(MeasurementType.Length)).ToDisplayString(VPV, true));
                    }
                }
                else if (value <= 0)
                {
                    throw new InvalidOperationException("Edge height must be greater than zero.");
                }
                EdgeHeight = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Whether the bulge at the top of the hob tooth profile is present
        /// </summary>
        [Category("Edge Design Parameters")]
        [CALLEMEXAttribute(DisplayName = "Has Protuberance?")]
        public override bool NPV
        {
            get { return _hasProtuberance; }
            // Only a real change acts. Turning the flag off keeps VPV and the stored protuberance;
            // OPV just reads as zero.
            set
            {
                if (_hasProtuberance != value)
                {
                    // The field is set before VPV is assigned, so the OnChanged
                    // calls that follow already see the protuberance as present.
                    _hasProtuberance = value;

                    if (value)
                    {
                        // The old height is kept so an Arc edge can keep a larger earlier value in
                        // the Max below.
                        var oldVal = VPV;

                        // XPV reads EdgeHeight, which for an Arc edge is the nominal ANV. The VPV
                        // setter fires OnChanged, so a spline edge outside AA mode solves the tip
                        // distance here.
                        VPV = XPV;

                        if (DIJT == HobEdgeTypes.Arc)
                        {
                            // Example: nominal MVJT 0.004 and an old height of 0.0038 give
                            // Max(0.00404, 0.0038) = 0.00404.
                            VPV = Math.Max(VVJT.MVJT * 1.01, oldVal);
                        }

                    }
                    OnChanged();
                }
            }
        }


        /// <summary>
        /// How wide the flat top of the hob tooth is
        /// </summary>
        [CALLEMEXAttribute(
            DisplayName = "Flat Tip Width",
            UnitsType = MeasurementType.Distance
            )]
        [Category("Edge Design Parameters")]
        [Description("The width of the flat top of the hob tooth.")]
        public override double RPV
        {
            // With an Arc edge the width comes from the nominal shape and the stored field is
            // ignored, though the setter still writes it.
            get
            {
                if (DIJT == HobEdgeTypes.Arc)
                {
                    return VVJT.LVJT;
                }
                return _flatTipWidth;
            }
            set
            {
                // Stored for every edge type; it takes effect only once the edge is no longer Arc.
                _flatTipWidth = value;
                OnChanged();
            }
        }

        [CALLEMEXAttribute(
            DisplayName = "Tip Control Distance",
            UnitsType = MeasurementType.Distance
            )]
        [Category("Edge Design Parameters")]
        [Description("One of the parameters that controls the shape of hob tip that cuts the fillet on the gear.")]
        public double MIJT
        {
            get { return _tipControlDistance; }
            // In spline-with-protuberance mode outside AA, the OnChanged here re-solves the tip
            // distance and replaces this value unless the solve gives NaN.
            set { _tipControlDistance = value; OnChanged(); }
        }


        [Description("One of the parameters that controls the shape of the hob tip which cuts the fillet on the gear.")]
        [Category("Edge Design Parameters")]
        [CALLEMEXAttribute(
            DisplayName = "Blade Control Distance",
            UnitsType = MeasurementType.Distance
            )]
        public double EIJT
        {
            get { return _bladeControlDistance; }
            // A new blade distance changes the max-material shape used by the root solve, so in
            // spline-with-protuberance mode the tip distance is refit straight after.
            set { _bladeControlDistance = value; OnChanged(); }
        }

        [Category("Edge Design Parameters")]
        [Description("This ratio controls the position of the centre of the hob cutting tip curve.")]
        [CALLEMEXAttribute(DisplayName = "Control Distance Ratio", UnitsType = MeasurementType.Ratio1,
            Options = new string[] { XMLSettingOption.LENGTH_IN_INCHES_ONLY_IF_XML_USES_INCHES })]
        public double ControlDistanceRatio
        {
            get
            {
                // A tip distance of zero makes this ratio non-finite.
                return _bladeControlDistance / _tipControlDistance;
            }
            set
            {
                // The current total is kept and split by the ratio. Example: a total of 0.004 and
                // ratio 3 gives tip 0.004/4 = 0.001 and blade 0.004·3/4 = 0.003.
                var total = OverallControlDistance * GearDimensions.PNT;
                _tipControlDistance = total / (value + 1.0);
                _bladeControlDistance = total * (value / (value + 1.0));
                // Both fields are written before this single OnChanged, which may still replace
                // the tip value through the root solve.
                OnChanged();
            }
        }
        
        [Description("This ratio controls the depth of the centre of the hob cutting tip curve.")]
        [Category("Edge Design Parameters")]
        [CALLEMEXAttribute(DisplayName = "Control Distance Relative Length", UnitsType = MeasurementType.Ratio1,
            Options = new string[] { XMLSettingOption.LENGTH_IN_INCHES_ONLY_IF_XML_USES_INCHES })]
        public double OverallControlDistance
        {
            get
            {
                // Example: blade 0.003 and tip 0.001 sum to 0.004, which is then divided by
                // GearDimensions.PNT.
                return (_bladeControlDistance + _tipControlDistance) / GearDimensions.PNT;
            }
            set
            {
                // Both distances are scaled by new/old, so their ratio is kept. Going from 2 to 3
                // multiplies each by 1.5. An old total of zero gives a non-finite factor.
                var oldVal = OverallControlDistance;
                _bladeControlDistance *= (value / oldVal);
                _tipControlDistance *= (value / oldVal);
                OnChanged();
            }
        }

        [Category("Edge Design Parameters")]
        [Description("This is the length of the flat section of the protuberance blade.")]
        [CALLEMEXAttribute(
            DisplayName = "Protuberance Length",
            UnitsType = MeasurementType.Distance
        )]
        public double ProtuberanceLength
        {
            // Read-only; taken from the nominal shape.
            get { return VVJT.INV; }
        }
        #endregion

       
        #region ==Overridden Design Properties==

        /// <summary>
        /// Read only string with the gear type name
        /// </summary>
        public override TranslatableString0Parameters JNV => _strDesignTypeName;

        #endregion

        #region ==Design Manipulation==

        /// <summary>
        /// Resets the design to the default
        /// </summary>
        public override void GNV()
        {
            // Specific AA mode is left first, so the OnChanged calls below may start the tip
            // distance solve.
            if (IsInSpecificAAManufactureMode)
            {
                IsInSpecificAAManufactureMode = false;
            }

            // With QNV off, the max, min and highest-SAP shapes all fall back to the nominal one.
            if (QNV)
            {
                QNV = false;
            }

            // Only Arc designs are converted to a spline edge; a design already on a spline edge
            // is left unchanged.
            if (DIJT == HobEdgeTypes.Arc)
            {
                if (NPV)
                {
                    // The protuberance height is read before the edge type changes and is then set
                    // as the edge height, so the spline edge ends where the protuberance starts.
                    var protuberanceHeight = VPV;
                    DIJT = HobEdgeTypes.CatmullRomSpline;
                    XPV = protuberanceHeight;
                    EIJT = 0.5 * VVJT.GWJT;
                    RPV = 0.0;
                    // MIJT is not set on this path: with a protuberance, outside AA mode and on a
                    // spline edge, each OnChanged above already solved the tip distance.
                    return;
                }

                // Estimate the edge from the nominal hob design
                var toothHeight = VVJT.ANV;
                // The tooth height was read while the edge was still Arc. Without a protuberance
                // OnChanged does no solve, so MIJT is given half of UWJT explicitly below.
                DIJT = HobEdgeTypes.CatmullRomSpline;
                XPV = toothHeight;
                EIJT = 0.5 * VVJT.GWJT;
                MIJT = 0.5 * VVJT.UWJT;
            }
        }
        #endregion

        #region ==Constraints==

        /// <summary>
        /// Value constraints for properties
        /// </summary>
        /// <remarks>
        /// All properties in components must have constraints implemented otherwise
        /// the component will never show a valid design
        /// </remarks>
        public override IUN[] TNV
        {
            get
            {
                // Three constraints always apply (EIJT, RPV, SDL). The protuberance adds four more
                // (gamma, OPV, ProtuberanceHeightFromEdgeDesign, XPV), making seven; otherwise
                // MIJT alone makes four.
                IUN[] constr =
                    new IUN[NPV ? 7 : 4];
                int i = 0;

                // The blade control distance may run from 0.0001 up to the nominal GWJT.
                DoubleRange bladeControlDistanceRange = new DoubleRange(
                    0.0001,
                    VVJT.GWJT);
                constr[i++] = CreateValueConstraint(this, (x => x.EIJT), bladeControlDistanceRange, 1e-6);

                // Example: nominal thickness 0.007, SDL 0.0074 and JBO 20° give 0.007 −
                // 2·0.0074·0.36397 ≈ 0.00161 as the widest flat tip.
                var maximumFlatTipWidth = VVJT.XNV - 2 * VVJT.SDL * Tan(JBO);
                DoubleRange filletRadiusRange = new DoubleRange(0.000001, maximumFlatTipWidth);

                constr[i++] = CreateValueConstraint(this, (x => x.RPV), filletRadiusRange, 0.01e-3);

                // The addendum range is ±25% of its current value, so the range moves each time
                // SDL changes.
                constr[i++] = CreateValueConstraint(this, (x => x.SDL), new DoubleRange(0.75 * SDL, 1.25 * SDL), 1e-7);

              

                if (NPV)
                {
                    // Gamma may lie from 0 to just under JBO. The step is one tenth of the upper
                    // bound, so 20° gives a step of about 2°.
                    DoubleRange protAngleRangeGamma = new DoubleRange(0, JBO - 0.0001);

                    constr[i++] = CreateValueConstraint(this,
                                                        (x => x.ProtuberanceAngleGamma),
                                                        protAngleRangeGamma,
                                                        0.1 * protAngleRangeGamma.Max);

                    // The protuberance may range from half to double its current value, in steps
                    // of 0.002·UBO.
                    constr[i++] = CreateValueConstraint(this,
                                                        (x => x.OPV),
                                                        new DoubleRange(0.5 * OPV, 2 * OPV),
                                                        0.002 * UBO);

                    constr[i++] = CreateValueConstraint(this,
                                                        (x => x.ProtuberanceHeightFromEdgeDesign),
                                                        new DoubleRange(0, Math.Max(VPV, XPV)),
                                                        0.01 * UBO);

                    // The edge height may range from half its current value up to the protuberance
                    // height, in line with the check in the XPV setter.
                    constr[i++] = CreateValueConstraint(this,
                                                        (x => x.XPV),
                                                        new DoubleRange(0.5 * XPV, VPV),
                                                        0.01 * UBO);
                }
                else
                {
                    // EIJT is set for the duration of the range calculation and
                    // then restored. Each assignment fires OnChanged.
                    double controlDistance = EIJT;
                    // The temporary blade distance fires OnChanged, but with no protuberance no
                    // root solve runs. UWJT below is read while EIJT is at 90% of GWJT.
                    EIJT = 0.9 * VVJT.GWJT;
                    var controlDistanceRange = new DoubleRange(1e-6, VVJT.UWJT);
                    EIJT = controlDistance;
                    constr[i++] = CreateValueConstraint(this, (x => x.MIJT), controlDistanceRange, 1e-6);
                }

                return constr;
            }
        }

        /// <summary>
        /// Finds the tip control distance at which the max-material shape, built with that tip
        /// distance and the current blade distance, has the nominal protuberance GVJT.
        /// </summary>
        private void SetTipEdgeControlDistanceAtMaxMaterialEdgeRadius()
        {
            if (!NPV)
            {
                // OnChanged calls this only when NPV holds, so the throw is reached only by other
                // callers.
                throw new InvalidOperationException("No protuberance desired. ");
            }

            // Ensure the derived designs are re created
            Cache.AT();

            // Root of GetControlDistance searched on tip distances from 1e-9 to 0.2, with 1e-9
            // tolerances.
            FRN rootFinder = new IRN(new CRN(GetControlDistance), new DoubleRange(1.0E-9, 0.2), 1E-09, 1E-09);
            double controlDistance = rootFinder.FU();
            // A NaN result, which is what the check below guards against, leaves the previous tip
            // distance in place.
            if (!double.IsNaN(controlDistance))
            {
                // This writes the field rather than the MIJT property. The property
                // setter calls OnChanged, which would start this solve again.
                _tipControlDistance = controlDistance;
            }
        }

        /// <summary>
        /// Residual for the solve: protuberance of the max-material shape at tip distance P, minus
        /// the nominal GVJT. It is zero where the two agree.
        /// </summary>
        private double GetControlDistance(double P, params object[] TT)
        {
            IBD maxMaterial = VVJT.GetMaximumMaterialDesign(P, EIJT);
            double H = VVJT.GetProtuberance(maxMaterial) - VVJT.GVJT;
            return H;
        }      

        #endregion

        #region ==Strategies==

        [CALLEMEXAttribute(DisplayName = "Has Semi Topping Blade?")]
        [Description("Determines if the hob has a semi topping blade.")]
        public override bool PPV
        {
            get { return _hasSemiToppingBlade; }
            set
            {
                // Only a real change acts. Turning the blade off keeps its height and angle.
                if (_hasSemiToppingBlade != value)
                {
                    _hasSemiToppingBlade = value;
                    if (_hasSemiToppingBlade)
                    {
                        // Example: TUL 0.0118, HUL 0.005 and a stored height of 0.02 give
                        // Min(0.0118 − PNT, Min(0.0118, 0.007)), which is 0.007 when PNT is below
                        // 0.0048.
                        if (SemiToppingHeight > TUL ||
                            SemiToppingHeight < VVJT.HUL)
                        {
                            SemiToppingHeight = Min(TUL - GearDimensions.PNT, Min(TUL, VVJT.HUL + 2e-3));
                        }

                        // The stored angle is kept only if it lies strictly between JBO and 99% of
                        // ELJT; otherwise the middle of that range is used. It is written to the
                        // field, so only the OnChanged below fires.
                        var ValidAps = new DoubleRange(JBO, 0.99 * VVJT.ELJT);
                        if (!ValidAps.ContainsStrictly(_semiToppingAngle))
                        {
                            _semiToppingAngle = ValidAps.Middle;
                        }
                    }
                    OnChanged();
                }
            }
        }

       

        #endregion

        public double ReferenceDiameter
        {
            // Read-only alias of YDL. ENV uses it to cap the edge radius.
            get { return YDL; }
        }

        #region ==Report Properties==

        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                // Base properties come first, then the ones this hob adds, depending on edge type,
                // protuberance and mode settings.
                foreach (var property in base.readOnlyProperties)
                {
                    yield return property;
                }

                // With an Arc edge these three are read from the nominal shape, so they are listed
                // as not editable.
                if (DIJT == HobEdgeTypes.Arc)
                {
                    yield return () => ProtuberanceLength;
                    yield return () => RPV;
                    yield return () => XPV;
                }

                if (NPV)
                {
                    yield return () => ProtuberanceLength;
                    yield return () => MIJT;
                }

                // When this setting is active the list stops here, leaving out QNV, the AA mode
                // and the tolerances.
                if (XMLSettings.IsActive(XMLSettingOption.READ_ONLY_MANUFACTURING_MODES))
                {
                    yield break;
                }

                yield return () => QNV;
                yield return () => IsInSpecificAAManufactureMode;

                // With QNV on, the tolerance inputs are added to this list as well.
                if (QNV)
                {
                    foreach (var property in toleranceProperties)
                    {
                        yield return property;
                    }
                }
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Built from the base list plus, for this hob, the inputs that do not apply to the
                // current edge type, features and modes.
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // GCJT is added in every case.
                yield return () => GCJT;

                if (DIJT == HobEdgeTypes.Arc)
                {
                    yield return () => MIJT;
                    yield return () => EIJT;
                    yield return () => OverallControlDistance;
                    yield return () => ControlDistanceRatio;
                    yield return () => ProtuberanceHeightFromEdgeDesign;
                }
                else if (DIJT == HobEdgeTypes.CatmullRomSpline)
                {
                    yield return () => KPV;
                    yield return () => IsInSpecificAAManufactureMode;
                    yield return () => UCJT;
                }

                // Without a protuberance all protuberance inputs are added, ProtuberanceLength
                // included.
                if (!NPV)
                {
                    yield return () => ProtuberanceLength;
                    yield return () => VPV;
                    yield return () => ProtuberanceAngleGamma;
                    yield return () => OPV;
                    yield return () => ProtuberanceFactor;
                }

                if (!PPV)
                {
                    yield return () => LPV;
                    yield return () => SemiToppingHeight;
                    yield return () => WPV;
                }

                // With QNV on, only the tolerances of absent features are added (semi-topping,
                // protuberance, and the edge radius on a spline edge); with it off, all seven are.
                if (QNV)
                {
                    if (!PPV)
                    {
                        yield return () => SemiTippingAngleTolerance;
                        yield return () => SemiToppingBladeHeightTolerance;
                    }

                    if (!NPV)
                    {
                        yield return () => ProtuberanceHeightTolerance;
                        yield return () => ProtuberanceTolerance;
                    }

                    if (DIJT == HobEdgeTypes.CatmullRomSpline)
                    {
                        yield return () => EdgeRadiusTolerance;
                    }
                }
                else
                {
                    foreach (var property in toleranceProperties)
                    {
                        yield return property;
                    }
                }

                // In specific AA mode the edge, protuberance and semi-topping inputs are all
                // added, since updateStatus then reports the linked gears' status for them.
                if (IsInSpecificAAManufactureMode)
                {
                    yield return () => NPV;
                    yield return () => VPV;
                    yield return () => ProtuberanceAngleGamma;
                    yield return () => DIJT;
                    yield return () => KPV;
                    yield return () => UCJT;
                    yield return () => PPV;
                    yield return () => LPV;
                    yield return () => SemiToppingHeight;
                    yield return () => WPV;
                    yield return () => RPV;
                    yield return () => XPV;
                    yield return () => EIJT;
                    yield return () => OverallControlDistance;
                    yield return () => ControlDistanceRatio;
                    yield return () => MIJT;
                    yield return () => OPV;
                    yield return () => ProtuberanceFactor;
                }
            }
        }

        /// <summary>
        /// The seven tolerance inputs, shared by the two lists above.
        /// </summary>
        private IEnumerable<Expression<GXL>> toleranceProperties
        {
            get
            {
                yield return () => SemiTippingAngleTolerance;
                yield return () => SemiToppingBladeHeightTolerance;
                yield return () => AddendumTolerance;
                yield return () => NormalThicknessTolerance;
                yield return () => EdgeRadiusTolerance;
                yield return () => ProtuberanceHeightTolerance;
                yield return () => ProtuberanceTolerance;
            }
        }

        #endregion

        [Description("This is the greatest distance of protuberance of the cutter tip, perpendicular to the main blade in the hob normal plane.")]
        [CALLEMEXAttribute(DisplayName = "Protuberance", Abbreviation = "&sigma;<sub>P</sub>", 
         UnitsType = MeasurementType.Distance)]
        [GreaterThanValue(0.0, double.MaxValue)]
        [Category("Edge Design Parameters")]
        public override double OPV
        {
            // The stored value survives switching the protuberance off and comes back when it is
            // switched on.
            get { return _hasProtuberance ? _protuberance : 0; }
            set
            {
                // Negative or NaN input throws only while the protuberance is on; otherwise it is
                // dropped without a change or an OnChanged.
                if (value < 0 || double.IsNaN(value))
                {
                    if (NPV)
                    {
                        throw new ArgumentOutOfRangeException("Protuberance", "Protuberance value must be greater than zero: ");
                    }
                    return;
                }
                // Assigning the same value fires nothing, so no refit runs.
                if (_protuberance != value)
                {
                    _protuberance = value; OnChanged();
                }
            }
        }

        /// <summary>
        /// The hob protuberance factored by normal module size
        /// </summary>
        [Category("Edge Design Parameters")]
        [Description("This is the greatest distance the protuberance and fillet section project from the plane of the blade face, factored by normal module.")]
        [CALLEMEXAttribute(DisplayName = "Protuberance Factor", Abbreviation = "", UnitsType = MeasurementType.Ratio1)]
        public double ProtuberanceFactor
        {
            // Example: OPV 4.2e-5 with UBO 0.0041 gives a factor of about 0.01024.
            get { return OPV / UBO; }
            // Goes through the OPV setter, so its checks and its skip on an unchanged value apply.
            set { OPV = value * UBO; }
        }

        #region __EVENT_HANDLERS__

        /// <summary>
        /// The solve runs before base.OnChanged, so whatever the base call does sees the refit tip
        /// distance. Every setter in this class that calls OnChanged can trigger it, the tolerance
        /// setters included.
        /// </summary>
        public override void OnChanged()
        {
            if (!IsInSpecificAAManufactureMode &&
                DIJT == HobEdgeTypes.CatmullRomSpline &&
                NPV)
            {
                SetTipEdgeControlDistanceAtMaxMaterialEdgeRadius();

            }
            base.OnChanged();
        }

        #endregion

        #region ==Protuberance, Semi Topping and Tolerances==

        [Category("Edge Design Parameters")]
        [CALLEMEXAttribute(DisplayName = "Protuberance Height", Abbreviation = "H<sub>p</sub>", UnitsType = MeasurementType.Distance)]
        [Description("This is the height below the hob tip at which the protuberance blade starts.")]
        public override double VPV
        {
            get { return _protuberanceHeight; }
            // Fires OnChanged, which refits the tip distance in spline-with-protuberance mode.
            set { _protuberanceHeight = value; OnChanged(); }
        }

        [Description("This is the height below the hob tip at which the semi-topping blade starts.")]
        [CALLEMEXAttribute(DisplayName = "Semi Topping Height", Abbreviation = "h<sub>aps</sub>", UnitsType = MeasurementType.Distance)]
        public double SemiToppingHeight
        {
            get { return _semiToppingHeight; }
            // Stored as given; PPV and ENV are where the range of this value is adjusted.
            set { _semiToppingHeight = value; OnChanged(); }
        }

        [CALLEMEXAttribute(DisplayName = "Semi Topping Start", Abbreviation = "h<sub>2</sub>", UnitsType = MeasurementType.Distance)]
        [Description("This is the distance of the start of the semi-topping blade relative to the hob datum.")]
        public override double WPV
        {
            // This is relative to the hob datum. The start and the height always differ by
            // SDL.
            get { return SemiToppingHeight - SDL; }
            // Example: a start of 0.004113 with SDL 0.00743 stores a height of 0.011543.
            set { SemiToppingHeight = value + SDL; }
        }

        [Description("The angle of the semi-topping blade from the vertical.")]
        [CALLEMEXAttribute(DisplayName = "Semi Topping Pressure Angle", Abbreviation = "&alpha;<sub>ps</sub>", UnitsType = MeasurementType.Angle)]
        public override double LPV
        {
            get { return _semiToppingAngle; }
            // No range check here; PPV resets the angle only when the blade is switched on.
            set { _semiToppingAngle = value; OnChanged(); }
        }

        [Description("The semi topping pressure angle may vary by ± half this value.")]
        [CALLEMEXAttribute(DisplayName = "Semi Topping Pressure Angle Tolerance", UnitsType = MeasurementType.AngleSmall)]
        public double SemiTippingAngleTolerance
        {
            get { return _semiToppingAngleTolerance; }
            set { _semiToppingAngleTolerance = value; OnChanged(); }
        }

        [CALLEMEXAttribute(DisplayName = "Semi Topping Blade Height Tolerance", UnitsType = MeasurementType.Distance)]
        [Description("This is the tolerance of the start of the semi topping blade height relative to the hob reference diameter. This is independent of the Addendum tolerance.The semi topping blade height angle may vary by ± half this value.")]
        public double SemiToppingBladeHeightTolerance
        {
            get { return _semiToppingBladeHeightTolerance; }
            set { _semiToppingBladeHeightTolerance = value; OnChanged(); }
        }

        [Description("The addendum may vary by ± half this value.")]
        [CALLEMEXAttribute(DisplayName = "Addendum Tolerance", UnitsType = MeasurementType.Distance)]
        public double AddendumTolerance
        {
            get { return _addendumTolerance; }
            set { _addendumTolerance = value; OnChanged(); }
        }

        [Description("The normal thickness may vary by ± half this value.")]
        [CALLEMEXAttribute(DisplayName = "Normal Thickness Tolerance", UnitsType = MeasurementType.Distance)]
        public double NormalThicknessTolerance
        {
            get { return _normalThicknessTolerance; }
            set { _normalThicknessTolerance = value; OnChanged(); }
        }

        [CALLEMEXAttribute(DisplayName = "Edge Radius Tolerance", UnitsType = MeasurementType.Distance)]
        [Description("The tip edge radius may vary by ± half this value.")]
        [Category("Edge Design Parameters")]
        public double EdgeRadiusTolerance
        {
            get { return _edgeRadiusTolerance; }
            set { _edgeRadiusTolerance = value; OnChanged(); }
        }

        [Category("Edge Design Parameters")]
        [Description("The protuberance height may vary by ± half this value.")]
        [CALLEMEXAttribute(DisplayName = "Protuberance Height Tolerance", UnitsType = MeasurementType.Distance)]
        public double ProtuberanceHeightTolerance
        {
            get { return _protuberanceHeightTolerance; }
            set { _protuberanceHeightTolerance = value; OnChanged(); }
        }

        [CALLEMEXAttribute(DisplayName = "Protuberance Tolerance", UnitsType = MeasurementType.Distance)]
        [Category("Edge Design Parameters")]
        [Description("The protuberance may vary by ± half this value.")]
        public double ProtuberanceTolerance
        {
            get { return _protuberanceTolerance; }
            set { _protuberanceTolerance = value; OnChanged(); }
        }

        [CALLEMEXAttribute(DisplayName = "Protuberance Height Relative to Edge Height", UnitsType = MeasurementType.Distance)]
        [Browsable(false)]
        [Description("This is the height below the end of the edge circle, at which the protuberance blade starts from the main blade.")]
        [Category("Edge Design Parameters")]
        public double ProtuberanceHeightFromEdgeDesign
        {
            // Example: VPV 0.006 with an edge height of 0.004 gives 0.002. For an Arc edge the
            // edge height is the nominal ANV.
            get { return _protuberanceHeight - EdgeHeight; }
            // Goes through the VPV setter, so OnChanged fires. The edge height used is read at the
            // time of the call.
            set { VPV = value + EdgeHeight; }
        }

        #endregion

        #region ==Nominal Hob Shape==

        /// <summary>
        /// Calculated properties of the nominal hob shape
        /// </summary>
        [ExpandableProperty("Nominal Hob Shape")]
        [Browsable(false)]
        public IBD VVJT
        {
            // Built lazily from this hob and reused from Cache under "IBD". The root solve calls
            // Cache.AT before it starts.
            get
            {
                IBD result;
                if (!Cache.TryGetValue("IBD", out result))
                {
                    Cache["IBD"] = result = new IBD(this);
                }
                return result;
            }
        }
        #endregion

        /// <summary>
        /// Read only nominal rack derived from ISO approximation to the hob blade profile.
        /// </summary>
        [ExpandableProperty("Nominal Rack Shape")]
        [Browsable(false)]
        public override RBD CPV => VVJT;

        #region ==Min Max Design==

        /// <summary>
        /// Max-material shape handed to the cutter base.
        /// </summary>
        public override XBD MNV => MaxHobDesign;

        /// <summary>
        /// Calculated properties of the maximum material hob shape
        /// </summary>
        [ExpandableProperty("Maximum Hob Material Shape")]
        [Browsable(false)]
        public IBD MaxHobDesign
        {
            get
            {
                // Without QNV no tolerances apply, so the nominal shape is returned.
                if (!QNV)
                {
                    return VVJT;
                }

                IBD result;
                if (!Cache.TryGetValue("MaxHobDesign", out result))
                {
                    // Each full-band tolerance is applied at half, the ±half the descriptions
                    // state, in the direction that adds material. Example: an addendum tolerance
                    // of 0.0002 raises SDL by 0.0001.
                    var design = new IBD(this);
                    design.KPV -= EdgeRadiusTolerance * 0.5;
                    design.GVJT += ProtuberanceTolerance * 0.5;
                    design.VPV += ProtuberanceHeightTolerance * 0.5;
                    design.SDL += AddendumTolerance * 0.5;
                    design.XNV += NormalThicknessTolerance * 0.5;
                    design.WPV -= SemiToppingBladeHeightTolerance * 0.5;
                    design.LPV += _semiToppingAngleTolerance * 0.5;
                    Cache["MaxHobDesign"] = result = design;
                }
                return result;
            }
        }
        #endregion

        /// <summary>
        /// Min-material shape handed to the cutter base.
        /// </summary>
        public override XBD UNV => MinHobDesign;

        #region ==Min Hob Design and Multi Start Hobs==

        /// <summary>
        /// Calculated properties of the Minimum material hob shape
        /// </summary>
        [Browsable(false)]
        [ExpandableProperty("Minimum Hob Material Shape")]
        public IBD MinHobDesign
        {
            get
            {
                if (!QNV)
                {
                    return VVJT;
                }

                IBD result;
                if (!Cache.TryGetValue("MinHobDesign", out result))
                {
                    // Every offset in MaxHobDesign is applied here with the opposite sign, under a
                    // separate cache key.
                    var design = new IBD(this);
                    design.KPV += EdgeRadiusTolerance * 0.5;
                    design.GVJT -= ProtuberanceTolerance * 0.5;
                    design.VPV -= ProtuberanceHeightTolerance * 0.5;
                    design.SDL -= AddendumTolerance * 0.5;
                    design.XNV -= NormalThicknessTolerance * 0.5;
                    design.WPV += SemiToppingBladeHeightTolerance * 0.5;
                    design.LPV -= _semiToppingAngleTolerance * 0.5;
                    Cache["MinHobDesign"] = result = design;
                }

                return result;
            }
        }

        #region ==Manufacturing Hobs==

        /// <summary>
        /// Highest-SAP shape handed to the cutter base.
        /// </summary>
        public override XBD RNV { get { return HighestSAPHob; } }

        public IBD HighestSAPHob
        {
            get
            {
                if (!QNV)
                {
                    return VVJT;
                }

                IBD result;
                if (!Cache.TryGetValue("HighestSAPHob", out result))
                {
                    // Same offsets as MaxHobDesign except SDL, which is lowered by half the
                    // addendum tolerance instead of raised.
                    var design = new IBD(this);
                    design.KPV -= EdgeRadiusTolerance * 0.5;
                    design.GVJT += ProtuberanceTolerance * 0.5;
                    design.VPV += ProtuberanceHeightTolerance * 0.5;
                    design.SDL -= AddendumTolerance * 0.5;
                    design.XNV += NormalThicknessTolerance * 0.5;
                    design.WPV -= SemiToppingBladeHeightTolerance * 0.5;
                    design.LPV += _semiToppingAngleTolerance * 0.5;
                    Cache["HighestSAPHob"] = result = design;
                }
                return result;
            }
        }

        #endregion
        #endregion



        #region ==Status==

        protected override void updateStatus(HAL status)
        {
            // The base checks run first; the checks below add to the same status.
            base.updateStatus(status);
            // Each failed count check stops the later checks.
            if (PXL.P(status, this, x => x.TCJT).NT(1.0, 0.0))
            {
                return;
            }

            if (PXL.P(status, this, x => x.BAJT).NT(1, 0.0))
            {
                return;
            }

            if (IsInSpecificAAManufactureMode)
            {
                // Each linked gear that has a gear and whose status has EHGT set has its status
                // merged into this one.
                foreach (SpecificGearLink gearLink in SpecificGears)
                {
                    if (gearLink.Gear != null && gearLink.Status.EHGT)
                    {
                        status.FZRG(gearLink.Status);
                    }
                }
            }

            // Example: HWO 0.1 and 17 gashes give bounds of about 0.003259 to 0.003928.
            PXL.TT(status, this, x => x.SecondaryBladeRelief).BT(MinSecondaryBladeRelief, MaxSecondaryBladeRelief);
        }

        protected override bool FNV(FZD gear, bool checkOnly, string context, HAL status)
        {
            // The internal-gear message is added to the status; the value returned is the base
            // result.
            bool result = base.FNV(gear, checkOnly, context, status);
            if (gear.QBO == InternalExternalType.Internal)
            {
                PXL.ET(status, _strInternalGearsCannotBeHobbed);
            }
            return result;
        }

        #endregion

        #region ==Design From Gear==

        /// <summary>
        /// Builds the hob inputs from a gear, its allowances, a protuberance specification and an
        /// optional semi-topping.
        /// </summary>
        public override void ENV(KGM gear, EZD allowances, XWD protuberanceSpecification,
                                               SBD settings, FWD semiTopping = null)
        {
            var geometry = (KGM)gear;

            UBO = geometry.UBO;
            // Example: root diameter 0.090, module 0.004 and XDQT 0.1 give 0.0904.
            double adjustedRootDiameter = gear.TWO + geometry.UBO * allowances.XDQT;
            // Example: with HWO 0.110 on the gear and FDQT 0.25, TUL = 0.5·(0.110 − 0.0904) +
            // 0.001 = 0.0108.
            TUL = 0.5 * (gear.HWO - adjustedRootDiameter) + allowances.FDQT * geometry.UBO;
            JBO = geometry.JBO;

            double hobAddendum = CylindricalGearFormulae.ReferenceDiameter(geometry) / 2.0 - adjustedRootDiameter / 2.0;
            // Example: module 0.004 gives a pitch of 0.012566, less the gear tooth thickness.
            double spaceWidth = PI * geometry.UBO - gear.XNV;
            QCJT(spaceWidth, hobAddendum);

            // When XBP.WG holds for the specified protuberance and 0.0, the hob gets no
            // protuberance.
            if (XBP.WG(protuberanceSpecification.DT, 0.0))
            {
                NPV = false;
            }
            else
            {
                // The flag is set first, so the OPV setter refuses a negative value, and the
                // default angle below is taken with the new edge radius in place.
                NPV = true;
                OPV = protuberanceSpecification.DT;
                KPV = protuberanceSpecification.GT;
                IPV = GetDefaultProtuberancePressureAngle();
            }

            if (NPV)
            {
                // While the protuberance height is below the nominal CVJT, the edge radius shrinks
                // by 5% each pass: 0.001, 0.00095, 0.0009025 and so on.
                while (VPV < VVJT.CVJT)
                {
                    KPV = KPV * 0.95;
                }
            }

            // This runs whether or not there is a protuberance. It sets the edge radius to the
            // specified value (with a protuberance, the one the loop above left), limited by the
            // reference diameter.
            KPV = Min(NPV ? KPV : protuberanceSpecification.GT, ReferenceDiameter);

            // Without a semi-topping specification the height is TUL and the angle 45°; PPV is
            // left as it was.
            if (semiTopping == null)
            {
                SemiToppingHeight = TUL;
                LPV = UnitConversions.ToRadians(45);
            }
            else
            {
                // The base diameter at the semi-topping diameter gives a transverse pressure angle
                // at the reference diameter, which tan αn = tan αt·cos β turns into a normal
                // angle.
                double semiToppingDiameter = semiTopping.ET;
                double semiToppingBaseDiameter = Cos(semiTopping.QT) * semiToppingDiameter;
                double referenceDiameter = CylindricalGearFormulae.ReferenceDiameter(geometry);
                double transversePressureAngle = Acos(semiToppingBaseDiameter / referenceDiameter);
                double referenceHelixAngle = CylindricalGearFormulae.HelixAngleAtDiameter(gear, referenceDiameter);
                double normalPressureAngle = Atan(Tan(transversePressureAngle) * Cos(referenceHelixAngle));

                // The semi topping angle is rounded to the nearest whole degree
                LPV = UnitConversions.ToRadians(Round(UnitConversions.ToDegrees(normalPressureAngle)));

                // The rounded normal angle is turned back to transverse, giving the base diameter
                // and roll angle that the rounded blade implies.
                double roundedTransverseAngle = Atan(Tan(LPV) / Cos(referenceHelixAngle));
                double roundedBaseDiameter = referenceDiameter * Cos(roundedTransverseAngle);
                double rollAngle = Acos(roundedBaseDiameter / semiToppingDiameter);
                double gearPressureAngle = CylindricalGearFormulae.PressureAngleAtDiameter(gear, referenceDiameter);
                double radialOffset = referenceDiameter / 2.0 - semiToppingDiameter / 2.0 * Cos(rollAngle - roundedTransverseAngle);
                double transverseThickness = (double)XNV / Cos(referenceHelixAngle);
                double angularOffset = rollAngle - roundedTransverseAngle - semiTopping.JT;
                double transversePitch = CylindricalGearFormulae.TransversePitch(UBO, referenceHelixAngle);
                double rackHeight = CylindricalGearFormulae.HeightForSpaceWidth(spaceWidth, UBO, JBO);

                // Tangential offset of the semi-topping flank against the rack flank, from the
                // angular offset, half the transverse pitch, half the thickness and the rack
                // height.
                double tangentialOffset = -referenceDiameter / 2.0 * angularOffset - transversePitch / 2.0
                                          + (transverseThickness / 2.0 + rackHeight * Tan(gearPressureAngle))
                                          - radialOffset / Tan(roundedTransverseAngle);
                double intersectionOffset = radialOffset - tangentialOffset / Tan(roundedTransverseAngle);
                double intersectionHeight = intersectionOffset / (1.0 - Tan(gearPressureAngle) / Tan(roundedTransverseAngle));
                // Start of the semi-topping blade measured on the rack height.
                double semiToppingStart = rackHeight - intersectionHeight;

                // Stored as a height, start + SDL, matching how WPV relates the two.
                SemiToppingHeight = semiToppingStart + SDL;
                // Set after the height. If the blade was off, the PPV setter resets the height
                // only when it falls outside HUL to TUL.
                PPV = true;
            }

            // The relief is recomputed at 11° from the hob's current HWO and BAJT.
            SecondaryBladeRelief = defaultSecondaryBladeRelief;
        }

        private double GetDefaultProtuberancePressureAngle()
        {
            // The candidate angles of the protuberance blade from the main blade run from the
            // ceiling of the nominal minimum protuberance pressure angle, at least 5°, up to the
            // floor of the main pressure angle less that minimum, the largest that keeps the
            // protuberance pressure angle within its valid range. An empty or inverted range gives
            // no steps.
            var angleRangeInDegrees = DoubleRange.CreateRangeExplicit(
                Math.Max((int)Math.Ceiling(UnitConversions.ToDegrees(VVJT.RVJT)), 5),
                (int)Math.Floor(UnitConversions.ToDegrees(JBO - VVJT.RVJT)));

            // Half-degree steps. Example: a range of 5° to 12° has a spread of 7, giving 14 steps.
            int numberOfSteps = (int)Math.Round(angleRangeInDegrees.Spread / 0.5);
            if (numberOfSteps > 0)
            {
                foreach (double angleInDegrees in angleRangeInDegrees.GriddedValues(numberOfSteps, false))
                {
                    // Candidate alpha = JBO − gamma. Its height from UVJT is accepted once it is
                    // not above SDL, a test that also accepts NaN.
                    double protuberancePressureAngle = JBO - UnitConversions.ToRadians(angleInDegrees);
                    double protuberanceHeight = VVJT.UVJT(protuberancePressureAngle);
                    if (!(protuberanceHeight > SDL))
                    {
                        return protuberancePressureAngle;
                    }
                }
            }

            // When no step qualifies, the middle of the nominal alpha range is used.
            var validRange = new DoubleRange(VVJT.RVJT, VVJT.QVJT);
            return validRange.Middle;
        }

        #endregion

        #region ==Conversions==

        /// <summary>
        /// Builds a shaper that shares this hob's module, pressure angle, thickness, addendum and
        /// edge radius, with the given helix angle.
        /// </summary>
        public YYD CreateEquivalentShaper(double helixAngle)
        {
            var shaper = new YYD();
            shaper.SYO = 10000.0;
            shaper.UBO = UBO;
            shaper.JBO = JBO;
            shaper.MBO = helixAngle;
            // A positive helix angle gives a right hand; zero or negative gives left.
            shaper.VKJT = helixAngle > 0 ? Hand.Right : Hand.Left;
            shaper.AEJT.WTXT.ROXT = new Overridable<double>(XNV.Value, true);
            // MPJT is SDL minus the shaper's ROXT times the module.
            shaper.MPJT = SDL - (double)shaper.AEJT.WNJT.ROXT * UBO;
            shaper.KPV = KPV;
            shaper.IPJT = ShaperEdgeTypes.SingleCircle;

            // The protuberance is passed on only when it is on and positive. Its height then comes
            // from the shaper's own TBJT.
            if (NPV && OPV > 0)
            {
                shaper.NPV = true;
                shaper.OPV = OPV;
                shaper.VPV = shaper.KNJT.TBJT;
                shaper.KPV = Math.Min(shaper.KNJT.HBJT, shaper.KPV);
            }
            else
            {
                // In both branches the edge radius is capped at the shaper's HBJT.
                shaper.KPV = Math.Min(shaper.KNJT.HBJT, shaper.KPV);
            }

            shaper.CPJT = false;
            return shaper;
        }

        /// <summary>
        /// Starts from the default hob and overwrites its values from the sheet in an order that
        /// the setters need.
        /// </summary>
        public static VYD CreateFromDataSheet(HobDataSheet dataSheet)
        {
            var hob = new VYD();
            hob.SDL = dataSheet.Addendum;
            hob.HCJT = dataSheet.Dedendum;
            // JBO is set before the module, because the fallback formula reads it.
            hob.JBO = dataSheet.PressureAngle;

            if (dataSheet.NormalModule != 0)
            {
                hob.UBO = dataSheet.NormalModule;
            }
            else
            {
                // Example: module 4, lead angle 3° and JBO 20° give 4·0.99863/0.93969 ≈ 4.251.
                hob.UBO = dataSheet.Module * Math.Cos(dataSheet.LeadAngle) / Math.Cos(hob.JBO);
            }

            // Replaces the constructor's overridden thickness with a default Overridable.
            hob.XNV = new Overridable<double>();

            // A nonzero tip radius is stored in KPV; a zero one sets UCJT instead.
            if (dataSheet.TipRadius != 0)
            {
                hob.KPV = dataSheet.TipRadius;
            }
            else
            {
                hob.UCJT = true;
            }

            // NPV is still true from the constructor, so a negative sheet value throws here.
            hob.OPV = dataSheet.Protuberance;
            hob.ProtuberanceAngleGamma = dataSheet.ProtuberanceAngle;
            // Switched on before WPV and LPV, so the PPV setter's range reset runs first and the
            // sheet values then overwrite it.
            hob.PPV = true;
            // The WPV setter adds SDL, which was set from the sheet at the start.
            hob.WPV = dataSheet.SemiToppingStart;
            hob.LPV = dataSheet.SemiToppingAngle;
            return hob;
        }

        /// <summary>
        /// The hob of an FCA input file (IYU.SIFT). Nothing in the code describes the FCA input's
        /// format (only its file filter, *.txt), so no file can be read into a hob: the import is refused.
        /// </summary>
        public static VYD DPJT(MCV P)
        {
            // Throws on every call, naming the file in the message.
            throw new CommandFailedException("The FCA input file format is not in the code: nothing describes how " + P.FileName + " gives a hob", null);
        }

        #endregion
    }
}
