/*
 * Pairs a virtual pinion and wheel of one gear type TT with their mesh and publishes the set-level
 * values. Derived classes compute the six abstract values UEV through OMV, which the attributed
 * public properties only relay. YHDT and BHDT are read from the pinion alone and DTDT from the
 * wheel alone rather than combined. The report filter hides GTDT when the type argument is exactly
 * QPG.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;

    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using Utility.Property;

    [Description("Virtual Cylindrical Gear Set")]
    public abstract class MPG<TT> : DynamicReportableProperty, MGL where TT : TPG
    {
        private readonly WIU OVG;
        private readonly TT HLG;
        private readonly TT TLG;

        /// <summary>
        /// Returns the attribute's Symbol unchanged; derived sets may override it.
        /// </summary>
        public virtual string MUO(SFL P) => P.Symbol;

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var _Property in base.invalidReportableProperties)
                    yield return _Property;

                // This is an exact type comparison: MPG<BIG> or MPG<ZIG> does not match, only
                // MPG<QPG>.
                if (typeof(TT) == typeof(QPG))
                    yield return () => GTDT;
            }
        }

        protected abstract double UEV { get; }
        protected abstract double YMV { get; }
        protected abstract double WMV { get; }
        protected abstract double MEV { get; }
        protected abstract double VMV { get; }
        protected abstract double OMV { get; }

        /// <summary>
        /// P becomes VirtualPinion and a becomes VirtualWheel; the constructor does not check that
        /// both were built from the mesh GT.
        /// </summary>
        protected MPG(TT P, TT a, WIU GT)
        {
            HLG = P;
            TLG = a;
            OVG = GT;
        }

        [ExpandableProperty("Virtual Pinion")]
        public TT VirtualPinion => HLG;

        [ExpandableProperty("Virtual Wheel")]
        public TT VirtualWheel => TLG;

        public WIU KSGT => OVG;

        public RNU DAGT => KSGT.DAGT;

        public RNU GAGT => KSGT.GAGT;

        public double YHDT => VirtualPinion.MBO;

        public double BHDT => VirtualPinion.XSGT;

        [NamedObjectList("Virtual Cylindrical Gears")]
        public IReadOnlyList<TT> Gears => new List<TT>
                                            {
                                               VirtualPinion,
                                               VirtualWheel
                                            };

        [LHV("ISO 10300-1:2014", "B 6")]
        [LHV("ISO 10300-1:2014", "A 5")]
        [SFL("Virtual Centre Distance", "a<sub>v</sub>", MeasurementType.DefaultLinear)]
        public double MVGT => 0.5 * (VirtualPinion.YDL + VirtualWheel.YDL);

        [LHV("ISO 10300-1:2014", "A 23")]
        [LHV("ISO 10300-1:2014", "B 22")]
        [SFL("Transverse Contact Ratio for Virtual Cylindrical Gears", "ε <sub>vα</sub>", MeasurementType.Single)]
        public double FYGT => UEV;

        [LHV("ISO 10300-1:2014", "B 4a")]
        [LHV("ISO 10300-1:2014", "B 4b")]
        [LHV("ISO 10300-1:2014", "A 24")]
        [SFL("Face Contact Ratio Transverse for Virtual Cylindrical Gears", "ε<sub>vβ</sub>", MeasurementType.Single)]
        public double ZHDT => YMV;

        [LHV("ISO 10300-1:2014", "A 25")]
        [LHV("ISO 10300-1:2014", "B 23")]
        [LHV("ISO 10300-3:2014", "131")]
        [SFL("Virtual Contact Ratio Transverse for Virtual Cylindrical Gears", "ε <sub>vγ</sub>", MeasurementType.Single)]
        public double SHDT => WMV;

        [LHV("ISO 10300-3:2014", "130")]
        [LHV("ISO 10300-1:2014", "A 43")]
        [LHV("ISO 10300-1:2014", "B 21")]
        [SFL("Transverse Contact Ratio Normal for Virtual Cylindrical Gears", "ε<sub>vαn</sub>", MeasurementType.Single)]
        public double HTDT => MEV;

        [LHV("ISO 10300-1:2014", "A 19")]
        [SFL("Effective Face Width of Virtual Cylindrical Gears", "b<sub>v,eff</sub>", MeasurementType.DefaultLinear)]
        public double TTDT => VMV;

        [LHV("ISO 10300-1:2014", "A 22")]
        [LHV("ISO 10300-1:2014", "B 1")]
        [SFL("Face Width of Virtual Cylindrical Gears", "b<sub>v</sub>", MeasurementType.DefaultLinear)]
        public double GTDT => OMV;

        protected double DTDT => VirtualWheel.UBO;
    }
}
