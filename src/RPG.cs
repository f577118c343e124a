/*
 * Pairs two Klingelnberg QPG members with a WIU design, mostly summing member values for set
 * totals. Face width and face contact ratio come from one member each.
 */
using System;
using System.ComponentModel;

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [Description("Klingelnberg Virtual Cylindrical Gear Set")]
    public sealed class RPG : MPG<QPG>
    {
        public RPG(QPG P, QPG TT, WIU GT) : base(P, TT, GT)
        {}

        [SFL("Effective Face Width", "b<sub>eff</sub>", MeasurementType.Length)]
        public Double UVGT => VirtualPinion.UVGT;

        [SFL("Virtual Transmission Ratio", "u<sub>v</sub>", MeasurementType.NormalityError)]
        public Double EVGT => VirtualWheel.YDL / VirtualPinion.YDL;

        [SFL("Total Contact Ratio Transverse for Virtual Cylindrical Gears", "&epsilon;<sub>v&gamma;</sub>", MeasurementType.NormalityError)]
        public Double JDDT => FYGT + ZHDT;

        /// <summary>
        /// Reuses the wheel's own face contact ratio instead of recomputing it for the set.
        /// </summary>
        protected override Double YMV => VirtualWheel.ZHDT;

        protected override Double WMV => JDDT;

        [SFL("Length of Path of Contact of Virtual Cylindrical Gear in Transverse Section", "g<sub>va</sub>", MeasurementType.Length)]
        public Double JTDT => VirtualPinion.YOGT + VirtualWheel.YOGT;

        protected override Double UEV => VirtualPinion.ZOGT + VirtualWheel.ZOGT;

        protected override Double MEV => VirtualPinion.TVGT + VirtualWheel.TVGT;

        /// <summary>
        /// Effective face width, taken from the pinion's set data.
        /// </summary>
        protected override Double VMV => UVGT;

        /// <summary>
        /// Face width common to both members, the narrower one; the effective width UVGT is 85
        /// percent of it.
        /// </summary>
        protected override Double OMV => Math.Min(DAGT.JRV, GAGT.JRV);
    }
}
