using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Represents a single flank Hypoid gear set durability rating, according to the Gleason Manual
    /// </summary>
    [Description("Gleason Hypoid Gear Single Flank Rating")]
    public sealed class NNG : GOG
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="NNG"/> class.
        /// </summary>
        /// <param name="P">A data packet containing all of the data necessary for hypoid gear durability rating.</param>
        /// <param name="TT">An object that provides CALLEMEX-Specific Threading.</param>
        public NNG(VNG P, ONG TT) : base(P, TT)
        {
        }

        /// <summary>
        /// These typed views cast the base value, so a base value of another type throws
        /// InvalidCastException on get.
        /// </summary>
        public VNG IKGT
        {
            get => (VNG)base.IKGT;
            set => base.IKGT = value;
        }

        public ONG FUV
        {
            get => (ONG)base.FUV;
            set => base.FUV = value;
        }

        public LNG PKGT
        {
            get => (LNG)base.PKGT;
            set => base.PKGT = value;
        }

        /// <summary>
        /// Gets the calculated stress of the specified type.
        /// </summary>
        /// <param name="P">Calculated Stress, either Contact Stress or Bending Stress</param>
        public override double LGV(FailureModes P)
        {
            // Contact modes return the mesh-level EMV, so both gears report the same value;
            // bending and scoring return this gear's MMV; any other mode gives NaN rather than
            // throwing.
            switch (P)
            {
                case FailureModes.Pitting:
                case FailureModes.MicroPitting:

                    return FUV.EMV;

                case FailureModes.Bending:
                case FailureModes.Scoring:
                    return MMV;
            }
            return double.NaN;
        }

        /// <summary>
        /// Gets the Equivalent Stress (to Pulsating Stress)
        /// </summary>
        /// <param name="P">The FailureMode to calculate the SN data using.</param>
        /// <param name="TT"> Whether or not the R-Value is compression positive.</param>
        /// <param name="GT">A factor applied to the calculated stress.</param>
        public override double ESO(FailureModes P, bool TT = true, double GT = 1.0)
        {
            // The factored stress is divided by GBDT before the SN lookup, and the curve is then
            // asked with factors 1 and 1.
            var value = this.LGV(P) * GT / this.GBDT(P);
            return IKGT.SDV.SGV(P, 1, 1).ESO(value, this.OKGT, TT);
        }

        private double GBDT(FailureModes P)
        {
            // Divisor for the calculated stress. For pitting it is JMV/(UBGT*HZDT), e.g.
            // 1.0/(1.25*1.0) = 0.8; for bending it is 1/(UBGT*SBDT). Other modes throw, so ESO,
            // WGV and SGV throw for them while LGV returns NaN.
            switch (P)
            {
                case FailureModes.Pitting:
                case FailureModes.MicroPitting:
                    return PKGT.JMV / (OverridableBase<double>.TGUG(FUV.UBGT) * OverridableBase<double>.TGUG(PKGT.HZDT));
                case FailureModes.Bending:
                case FailureModes.Scoring:
                    return 1 / (OverridableBase<double>.TGUG(FUV.UBGT) * OverridableBase<double>.TGUG(PKGT.SBDT));
                default:
                    throw new NotSupportedException("Hypoid Gear Rating does not support " + P.ZT());
            }
        }

        /// <summary>
        /// ZGV returns IKGT.SDV, so WGV, SGV and ESO all read the same curve source.
        /// </summary>
        public override TTD ZGV => IKGT.SDV;

        /// <summary>
        /// Returns the factor matching the mode, or NaN for modes that have none.
        /// </summary>
        protected override double YGV(FailureModes P)
        {
            if (P == FailureModes.Bending || P == FailureModes.Scoring)
                return OverridableBase<double>.TGUG(PKGT.SBDT);
            if (P == FailureModes.Pitting || P == FailureModes.MicroPitting)
                return OverridableBase<double>.TGUG(PKGT.HZDT);
            else
                return double.NaN;
        }

        public override double WGV(FailureModes P)
        {
            var calculated = this.LGV(P) / this.GBDT(P);
            double working = double.NaN;
            // Pitting and bending use JPDG evaluated at OKGT; micropitting and scoring use NXMT;
            // every other mode leaves the result as NaN.
            if (P == FailureModes.Pitting || P == FailureModes.Bending)
            {
                working = this.ZGV.SGV(P, 1, 1).JPDG(this.OKGT) / calculated;
            }
            else if (P == FailureModes.MicroPitting || P == FailureModes.Scoring)
            {
                working = this.ZGV.SGV(P, 1, 1).NXMT / calculated;
            }

            return working;
        }

        /// <summary>
        /// Both factors passed to the curve are the GBDT value for the mode, so this throws for the
        /// same modes GBDT rejects.
        /// </summary>
        public override XIP SGV(FailureModes P) => this.ZGV.SGV(P, this.GBDT(P), this.GBDT(P));

        protected override double BGV(FailureModes P, double TT)
        {
            // The result is clamped at 0. At TT = 1 both modes give 1 - 0.01 = 0.99. For bending,
            // TT = 0.9 gives about 0.965, and values well below 1 drive it to 0. Modes other than
            // bending and pitting give NaN.
            if (P == FailureModes.Bending)
            {
                return Math.Max(1- .01* Math.Pow(TT,-11.81235),0);
            }
            else if (P == FailureModes.Pitting)
            {
                return Math.Max(1 - .01 * Math.Pow(TT, -20.30553), 0);
            }
            else
                return double.NaN;
        }

        /// <summary>
        /// Gets the geometry factor for the Pinion.
        /// </summary>
        [SFL("Geometry Factor J", "J<sub>P</sub>/J<sub>G</sub>", MeasurementType.Dimensionless)]
        public double VWGT => this.IKGT.VWGT;

        /// <summary>
        /// Calculated Bending Stress at speed and load.
        /// </summary>
        [SFL("Calculated Bending Stress", "S<sub>t</sub>", MeasurementType.Stress, StringToDisplayIfNaN = "Not Rateable")]
        public double MMV => (2 * this.TZO * OverridableBase<double>.TGUG(FUV.ZYGT) * OverridableBase<double>.TGUG(FUV.HLGT) * FUV.ZUTT * PKGT.YAGT.SYO) / (OverridableBase<double>.TGUG(FUV.PUV)
                              * this.IKGT.JRV * PKGT.GBO
                              * VWGT * PKGT.ZBDT * PKGT.YAGT.MYO * this.IKGT.SYO);

        /// <summary>
        /// Life factor used in the bending ofthe pinion
        /// </summary>
        [SFL("Life Factor (Bending)", "K<sub>L</sub>", MeasurementType.Dimensionless), Description(
             "The life factor is back calculated from the specified SN Curve.")]
        public double ZWGT => IKGT.SDV.ZWGT(OKGT);
        /// <summary>
        /// Life factor used in the contact of the pinion
        /// </summary>
        [SFL("Life Factor (Contact)", "C<sub>L</sub>", MeasurementType.Dimensionless), Description(
             "The life factor is back calculated from the specified SN Curve.")]
        public double BWGT => IKGT.SDV.BWGT(OKGT);

        /// <summary>
        /// Gets the working bending stress.
        /// </summary>
        [SFL("Working Bending Stress", "S<sub>W</sub>", MeasurementType.Stress)]
        public double QLGT => IKGT.SDV.BBO * ZWGT * 1 / (OverridableBase<double>.TGUG(FUV.UBGT) * OverridableBase<double>.TGUG(PKGT.SBDT));
        /// <summary>
        /// Gets the working contact stress.
        /// </summary>
        [SFL("Working Contact Stress", "S<sub>W</sub>", MeasurementType.Stress)]
        public double RLGT => IKGT.SDV.NBO * BWGT* PKGT.JMV / (OverridableBase<double>.TGUG(FUV.UBGT) * OverridableBase<double>.TGUG(PKGT.HZDT));

        /// <summary>
        /// Gets the contact safety factor.
        /// </summary>
        [SFL("Contact Safety Factor for Fatigue", "C<sub>R</sub>", MeasurementType.SafetyFactor)]
        public double KMV => Math.Abs(RLGT / FUV.EMV);

        /// <summary>
        /// Gets the bending safety factor.
        /// </summary>
        [SFL("Bending Safety Factor for Fatigue", "K<sub>R</sub>", MeasurementType.SafetyFactor)]
        public double CMV => QLGT / MMV;

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> expression in base.invalidReportableProperties)
                {
                    yield return expression;
                }
                // With a custom SN curve definition, both life factors are hidden from reports.
                if (IKGT.SDV.CCMT == CALLEMEX.Gears.Materials.SNCurveDefinition.Custom)
                {
                    yield return () => ZWGT;
                    yield return () => BWGT;
                }
            }
        }


    }
}
