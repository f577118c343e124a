/*
 * Supplies the backlash-specific tolerance reporting for a gear and its mate. The constructor
 * labels the check wire with both designations. One mapping from relative measurement to tolerance
 * limit serves gear and mate alike. A relatively specified minimum switches the minimum backlash
 * type to normal backlash, and plus-deviation precision is capped at one decimal place.
 */
using System;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Geometry;

namespace CALLEMEX
{
    public sealed class GearBacklashDetailProperties : GearDetailProperties
    {
        public GearBacklashDetailProperties(
            PairReference gear, PairReference mate) : base(gear, mate)
        {
            // For designations "A" and "B" the label is "A B".
            TransverseBacklashCheckWire = string.Concat(gear.NameDesignation, " ", mate.NameDesignation);
        }

        public bool BasicTangentCircular
        {
            get { return IsRelativeSpecified(RelativeMeasurements.Minimum); }
        }

        /// <summary>
        /// In this mapping, minimum backlash pairs with maximum metal and maximum backlash with
        /// minimum metal. Range returns Tolerance whatever the allowance flag is, and any unlisted
        /// measurement returns Unspecified.
        /// </summary>
        private ToleranceMeasurement GetToleranceLimit(
            RelativeMeasurements measurement, bool allowance)
        {
            switch (measurement)
            {
                case RelativeMeasurements.Minimum:
                    return allowance ?
                        ToleranceMeasurement.UpperAllowance : ToleranceMeasurement.MaximumMetal;

                case RelativeMeasurements.Maximum:
                    return allowance ?
                        ToleranceMeasurement.LowerAllowance : ToleranceMeasurement.MinimumMetal;

                case RelativeMeasurements.Average:
                    return allowance ?
                        ToleranceMeasurement.AverageAllowance : ToleranceMeasurement.MeanMetal;

                case RelativeMeasurements.Range:
                    return ToleranceMeasurement.Tolerance;

                default:
                    return ToleranceMeasurement.Unspecified;
            }
        }

        protected override bool CanReportGearMinimumWorkingLimit(bool allowance)
        {
            // Both the working-measurement check and the limit check must pass; if either fails,
            // the minimum working limit is not reported.
            return
                IsWorkingMeasurementSpecified(RelativeMeasurements.Minimum, true) &&
                IsLimitSpecified(RelativeMeasurements.Minimum, allowance);
        }

        internal override BacklashTypes GetBacklashType(
            RelativeMeasurements measurement)
        {
            // Only Minimum can be overridden here; any other measurement, or a Minimum without a
            // relative specification, falls back to the base type.
            return measurement == RelativeMeasurements.Minimum && BasicTangentCircular ?
                BacklashTypes.NormalBacklash : base.GetBacklashType(measurement);
        }

        protected override ToleranceMeasurement GetGearActualToleranceLimit(
            RelativeMeasurements measurement, bool allowance)
        {
            return GetToleranceLimit(measurement, allowance);
        }

        protected override ToleranceMeasurement GetMateActualToleranceLimit(
            RelativeMeasurements measurement, bool allowance)
        {
            return GetToleranceLimit(measurement, allowance);
        }

        protected internal override int CalculatePlusDeviationDecimalPlaces
        {
            // The base precision is capped at 1: a base of 3 yields 1, while a base of 0 stays 0.
            get { return Math.Min(1, base.CalculatePlusDeviationDecimalPlaces); }
        }
    }
}
