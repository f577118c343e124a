/*
 * Holds a gear's micro geometry as an ordered list of segments and turns it into modification
 * values. The generic base keeps the list sorted, marks its first and last entries, and registers
 * for each segment's Changed callback so that edits re-sort and raise property change. The lead
 * subclass supplies the lead range and the concrete segment type. NumberOfSegments grows or
 * shrinks the list, GetModification walks the segments adding offsets to find the value at a
 * position, and ModificationPoints samples each segment up to the start of the next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    #region Lead Specific

    [Description("Micro Geometry Inputs (Lead)")]
    [ReportableType]
    public sealed class LeadMicroGeometryInputs : MicroGeometryInputs<LeadMicroGeometrySegment>
    {
        /// <summary>
        /// The given list is copied and sorted by the Segments setter, not kept by reference.
        /// </summary>
        public LeadMicroGeometryInputs(List<LeadMicroGeometrySegment> segments, CylindricalGearDesign gear)
            : base(segments, gear)
        {
        }

        /// <summary>
        /// Starts with no segments; the first NumberOfSegments assignment fills them across Range.
        /// </summary>
        public LeadMicroGeometryInputs(ManufacturedGearInputs inputs)
            : base(inputs)
        {
        }

        [ReportableProperty("Lead Micro Geometry Range", (MeasurementType)40)]
        public override DoubleRange Range => GearRanges.LeadRange(Gear);

        [ReportableProperty("Number of Lead Segments")]
        public override int NumberOfSegments { get => base.NumberOfSegments; set => base.NumberOfSegments = value; }

        protected override LeadMicroGeometrySegment CreateSegment(double position, double slope, double modification)
        {
            return new LeadMicroGeometrySegment(position, modification, slope, Gear);
        }
    }

    #endregion Lead Specific

    #region Project Level Inputs

    [Description("Micro Geometry Inputs")]
    [ReportableType]
    public abstract class MicroGeometryInputs<TSegment> : CallemexNotifiableObject, ZSO, IMicroGeometryInputs where TSegment : MicroGeometrySegment
    {
        #region constructors

        /// <summary>
        /// The list instance never changes; the setter replaces its contents, so anyone holding
        /// MicroGeometrySegments sees later updates.
        /// </summary>
        readonly List<TSegment> _segments = new List<TSegment>();

        protected MicroGeometryInputs(List<TSegment> segments, CylindricalGearDesign gear)
        {
            Segments = segments;
            _gear = gear;
        }

        protected MicroGeometryInputs(ManufacturedGearInputs inputs)
        { 
            _gear = inputs.GearDesign;
        }

        #endregion constructors

        public abstract DoubleRange Range { get; }

        protected abstract TSegment CreateSegment(double position, double slope, double modification);
        
        public CylindricalGearDesign Gear => this._gear;

        [BinarySerialisable("MicroGeometrySegments")]
        List<TSegment> Segments
        {
            get { return this._segments; }
            set
            {
                foreach (var i in this._segments)
                {
                    var segment = i;
                    // Unsubscribing the old segments first keeps a dropped segment from calling
                    // back into this object later.
                    segment.Changed = CallbackSubscriptions.Remove(segment.Changed, this);
                }
                // Copying before Clear matters when value is the current list itself, since Clear
                // would otherwise empty the source; ToList also throws on a null value.
                var newSegments = value.ToList();
                this._segments.Clear();
                this._segments.AddRange(newSegments);

                // Sorting must come before the IsFirst/IsLast pass; List.Sort throws
                // InvalidOperationException if TSegment has no default comparison.
                UpdateSegmentOrder();

                foreach (var i in this._segments)
                {
                    var segment = i;
                    segment.Changed = CallbackSubscriptions.Add(segment.Changed, this);
                }

                onPropertyChanged();
            }
        }

        [NamedObjectList("Micro Geometry Segments")]
        public IReadOnlyList<TSegment> MicroGeometrySegments
        {
            get
            {
                return this.Segments;
            }
        }

        private void UpdateSegmentOrder()
        {
            this._segments.Sort();
            for (int index = 0; index < this._segments.Count; index++)
            {
                this._segments[index].IsFirst = index == 0;
                // A single segment is marked both first and last.
                this._segments[index].IsLast = index == this._segments.Count - 1;
            }
        }

        public List<ModificationPoint> ModificationPoints
        {
            get
            {
                var segments = MicroGeometrySegments.ToList();
                double T = ModificationAtStartingPoint;
                var rp = new List<ModificationPoint>();
                // Only pairs are walked, so the last segment adds no points and fewer than two
                // segments give an empty list; T carries the last sampled modification into the
                // next segment.
                for (int i = 0; i < segments.Count - 1; i++)
                {
                    var g1 = segments[i];
                    var g2 = segments[i + 1];

                    foreach (var profilePoint in g1.GetPoints(g2.StartPosition, T, 20))
                    {
                        rp.Add(new ModificationPoint(profilePoint.Modification, profilePoint.Position));
                        T = profilePoint.Modification;
                    }
                }

                return rp;
            }
        }

        public virtual int NumberOfSegments
        {
            get
            {
                // One less than the stored segments; an empty list reports -1.
                return MicroGeometrySegments.Count - 1;
            }
            set
            {
                if (value != NumberOfSegments)
                {
                    var n = value + 1;
                    // Example: value 0 gives n = 1 and throws, so accepted values run from 1 to
                    // 199.
                    if (n < 2 || n > 200)
                    {
                        throw new ArgumentException("The number of profile segments must be between 2 and 200.");
                    }
                    var mgs = MicroGeometrySegments;
                    // An empty list is seeded from Range.GriddedValues with zero slope and zero
                    // modification per point; the other branches keep the existing segments.
                    if (!mgs.HasItems())
                    {
                        // initialise the micro geometry points
                        Segments = Range.GriddedValues(n - 1, false).Select(CreateDefaultSegment).ToList();
                    }
                    else if (n > NumberOfSegments + 1)
                    {
                        // add more points to the micro geometry
                        var list = MicroGeometrySegments.ToList();
                        var tp = mgs.LastItem();
                        var bp = mgs.FirstItem();
                        var moveRange = new DoubleRange(bp.StartPosition, tp.StartPosition);
                        // NumberOfSegments is re-read on each pass, but the stored list is
                        // unchanged until Segments is assigned, so the bound holds. Example: 3
                        // stored segments and value 4 give n = 5, adding 2 segments at 1/3 and 2/3
                        // of the way from the first to the last start position.
                        for (int i = 0; i < n - (NumberOfSegments + 1); i++)
                        {
                            var at = moveRange.Denormalised((i + 1.0) / (n - NumberOfSegments));
                            // New segments copy the last segment's slope and modification;
                            // assigning Segments afterwards sorts them into place.
                            var mgp = CreateSegment(at, tp.Slope, tp.Modification);
                            list.Add(mgp);
                        }

                        // adding to the MicroGeometrySegments list directly *doesn't* trigger property changed events, so push this into the MicroGeometrySegments property
                        Segments = list;
                    }
                    else
                    {
                        // remove points from the micro geometry
                        Segments = MicroGeometrySegments.Take(n).ToList();
                    }
                }
            }
        }

        void ZSO.CallBack(object sender)
        {
            // A segment edit may change its sort position, so order and first/last flags are
            // rebuilt before notifying.
            UpdateSegmentOrder();

            onPropertyChanged();
        }

        /// <summary>
        /// The modification at the starting point.
        /// </summary>
        [ReportableProperty("Modification at Starting Point", (MeasurementType)59)]
        public double ModificationAtStartingPoint
        {
            get { return this._modificationAtStartingPoint; }
            set
            {
                if (this._modificationAtStartingPoint != value)
                {
                    this._modificationAtStartingPoint = value;
                    onPropertyChanged();
                }
            }
        }

        [BinarySerialisable("ModificationAtStartingPoint")]
        double _modificationAtStartingPoint;
        readonly CylindricalGearDesign _gear;

        public override string Name => "Plunge Shaver Input Gear Micro Geometry";

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // A zero-width range is reported as invalid.
                if (this.Range.Spread == 0)
                {
                    yield return () => this.Range;
                }
            }
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> readOnlyProperties
        {
            get
            {
                yield return () => this.Range;
            }
        }

        /// <summary>
        /// Interpolates between all the MGP points to get the amount of modification at a given point.
        /// </summary>
        /// <param name="position"></param>
        public double GetModification(double position)
        {
            if (position < this.Range.Min)
            { // The starting point is outside of the MGP range
                return ModificationAtStartingPoint;
            }

            var mgps = this.MicroGeometrySegments.ToList();
            var mOffset = ModificationAtStartingPoint; // This is the offset of MGP.StartingValue
            for (int i = 0; i < mgps.Count - 1; i++)
            {
                var current = mgps[i];
                var next = mgps[i + 1];
                var np = next.StartPosition;
                // Example: starting modification 0 and segments starting at 0, 10 and 20 with
                // modifications 2, 3 and 5. Position 15 skips the first pair (offset becomes 2)
                // and asks the second segment for its value up to 20 from offset 2, while position
                // 25 passes every pair and returns 0 + 2 + 3 = 5.
                if (position <= np)
                {
                    var rp = current.GetModification(np, mOffset, position);
                    return rp;
                }
                else
                {
                    mOffset += current.Modification;
                }
            }

            // Past the last segment's start, only the modifications of the segments before it are
            // summed, and the last segment's own Modification is never added; with no segments
            // this is the starting modification.
            return mOffset;
        }

        private TSegment CreateDefaultSegment(double position)
        {
            TSegment mgp = CreateSegment(position, 0, 0);
            return mgp;
        }
    }

    #endregion Project Level Inputs
}
