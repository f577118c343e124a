/*
 * Gives the angular backlash of one gear as a backlash item of its specification, named after the
 * angular backlash type and the gear; QT and RT take the Minimum and Maximum of WT.WTXT through
 * TGUG and pass each to CGM.CU with the gear's JSFT.GCXT.
 */
using CALLEMEX.Geometry;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using static System.Math;

namespace CALLEMEX
{
    public sealed class ZMM : TEM //angular
    {
        private readonly DZU gear;
        private readonly bool resetOnly;

        public ZMM(BacklashSpecification owner, DZU gear, bool resetOnly) : base(owner, BacklashTypes.AngularBacklash, $"{BacklashTypes.AngularBacklash.ZT()} of {gear.Name}")
        {
            this.gear = gear;
            this.resetOnly = resetOnly;
        }

        /// <summary>
        /// When resetOnly is set, JT returns true for every measurement and the base check is not
        /// called.
        /// </summary>
        public override bool JT(RelativeMeasurements measurement) => resetOnly || base.JT(measurement);

        protected override double QT => CGM.CU(gear.JSFT.GCXT, OverridableBase<double>.TGUG(WT.WTXT.Minimum));

        protected override double RT => CGM.CU(gear.JSFT.GCXT, OverridableBase<double>.TGUG(WT.WTXT.Maximum));

        public DZU CT => gear;
    }
}
