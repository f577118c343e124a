/*
 * Describes a grinding-worm tool whose shape-related members all resolve to one nominal shape
 * object, which is built lazily from this tool and kept in Cache. RPV and XPV are read from that
 * shape and reported as read-only. Protuberance, semi-topping and tolerance members return fixed
 * false or NaN values and throw on assignment. ENV first copies UBO and JBO from P, then derives
 * TUL and a target depth, passes them to QCJT, and finally caps KPV by half the shape's tip width.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using static System.Math;

namespace CALLEMEX
{
	[Description("Cylindrical Gear Grinding Worm")]
    public sealed class JBD : NWD
	{
		#region Public Constructors

        /// <summary>
        /// Sets fixed defaults. JBO holds radians, so the 20 is converted before it is stored, and
        /// XNV is wrapped in an Overridable.
        /// </summary>
        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        public JBD()
        {
            HWO = 0.4;
            HFU = Gears.WormType.ZI;
            UBO = 0.0041;
            JBO = UnitConversions.ToRadians(20);
            XNV = new Overridable<Double>(0.007063);
            TUL = 0.0118;
            SDL = 0.00743;
            KPV = 0.0012;
        }

		public JBD(JBD P)
			: base(P)
		{
			// The copy takes the worm's saved inputs (tip diameter, addendum, whole depth, threads...).
			PropertyCopier.SetProperties(this, P);
		}

		#endregion Public Constructors

		#region Public Properties

        private static readonly TranslatableString0Parameters sToolName = "Worm Grinder";

        /// <summary>
        /// Gets a display-able name for the tool.
        /// </summary>
        public override TranslatableString0Parameters JNV
        {
            get { return sToolName; }
        }
        /// <summary>
		/// The coefficient used to modify the gear addendum to determine the root diameter of the gear.
		/// </summary>
		[SFL("Clearance Coefficient", MeasurementType.Percentage)]
        public Double SOJT
        {
            get { return _o_ledge_d_clear_coef; }
            // Every assignment raises OnChanged, even when the new value equals the old one.
            set { _o_ledge_d_clear_coef = value; OnChanged(); }
        }
        [BJV("ClearanceCoefficient")]
        Double _o_ledge_d_clear_coef = 0.25;

        /// <summary>
        /// The value comes from the nominal shape. Assignment always throws, and the property is
        /// also listed in readOnlyProperties.
        /// </summary>
        [SFL("Flat Tip Width", MeasurementType.Length)]
        [System.ComponentModel.Category("Edge Design Parameters")]
        [System.ComponentModel.Description("The width of the flat top of the worm grinder tooth.")]
        public override double RPV { get { return CPV.LVJT; } set { throw new NotSupportedException(); } }

        [SFL("Edge Height", MeasurementType.Length)]
        [System.ComponentModel.Category("Edge Design Parameters")]
        [System.ComponentModel.Description("This is the height of the edge circle from the tip.")]
        public override double XPV { get { return CPV.CVJT; } set { throw new NotSupportedException(); } }

        /// <summary>
        /// Backed by a plain field, so unlike SOJT, setting it raises no OnChanged.
        /// </summary>
        public override double IPV { get { return UIU; } set { UIU = value; } }
        double UIU;

        public override Boolean PPV
        {
            get
            { return false; }
            set
            { throw new NotSupportedException("Semi Topping Blade not supported on worm grinder."); }
        }
        public override Boolean NPV
        {
            get
            { return false; }
            set
            { throw new NotSupportedException("Protuberance not supported on worm grinder."); }
        }

        [Browsable(false)]
        [ExpandableProperty("Nominal Worm Grinder Shape")]
        public ZBD HVJT
        {
            get
            {
                // The first read builds a ZBD from this tool and stores it under a fixed key.
                // Later reads return that same object for as long as the cache entry exists.
                if (!Cache.TryGet("NominalWormGrinderDesign", out ZBD rp)) { Cache["NominalWormGrinderDesign"] = rp = new ZBD(this); }
                return rp;
            }
        }

        /// <summary>
        /// Returns HVJT, so RPV, XPV and TVJT all read from the same cached shape.
        /// </summary>
        [Browsable(false)]
        [ExpandableProperty("Nominal Rack Shape")]
        public override RBD CPV { get { return HVJT; } }

        /// <summary>
        /// Shorthand for the tip width of the cutting profile.
        /// </summary>
        private double TVJT { get { return CPV.XVJT; } }

        /// <summary>
        /// MNV and UNV return the same object as CPV.
        /// </summary>
        public override XBD MNV { get { return HVJT; } }

        public override XBD UNV { get { return HVJT; } }

        public override IUN[] TNV { get { throw new NotSupportedException(); } }

        public override void GNV() { throw new NotSupportedException(); }

        [SFL("Has Tolerances?")]
        public override Boolean QNV
        {
            get
            { return false; }
            set
            { throw new NotSupportedException("Tolerances not supported on worm grinder."); }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// After the base checks, these three properties are checked only when UOO is false, and
        /// all three use the same arguments.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            if (UOO)
            { return; }
            PXL.P(status, this, R => R.OWHT).VT<int>(0, 0d);
            PXL.P(status, this, R => R.YDL).VT<int>(0, 0d);
            PXL.P(status, this, R => R.TCJT).VT<int>(0, 0d);
        }

        /// <summary>
        /// Extends the base list with the two edge values that are derived from the shape.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var P in base.readOnlyProperties)
                { yield return P; }
                yield return () => RPV;
                yield return () => XPV;
            }
        }

        #endregion Protected Methods

        /// <summary>
		/// Initialize this tool's design parameters from tool and end designs.
		/// </summary>
        public override void ENV(KGM P, EZD TT, XWD GT, SBD DT, FWD UT = null)
		{
			UBO = P.UBO;
            // Half of P's HWO minus TWO, plus an extra depth of (FDQT minus SOJT) times UBO. For
            // example, HWO 0.4, TWO 0.3, FDQT 1.25, SOJT 0.25 and UBO 0.0041 give 0.05 + 0.0041 =
            // 0.0541.
            TUL = (.5 * (P.HWO - P.TWO)) + ((TT.FDQT - SOJT) * P.UBO);
            JBO = P.JBO;

            // Uses this.UBO, which is already copied from P, so this line must stay after that
            // assignment. The result is half of CGM.RT(P) minus half of P.TWO minus SOJT times
            // UBO.
            var vkw = ((CGM.RT(P) / 2) - P.TWO / 2) - (SOJT * UBO);
            // This local shadows the RPV property. Its value is π times P.UBO minus P.XNV; for
            // example, 0.012881 − 0.007063 = 0.005818.
            var RPV = new Overridable<double>(Math.PI * P.UBO - P.XNV);
            QCJT(OverridableBase<double>.TGUG(RPV), vkw);
            // KPV is read only after QCJT, and it takes the smaller of GT.GT and half of TVJT. For
            // example, GT.GT 0.0012 and TVJT 0.002 give 0.001.
            KPV = Min(GT.GT, TVJT / 2);
        }
		#region Unsupported Properties

        //Invalid Values
        public override double VPV { get { return double.NaN; } set { throw new NotSupportedException("Protuberance not supported on worm grinder."); } }
        /// <summary>
        /// Unlike the other three unsupported values, this one returns TWO instead of NaN.
        /// </summary>
        public override double WPV { get { return TWO; } set { throw new NotSupportedException("Semi Topping Start not supported on worm grinder."); } }
        public override double OPV { get { return double.NaN; } set { throw new NotSupportedException("Protuberance not supported on worm grinder."); } }
        public override double LPV { get { return double.NaN; } set { throw new NotSupportedException("Semi Topping Angle not supported on worm grinder."); } }

        /// <summary>
        /// QNV is always listed. The five design inputs are added only when UOO is true.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var P in base.invalidReportableProperties)
                { yield return P; }
                yield return () => QNV;
                if (UOO)
                {
                    yield return () => YDL;
                    yield return () => TCJT;
                    yield return () => VKJT;
                    yield return () => OWHT;
                    yield return () => SOJT;
                }
            }
        }

		#endregion Unsupported Properties
	}
}
