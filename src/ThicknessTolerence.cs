/*
 * Stores thickness values keyed by the pair of thickness type and measurement, plus a single
 * Assignments map from each measurement to the type that specifies it. SetThickness always writes
 * the value and updates the assignment according to the overridden flag. GetThickness and
 * GetMeasurementStatus read these back. TypeAssignment and MeasurementAssignments return the same
 * Assignments instance, so a change seen through one shows in the other.
 */
using System.Collections.Generic;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // The tooth thickness tolerance of a gear: its thickness values for each thickness type and
    // measurement, and the thickness type each measurement is specified by.
    public class ThicknessTolerence
    {
        /// <summary>
        /// Pairs never set read as NaN through GetThickness. A value is kept even after its
        /// measurement's assignment is removed.
        /// </summary>
        private readonly Dictionary<KeyValuePair<ThicknessType, ToleranceMeasurement>, double> thicknesses =
            new Dictionary<KeyValuePair<ThicknessType, ToleranceMeasurement>, double>();

        private readonly Assignments assignments = new Assignments();

        public Overridable<double> GearChordalToothThickness { get; set; } = new Overridable<double>();

        public Overridable<double> NewToothThicknessAtTIF { get; set; } = new Overridable<double>();

        /// <summary>
        /// True once any measurement has a specifying type.
        /// </summary>
        public bool HasTolerancesAssigned => assignments.Count > 0;

        public Assignments TypeAssignment => assignments;

        public Assignments MeasurementAssignments => assignments;

        public double GetThickness(ThicknessType type, ToleranceMeasurement measurement) =>
            thicknesses.TryGetValue(new KeyValuePair<ThicknessType, ToleranceMeasurement>(type, measurement), out double value) ? value : double.NaN;

        // Stores a value; an overridden value makes its type the one that specifies the measurement,
        // a value no longer overridden gives the measurement up.
        public void SetThickness(ThicknessType type, ToleranceMeasurement measurement, bool overridden, double value)
        {
            thicknesses[new KeyValuePair<ThicknessType, ToleranceMeasurement>(type, measurement)] = value;
            // Only the type that currently specifies the measurement can give it up. If
            // measurement m is assigned to type A, SetThickness(B, m, false, v) stores v but keeps
            // A.
            if (overridden)
                assignments.Assign(measurement, type);
            else if (assignments[measurement] == type)
                assignments.Remove(measurement);
        }

        /// <summary>
        /// An unassigned measurement reports Calculated; an assigned one names its type through
        /// JMV.ZT.
        /// </summary>
        public string GetMeasurementStatus(ToleranceMeasurement measurement) =>
            assignments.IsAssigned(measurement) ? "Specified by " + JMV.ZT(assignments[measurement]) : "Calculated";

        public sealed class Assignments
        {
            private readonly Dictionary<ToleranceMeasurement, ThicknessType> types = new Dictionary<ToleranceMeasurement, ThicknessType>();

            public int Count => types.Count;

            /// <summary>
            /// An unassigned measurement reads as ThicknessType.Unspecified, the value SetThickness
            /// compares against.
            /// </summary>
            public ThicknessType this[ToleranceMeasurement measurement] =>
                types.TryGetValue(measurement, out ThicknessType type) ? type : ThicknessType.Unspecified;

            public bool IsAssigned(ToleranceMeasurement measurement) => types.ContainsKey(measurement);

            /// <summary>
            /// Assigning again replaces the earlier type for that measurement.
            /// </summary>
            internal void Assign(ToleranceMeasurement measurement, ThicknessType type) => types[measurement] = type;

            internal void Remove(ToleranceMeasurement measurement) => types.Remove(measurement);
        }
    }
}
