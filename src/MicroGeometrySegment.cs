using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// A segment of a micro geometry input: from its start position to the next segment's start
    /// the modification changes by Modification, starting with the slope Slope.
    /// </summary>
    public abstract class MicroGeometrySegment : IComparable
    {
        private double startPosition;
        private double slope;
        private double modification;

        protected MicroGeometrySegment(double startPosition, double slope, double modification)
        {
            this.startPosition = startPosition;
            this.slope = slope;
            this.modification = modification;
        }

        public EventHandler Changed { get; set; }

        public double StartPosition
        {
            get => startPosition;
            set { startPosition = value; OnChanged(); }
        }

        public double Slope
        {
            get => slope;
            set { slope = value; OnChanged(); }
        }

        public double Modification
        {
            get => modification;
            set { modification = value; OnChanged(); }
        }

        public bool IsFirst { get; set; }

        public bool IsLast { get; set; }

        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        // The quadratic through the start modification with the segment's slope there that has
        // changed by Modification at the end position.
        public double GetModification(double endPosition, double startModification, double position)
        {
            double length = endPosition - StartPosition;
            double u = position - StartPosition;
            if (length == 0)
                return startModification;
            return startModification + Slope * u + (Modification - Slope * length) * (u / length) * (u / length);
        }

        // Points evenly spaced from the start to the end position, both included.
        public IEnumerable<ModificationPoint> GetPoints(double endPosition, double startModification, int count) =>
            new DoubleRange(StartPosition, endPosition).GriddedValues(count, false)
                .Select(position => new ModificationPoint(GetModification(endPosition, startModification, position), position));

        public int CompareTo(object obj) => obj is MicroGeometrySegment other ? StartPosition.CompareTo(other.StartPosition) : 1;
    }
}
