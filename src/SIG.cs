/*
 * Implements the dimensional virtual-gear core shared by subclasses. The subclass's BMV sets the
 * effective pressure angle QSGT, which becomes the transverse angle DVGT. From DVGT follow the
 * base diameter, base pitches, addendum contact paths and their contact-ratio shares. Reference
 * diameter is SMV over cos(ZMV) and the addendum is CSGT.BEL, which TPG turns into YDL and HWO.
 */
namespace CALLEMEX
{
    using System;
    using System.ComponentModel;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

    /// <summary>
    /// Provides pitch cylindrical shaped teeth for spiral bevel or hypoid gear pairs, which can be calculated in the same way as for parallel axis helical gear pairs
    /// </summary>
    [Description("Virtual Cylindrical Gear")]
    public abstract class SIG : TPG
    {
        protected double JSGT => CSGT.IRL;

        protected abstract double SMV { get; }

        protected virtual double ZMV => CSGT.GQL;

        protected abstract double BMV();

        protected override double TEV => CSGT.BEL;

        /// <summary>
        /// ZMV is virtual so subclasses can change the divisor angle; the default uses CSGT.GQL.
        /// </summary>
        protected override double GEV => SMV / Math.Cos(ZMV);

        protected override double DEV => CGM.MT(MBO, QSGT);

        [SFL("Effective Pressure Angle", "α<sub>et</sub>", MeasurementType.Angle)]
        public double QSGT => BMV();

        [LHV("ISO 10300-1:2014", "A 10")]
        [SFL("Transverse Pressure Angle", "α<sub>vet</sub>", MeasurementType.Angle)]
        public double DVGT => Math.Atan(Math.Tan(QSGT) / Math.Cos(MBO));

        protected SIG(WIU P, bool TT, bool GT) : base(P, TT, GT) { }

        [LHV("ISO 10300-1:2014", "A 9")]
        [SFL("Base Diameter of Virtual Cylindrical Gear", "d<sub>vb</sub>", MeasurementType.DefaultLinear)]
        public double UYO => YDL * Math.Cos(DVGT);

        [SFL("Base Pitch Transverse for Virtual Cylindrical Gears", "p<sub>vet</sub>", MeasurementType.DefaultLinear)]
        [LHV("ISO 10300-1:2014", "A 17")]
        public double RSGT => Math.PI * UBO * Math.Cos(DVGT) / Math.Cos(MBO);

        /// <summary>
        /// <para>Element not in the standard</para>
        /// </summary>
        [SFL("Base Pitch Normal for Virtual Cylindrical Gears", "p<sub>ven</sub>", MeasurementType.DefaultLinear)]
        public double HVGT => Math.PI * UBO * Math.Cos(QSGT);

        /// <summary>
        /// <para>Element not in the standard</para>
        /// </summary>
        [SFL("Path Of Addendum Contact Transverse", "g<sub>vat</sub>", MeasurementType.DefaultLinear)]
        public double YOGT => 0.5 * (Math.Sqrt(KWP.RT(HWO) - KWP.RT(UYO)) - YDL * Math.Sin(DVGT));

        /// <summary>
        /// <para>Element not in the standard</para>
        /// </summary>
        [SFL("Path Of Addendum Contact Normal", "g<sub>van</sub>", MeasurementType.DefaultLinear)]
        public double SOGT => YOGT / Math.Cos(XSGT);

        /// <summary>
        /// ZOGT and TVGT divide the addendum path by the transverse and normal base pitch
        /// respectively.
        /// </summary>
        [SFL("Contact Ratio Of Addendum Transverse for Virtual Cylindrical Gears", "ε<sub>v</sub>", MeasurementType.Single)]
        public double ZOGT => YOGT / RSGT;

        [SFL("Contact Ratio Of Addendum Normal for Virtual Cylindrical Gears", "ε<sub>vn</sub>", MeasurementType.Single)]
        public double TVGT => SOGT / HVGT;
    }

}
