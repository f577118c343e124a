using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using System;
using System.ComponentModel;
using UnitConversions = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions;

namespace CALLEMEX
{
    /// <summary>
    /// Gleason Spiral Bevel Gear Single Flank Rating
    /// </summary>
    [Description("Gleason Spiral Bevel Gear Single Flank Rating")]
    public sealed class DIG : EIG
    {
        /// <summary>
        /// Construct an instance of the Gleason method.
        /// </summary>
        public DIG(QIG gear, UIG mesh) : base(gear, mesh) { }

        /// <inheritdoc cref="GearSingleFlankRating.Mesh"/>
        public new UIG FUV { get => (UIG)base.FUV; set => base.FUV = value; }

        #region Strength - Tooth Bending

        /// <inheritdoc cref="EIG.MMV" />
        [ResultProperty("Calculated Bending Stress", "S<sub>t</sub>", MeasurementType.Stress)]
        public sealed override double MMV => TZO == 0 ? 0.0 : Math.Abs(FUV.DYGT) * OverridableBase<double>.GetValue(FUV.ZYGT) * OverridableBase<double>.GetValue(FUV.HLGT) * FUV.ZUTT /
            (OverridableBase<double>.GetValue(FUV.PUV) * PKGT.HYGT * LWGT * PKGT.GBO);

        /// <summary>
        /// Working Bending Stress 
        /// </summary>
        [ResultProperty("Working Bending Stress", "S<sub>W</sub>", MeasurementType.Stress)]
        public double QLGT => this.BBO * ZWGT / (OverridableBase<double>.GetValue(FUV.UBGT) * OverridableBase<double>.GetValue(PKGT.SBDT));

        #endregion

        #region Contact

        /// <inheritdoc cref="EIG.EMV" />
        [ResultProperty("Calculated Contact Stress", "S<sub>c</sub>", MeasurementType.Stress)]
        public sealed override double EMV => FUV.SYGT * Math.Sqrt(2.0 * Math.Abs(PKGT.WAGT.TZO) * OverridableBase<double>.GetValue(FUV.BYGT) * FUV.ZUTT * SWGT /
            (OverridableBase<double>.GetValue(FUV.PUV) * PKGT.HYGT * PKGT.WAGT.MYO * PKGT.WAGT.MYO * FUV.VYGT));

        /// <summary>
        /// Working Contact Stress.
        /// </summary>
        [ResultProperty("Working Contact Stress", "S<sub>W</sub>", MeasurementType.Stress)]
        public double RLGT => NBO * BWGT * this.JMV / (OverridableBase<double>.GetValue(FUV.UBGT) * OverridableBase<double>.GetValue(PKGT.HZDT));

        /// <value>
        /// Gets the Hardness Ratio Factor, CH, for Contact
        /// </value>
        [ResultProperty("Hardness Ratio Factor", "C<sub>H</sub>", MeasurementType.Normalised)]
        public override double JMV => PKGT.JMV;

        #endregion

        #region Scoring

        /// <summary>
        /// Calculated Scoring Index, Tf, for Scoring
        /// </summary>
        [ResultProperty("Calculated Scoring Index", "T<sub>f</sub>", MeasurementType.Temperature)]
        public double CalculatedScoringIndex => GearBlankTemperature + FUV.SLGT;

        /// <summary>Set by the scoring calculation for the gear's flank; read as a ratio with AWGT.</summary>
        public double FLGT { get; set; } = double.NaN;

        /// <summary>
        /// Gets the Gear Blank Temperature, Ti, used for Scoring
        /// </summary>
        [ResultProperty("Gear Blank Temperature", "T<sub>i</sub>", MeasurementType.Temperature)]
        public double GearBlankTemperature => IKGT.CLGT;

        /// <summary>
        /// Working Scoring Index, Tw, used to compare with Tf
        /// </summary>
        [ResultProperty("Working Scoring Index", "T<sub>W</sub>", MeasurementType.Temperature)]
        public double WorkingScoringIndex => FUV.ILGT / PKGT.PLGT;

        #endregion

        /// <inheritdoc cref="EIG.QMV" />
        public override double QMV => EMV * IKGT.SDV.NBO * BWGT / RLGT;

        /// <inheritdoc cref="EIG.RMV" />
        public override double RMV => MMV * IKGT.SDV.BBO * ZWGT / QLGT;

        #region Safety Factors
        ///<inheritdoc/>
        [ResultProperty("Contact Safety Factor for Fatigue", "C<sub>R</sub>", MeasurementType.SafetyFactor)]
        public override double KMV => Math.Abs(RLGT / EMV);

        ///<inheritdoc/>
        [ResultProperty("Bending Safety Factor for Fatigue", "K<sub>R</sub>", MeasurementType.SafetyFactor)]
        public override double CMV => QLGT / MMV;
        #endregion


    }
}
