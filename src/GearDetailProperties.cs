using System.Collections.Generic;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    // A gear against its mate in a pair: which limits of the pair are given (by a backlash type,
    // or relatively between the two gears), which tolerance limits of the mate are given, and so
    // which limits of the gear follow.
    public abstract class GearDetailProperties
    {
        private readonly Dictionary<RelativeMeasurements, BacklashTypes> backlashTypes = new Dictionary<RelativeMeasurements, BacklashTypes>();
        private readonly HashSet<RelativeMeasurements> relativeLimits = new HashSet<RelativeMeasurements>();
        private readonly HashSet<ToleranceMeasurement> mateLimits = new HashSet<ToleranceMeasurement>();

        protected GearDetailProperties(PairReference gear, PairReference mate)
        {
            Gear = gear;
            Mate = mate;
        }

        public PairReference Gear { get; }

        public PairReference Mate { get; }

        // The gear and mate the transverse backlash is checked between.
        public string TransverseBacklashCheckWire { get; protected set; }

        public void SetBacklashType(RelativeMeasurements measurement, BacklashTypes type) => backlashTypes[measurement] = type;

        public void SetRelativeSpecified(RelativeMeasurements measurement, bool relative)
        {
            if (relative)
                relativeLimits.Add(measurement);
            else
                relativeLimits.Remove(measurement);
        }

        public void SetMateLimitSpecified(ToleranceMeasurement limit, bool specified)
        {
            if (specified)
                mateLimits.Add(limit);
            else
                mateLimits.Remove(limit);
        }

        protected bool IsRelativeSpecified(RelativeMeasurements measurement) => relativeLimits.Contains(measurement);

        internal virtual BacklashTypes GetBacklashType(RelativeMeasurements measurement) =>
            backlashTypes.TryGetValue(measurement, out BacklashTypes type) ? type : BacklashTypes.Unspecified;

        // The pair's limit is given: by a backlash type, or also relatively when that is allowed.
        protected bool IsWorkingMeasurementSpecified(RelativeMeasurements measurement, bool allowRelative) =>
            GetBacklashType(measurement) != BacklashTypes.Unspecified || allowRelative && IsRelativeSpecified(measurement);

        // The mate's tolerance limit that, with the pair's limit, fixes the gear's limit is given.
        protected bool IsLimitSpecified(RelativeMeasurements measurement, bool allowance) =>
            mateLimits.Contains(GetMateActualToleranceLimit(measurement, allowance));

        protected abstract bool CanReportGearMinimumWorkingLimit(bool allowance);

        protected abstract ToleranceMeasurement GetGearActualToleranceLimit(RelativeMeasurements measurement, bool allowance);

        protected abstract ToleranceMeasurement GetMateActualToleranceLimit(RelativeMeasurements measurement, bool allowance);

        // Decimal places of the plus deviations shown, in millimetres to the micrometre.
        protected internal virtual int CalculatePlusDeviationDecimalPlaces => 3;
    }
}
