using System;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// AGMA Gleason conical rateable gear under its short names: material (SDV), teeth (SYO) and
    /// bending geometry factor (VWGT) are the readable base's GearMaterial, NumberOfTeeth and
    /// BendingGeometryFactor.
    /// </summary>
    [Description("AGMA Gleason Conical Rateable Gear")]
    public abstract class WOG : AgmaGleasonConicalRateableGear
    {
        public THD SDV { get => GearMaterial; set => GearMaterial = value; }

        public double SYO { get => NumberOfTeeth; set => NumberOfTeeth = (int)Math.Round(value); }

        public double VWGT { get => BendingGeometryFactor; set => BendingGeometryFactor = value; }

        /// <summary>Outer pitch diameter.</summary>
        public double MYO { get; set; } = double.NaN;

        /// <summary>Face width.</summary>
        public double JRV { get; set; } = double.NaN;

        /// <summary>Accuracy (quality) number.</summary>
        public int WBDT { get; set; }
    }
}
