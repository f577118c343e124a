using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
namespace CALLEMEX
{
    /// <summary>
    /// Identifies which elements of thickness and backlash are explicitly toleranced, and the types of specifications.
    /// </summary>
    public class ThicknessToleranceSpecification : JQG, TTV, IReadOnlyDictionary<ToleranceMeasurement, ThicknessType>
    {
        /// <summary>
        /// The default number of elements that may be specified before the set is fully determined.
        /// </summary>
        private const int DefaultRole = 2;

        private List<ThicknessType> _specifications;


        public static readonly QIL<ToleranceMeasurement, ThicknessType> ExternallySpecifiedDefaults;

        internal static readonly QIL<ToleranceMeasurement, ThicknessType> ProfileShiftDefaults;

        internal static readonly QIL<ToleranceMeasurement, ThicknessType> NormalThicknessDefaults;

        private readonly int _indication;

        private List<GJG> _holders;

        private readonly QIL<ToleranceMeasurement, ThicknessType> _defaults;

        private readonly int _role;

        private readonly HGV _cache = new HGV();

        /// <summary>
        /// Initializes a new instance of the <see cref="ThicknessToleranceSpecification"/> class.
        /// </summary>
        /// <param name="indication">The tolerance measurement indication.</param>
        /// <param name="defaults">The specifications used to complete the tolerance information.</param>
        /// <param name="role">The role of this instance.</param>
        public ThicknessToleranceSpecification(int indication, QIL<ToleranceMeasurement, ThicknessType> defaults, int role = DefaultRole)
            : base(indication, defaults, role)
        {
            _defaults = defaults;
            Holders = new List<GJG>();
            InitializeSpecifications();

            _indication = indication;
            _role = role;
        }

        protected ThicknessToleranceSpecification(ThicknessToleranceSpecification other) : this(other.Indication, other._defaults, other.Role)
        {
            // Copies the list so that changes to the copy never affect the source instance.
            _specifications = new List<ThicknessType>(other._specifications);
            HFL(SpecificationsInSlotOrder());
        }

        // The specifications in the slots of the surface (JQG) this is, so that the links read them.
        private List<ThicknessType> SpecificationsInSlotOrder()
        {
            var slots = Enumerable.Repeat(ThicknessType.Unspecified, 9).ToList();
            foreach (var entry in this)
            {
                slots[QQG.P(entry.Key)] = entry.Value;
            }
            return slots;
        }

        static ThicknessToleranceSpecification()
        {
            QIL<ToleranceMeasurement, ThicknessType> externallySpecified = new QIL<ToleranceMeasurement, ThicknessType>();
            // With an externally specified average allowance and a tolerance from normal
            // thickness, the default role of 2 is fully used.
            externallySpecified.QT(ToleranceMeasurement.AverageAllowance, ThicknessType.SpecifiedExternally);
            externallySpecified.QT(ToleranceMeasurement.Tolerance, ThicknessType.NormalThickness);
            ExternallySpecifiedDefaults = externallySpecified;

            QIL<ToleranceMeasurement, ThicknessType> profileShift = new QIL<ToleranceMeasurement, ThicknessType>();
            // Tolerance is listed before MaximumMetal so it takes the first free slot when only
            // one remains.
            profileShift.QT(ToleranceMeasurement.Tolerance, ThicknessType.ProfileShiftCoefficient);
            profileShift.QT(ToleranceMeasurement.MaximumMetal, ThicknessType.ProfileShiftCoefficient);
            ProfileShiftDefaults = profileShift;

            QIL<ToleranceMeasurement, ThicknessType> normalThickness = new QIL<ToleranceMeasurement, ThicknessType>();
            normalThickness.QT(ToleranceMeasurement.Tolerance, ThicknessType.NormalThickness);
            normalThickness.QT(ToleranceMeasurement.MinimumThicknessReduction, ThicknessType.NormalThickness);
            NormalThicknessDefaults = normalThickness;
        }

        public event EventHandler Changed;

        /// <summary>
        /// Gets the Tolerance Metal Indication.
        /// </summary>
        public int Indication
        {
            get { return _indication; }
        }

        /// <summary>
        /// Initializes the internal tracking list.
        /// </summary>
        private void InitializeSpecifications()
        {
            // One slot per tolerance element, in the order given by ToIndex: indices 0 to 8.
            _specifications = new List<ThicknessType>(9);
            for (int index = 0; index < 9; index += 1)
            {
                _specifications.Add(ThicknessType.Unspecified);
            }
            JWS();
        }

        /// <summary>
        /// Removes all tolerance indicators.
        /// </summary>
        public void ClearSpecifications()
        {
            InitializeSpecifications();

            ClearCache();
            QEV.LT(Changed, this);
        }

        public void SetSpecifications(List<ThicknessType> specifications)
        {
            // Index 0, the nominal element, keeps SpecifiedElsewhere; other elements have it reset
            // because MarkSpecifiedElsewhere recomputes it from the holders.
            for (int index = 1; index < specifications.Count; index++)
            {
                if (specifications[index] == ThicknessType.SpecifiedElsewhere)
                {
                    specifications[index] = ThicknessType.Unspecified;
                }
            }

            // The list passed in is stored without copying, so later changes by the caller alter
            // this instance; unlike ClearSpecifications, no Changed event is raised.
            _specifications = specifications;
            HFL(SpecificationsInSlotOrder());
            
            ClearCache();
        }

        /// <summary>
        /// Returns a copy of the specifications of all tolerance elements.
        /// </summary>
        /// <returns>The specifications, one per tolerance element.</returns>
        public List<ThicknessType> GetSpecifications()
        {
            return new List<ThicknessType>(_specifications);
        }

        /// <summary>
        /// Gets or sets the <see cref="ThicknessType"/> for the specified <see cref="ToleranceMeasurement"/>.
        /// </summary>
        /// <param name="key">The <see cref="ToleranceMeasurement"/> for which the tolerance specification should be retrieved or set.</param>
        /// <returns>The tolerance specification.</returns>
        public ThicknessType this[ToleranceMeasurement key]
        {
            get { return _specifications[key.ToIndex()]; }
            set { SetSpecification(key, value); }
        }

        internal void SetSpecification(ToleranceMeasurement measurement, ThicknessType type, bool updateHolders = true)
        {
            // Setting an element to its current value raises no events and does not touch the
            // holders.
            if (this[measurement] != type)
            {
                // The first holder is notified before the change and again after it, so it can
                // react on both sides of the update.
                if (updateHolders)
                {
                    OnSpecificationChanging();
                }

                ApplySpecification(measurement, type, updateHolders);

                // No after-change notification is sent when the element is marked
                // SpecifiedElsewhere, since that marking comes from the holders themselves.
                if (updateHolders && type != ThicknessType.SpecifiedElsewhere && AssociatedHolders.Any())
                {
                    AssociatedHolders.First().BLTT();
                }

                QEV.LT(Changed, this);
            }
        }

        /// <summary>
        /// Overrides must store the value and clear the cache, otherwise GetEffectiveSpecification
        /// keeps returning the earlier result.
        /// </summary>
        protected virtual void ApplySpecification(ToleranceMeasurement measurement, ThicknessType type, bool updateHolders)
        {
            StoreSpecification(measurement, type);
            ClearCache();
        }

        /// <summary>
        /// Stores without events or cache clearing; used when building copies whose holders must
        /// not be notified.
        /// </summary>
        protected void StoreSpecification(ToleranceMeasurement measurement, ThicknessType type)
        {
            _specifications[measurement.ToIndex()] = type;
            DYTT(measurement, type);
        }

        // A specification set through the surface (JQG), as a link sets it, is kept here too.
        protected override void BSO(ToleranceMeasurement measurement, ThicknessType thicknessType, bool notify)
        {
            _specifications[measurement.ToIndex()] = thicknessType;
            ClearCache();
            base.BSO(measurement, thicknessType, notify);
        }

        protected virtual void OnSpecificationChanging()
        {
            if (AssociatedHolders.Any())
            {
                AssociatedHolders.First().YLTT();
            }
        }

        /// <summary>
        /// Clears the cached information, if any.
        /// </summary>
        public void ClearCache()
        {
            ((MGV<string, object>)_cache).AT();
        }

        /// <summary>
        /// Retrieves the <see cref="ThicknessType"/> associated with the specified <see cref="ToleranceMeasurement"/>.
        /// </summary>
        /// <param name="measurement">The <see cref="ToleranceMeasurement"/> for which to retrieve the associated tolerance specification.</param>
        /// <returns>The tolerance specification.</returns>
        public ThicknessType GetEffectiveSpecification(ToleranceMeasurement measurement)
        {
            // The answer comes from the cached completed copy, so it includes defaults and
            // elements marked as specified by holders, not only the explicit settings.
            return WellDetermined[measurement];
        }

        protected List<GJG> Holders
        {
            get { return _holders; }
            set { _holders = value; }
        }

        /// <summary>
        /// Gets the distinct thickness holders that are associated with this instance.
        /// </summary>
        public IEnumerable<GJG> AssociatedHolders
        {
            // The same holder can be added more than once; callers see each holder once, and only
            // the first distinct holder receives change notifications.
            get { return Holders.Distinct(); }
        }

        /// <summary>
        /// Adds a thickness holder reference.
        /// </summary>
        public void AddHolder(GJG holder)
        {
            Holders.Add(holder);

            ClearCache();
        }

        public virtual void RemoveHolder(GJG holder)
        {
            // Only one occurrence is removed, so a holder added twice stays associated until
            // removed twice.
            ClearCache();

            bool removed = Holders.Remove(holder);
        }

        /// <summary>
        /// Makes a copy of this instance, marking the elements specified by the associated holders.
        /// </summary>
        /// <returns></returns>
        public virtual ThicknessToleranceSpecification Copy()
        {
            var copy = new ThicknessToleranceSpecification(this);

            return MarkSpecifiedElsewhere(copy);
        }

        /// <summary>
        /// Elements a holder reports are marked only while the target can still accept them, so
        /// holder markings never push the copy past its role.
        /// </summary>
        protected ThicknessToleranceSpecification MarkSpecifiedElsewhere(ThicknessToleranceSpecification target)
        {
            foreach (GJG holder in AssociatedHolders)
            {
                foreach (ToleranceMeasurement measurement in holder.LLTT(this))
                {
                    if (target.CanSpecify(measurement))
                    {
                        target.StoreSpecification(measurement, ThicknessType.SpecifiedElsewhere);
                    }
                }
            }

            return target;
        }

        /// <summary>
        /// Gets the role associated with this instance.
        /// </summary>
        public int Role
        {
            get { return _role; }
        }

        /// <summary>
        /// A cached copy of this instance with the remaining elements completed from the defaults.
        /// </summary>
        private ThicknessToleranceSpecification WellDetermined
        {
            // The completed copy is built on first access and reused until ClearCache is called by
            // a change to the specifications or holders.
            get { return ((MGV<string, object>)_cache).LT<ThicknessToleranceSpecification>("_withProblemWellDetermined", CreateWellDetermined); }
        }
        

        /// <summary>
        /// Counts the tolerance elements that have a specification.
        /// </summary>
        /// <returns>The number of specified elements.</returns>
        protected int CountSpecified()
        {
            int count = 0;

            // SpecifiedElsewhere counts as specified, so elements marked by holders use up the
            // role the same way explicit ones do.
            for (int index = 0; index < _specifications.Count; index++)
            {
                if (_specifications[index] != ThicknessType.Unspecified)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Returns the number of relative tolerance elements that are still free to be specified.
        /// </summary>
        /// <returns></returns>
        public int GetRemainingRelativeCount()
        {
            // Starts from the default role, not from Role, so the result ignores the role this
            // instance was built with; each specified relative element reduces it by one and the
            // result can be negative.
            int remaining = DefaultRole;

            foreach (var measurement in new ToleranceMeasurement[] 
                {
                ToleranceMeasurement.MinimumThicknessReduction,
                ToleranceMeasurement.Tolerance,
                ToleranceMeasurement.UpperAllowance,
                ToleranceMeasurement.AverageAllowance,
                ToleranceMeasurement.LowerAllowance,
                })
            {
                if (this[measurement] != ThicknessType.Unspecified)
                {
                    remaining -= 1;
                }
            }

            return remaining;
        }

        /// <summary>
        /// Returns a value indicating whether the specified element may still be specified.
        /// </summary>
        /// <param name="measurement">The tolerance element.</param>
        /// <returns><c>true</c> if the element may be specified; otherwise <c>false</c>.</returns>
        public bool CanSpecify(ToleranceMeasurement measurement)
        {
            // Remaining is the number of further elements allowed before the set is fully
            // determined; the default role of 2 allows two, e.g. with one element set the
            // remaining count is 1 and the choice must pass the compatibility check.
            int remaining = Role - CountSpecified();

            // Once the role count is reached, any further element would over-determine the set, so
            // nothing more may be specified; a role of 0, as used by CreateUnspecified, therefore
            // never allows a specification.
            if (remaining <= 0)
            {
                return false;
            }
            else if (remaining == Role)
            {
                return true;
            }

            return IsCompatible(measurement);
        }

        /// <summary>
        /// Returns a value indicating whether the specified element is compatible with the elements already specified.
        /// </summary>
        /// <param name="measurement">The tolerance element.</param>
        /// <returns><c>true</c> if the element is compatible; otherwise <c>false</c>.</returns>
        protected bool IsCompatible(ToleranceMeasurement measurement)
        {
            // The specified elements are combined into one flag value so that pairs and triples
            // can be matched as whole combinations below.
            ToleranceMeasurement specified = GetSpecifiedMeasurements();
            ToleranceMeasurement combined = measurement | specified;

            // If the combined value equals the existing one, the element is already specified and
            // choosing it again adds no information.
            if (combined == specified)
            {
                return false;
            }

            // The mask keeps MinimumThicknessReduction, UpperAllowance and AverageAllowance, so
            // the comparisons below can match their pairs, and all three together.
            ToleranceMeasurement relativeMask = ToleranceMeasurement.MinimumThicknessReduction | ToleranceMeasurement.UpperAllowance | ToleranceMeasurement.AverageAllowance;
            ToleranceMeasurement relativePart = combined & relativeMask;

            // MinimumThicknessReduction together with UpperAllowance or with AverageAllowance is
            // rejected as a pair regardless of what else is specified.
            if (relativePart == (ToleranceMeasurement.MinimumThicknessReduction | ToleranceMeasurement.UpperAllowance) ||
                relativePart == (ToleranceMeasurement.MinimumThicknessReduction | ToleranceMeasurement.AverageAllowance) ||
                relativePart == relativeMask)
            {
                return false;
            }

            // A single specified element, or none, is compatible with any second element that
            // passed the checks above.
            switch (specified)
            {
                case ToleranceMeasurement.Unspecified:
                case ToleranceMeasurement.Nominal:
                case ToleranceMeasurement.MaximumMetal:
                case ToleranceMeasurement.MeanMetal:
                case ToleranceMeasurement.MinimumMetal:
                case ToleranceMeasurement.Tolerance:
                case ToleranceMeasurement.MinimumThicknessReduction:
                case ToleranceMeasurement.UpperAllowance:
                case ToleranceMeasurement.AverageAllowance:
                case ToleranceMeasurement.LowerAllowance:
                    return true;
                default:
                    // With two elements already specified, the listed three-element combinations
                    // are the ones treated as over-determined; any other triple is decided by the
                    // kind of element being added.
                    switch(combined)
                    {
                        case ToleranceMeasurement.Nominal | ToleranceMeasurement.MaximumMetal | ToleranceMeasurement.MinimumThicknessReduction:
                            return false;
                        case ToleranceMeasurement.Nominal | ToleranceMeasurement.MeanMetal | ToleranceMeasurement.MinimumThicknessReduction:
                            // This combination is listed explicitly as allowed, before the general
                            // rules below apply.
                            return true;
                        case ToleranceMeasurement.MaximumMetal | ToleranceMeasurement.MeanMetal | ToleranceMeasurement.MinimumMetal:
                        case ToleranceMeasurement.MaximumMetal | ToleranceMeasurement.MeanMetal | ToleranceMeasurement.Tolerance:
                        case ToleranceMeasurement.MaximumMetal | ToleranceMeasurement.MinimumMetal | ToleranceMeasurement.Tolerance:
                        case ToleranceMeasurement.MeanMetal | ToleranceMeasurement.MinimumMetal | ToleranceMeasurement.Tolerance:
                        case ToleranceMeasurement.Nominal | ToleranceMeasurement.MaximumMetal | ToleranceMeasurement.UpperAllowance:
                        case ToleranceMeasurement.Nominal | ToleranceMeasurement.MeanMetal | ToleranceMeasurement.AverageAllowance:
                        case ToleranceMeasurement.Nominal | ToleranceMeasurement.MinimumMetal | ToleranceMeasurement.LowerAllowance:                        
                        case ToleranceMeasurement.Tolerance | ToleranceMeasurement.UpperAllowance | ToleranceMeasurement.LowerAllowance:
                            return false;
                        default:
                            switch(measurement)
                            {
                                case ToleranceMeasurement.Nominal:
                                case ToleranceMeasurement.MaximumMetal:
                                case ToleranceMeasurement.MeanMetal:
                                case ToleranceMeasurement.MinimumMetal:
                                    return true;
                                case ToleranceMeasurement.Tolerance:
                                case ToleranceMeasurement.MinimumThicknessReduction:
                                case ToleranceMeasurement.UpperAllowance:
                                case ToleranceMeasurement.AverageAllowance:
                                case ToleranceMeasurement.LowerAllowance:
                                    // A relative element is accepted unless this instance requires
                                    // an absolute reference, in which case the combined set must
                                    // contain at least one element from the NonRelative flags.
                                    return !RequiresAbsoluteReference || (combined & ToleranceMeasurement.NonRelative) != 0;
                                case ToleranceMeasurement.Unspecified:
                                    // Unspecified is not an element and reaches this point only
                                    // when passed directly by a caller.
                                    throw new InvalidEnumArgumentException("Tolerance measurement type must be specified.");
                                default:
                                    throw JMV.EG(measurement);
                            }
                    }
            }
        }

        /// <summary>
        /// Derived classes override this to require that relative elements be anchored by a
        /// non-relative one; the base class never requires it.
        /// </summary>
        protected virtual bool RequiresAbsoluteReference
        {
            get { return false; }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the keys in the dictionary.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<ToleranceMeasurement, ThicknessType>> GetEnumerator()
        {
            // Enumeration follows the index order of ToIndex, so keys and values line up with
            // GetSpecifications.
            foreach (var measurement in new ToleranceMeasurement[] 
            {
                ToleranceMeasurement.Nominal,
                ToleranceMeasurement.MaximumMetal,
                ToleranceMeasurement.MeanMetal,
                ToleranceMeasurement.MinimumMetal,

                ToleranceMeasurement.Tolerance,
                ToleranceMeasurement.MinimumThicknessReduction,

                ToleranceMeasurement.UpperAllowance,
                ToleranceMeasurement.AverageAllowance,
                ToleranceMeasurement.LowerAllowance,
            })
            {
                yield return new KeyValuePair<ToleranceMeasurement, ThicknessType>(measurement, this[measurement]);
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the specifications used to complete the tolerance information.
        /// </summary>
        public QIL<ToleranceMeasurement, ThicknessType> Defaults
        {
            get { return _defaults; }
        }

        /// <summary>
        /// Creates an instance with the same indication and no default specifications.
        /// </summary>
        /// <returns></returns>
        public ThicknessToleranceSpecification CreateUnspecified()
        {
            int indication = Indication;

            // The same key is added twice; the resulting defaults carry no usable element, because
            // CreateWellDetermined skips Unspecified keys.
            QIL<ToleranceMeasurement, ThicknessType> defaults = new QIL<ToleranceMeasurement, ThicknessType>();
            defaults.QT(ToleranceMeasurement.Unspecified, ThicknessType.Unspecified);
            defaults.QT(ToleranceMeasurement.Unspecified, ThicknessType.Unspecified);

            return new ThicknessToleranceSpecification(indication,
                defaults,
                0);
        }

        /// <summary>
        /// Gets the number of elements in the collection.
        /// </summary>
        public int Count
        {
            get { return _specifications.Count; }
        }

        /// <summary>
        /// Returns a value indicating whether the tolerance collection has a defined specification for the specified measurement.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(ToleranceMeasurement key)
        {
            // True for the nine tolerance elements only; combined flags and Unspecified map to -1.
            return key.ToIndex() >= 0;
        }

        /// <summary>
        /// Gets the specification for the specified measurement, if it is a tolerance element.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValue(ToleranceMeasurement key, out ThicknessType value)
        {
            int index = key.ToIndex();

            if (index < 0 || index >= _specifications.Count)
            {
                value = ThicknessType.Unspecified;
                return false;
            }

            value = _specifications[index];
            return true;
        }

        /// <summary>
        /// Gets the tolerance elements.
        /// </summary>
        public IEnumerable<ToleranceMeasurement> Keys
        {
            get { return this.Select(entry => entry.Key); }
        }

        /// <summary>
        /// Gets the specifications of the tolerance elements.
        /// </summary>
        public IEnumerable<ThicknessType> Values
        {
            get { return this.Select(entry => entry.Value); }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns></returns>
        public override string ToString() => Indication.ToString();

        /// <summary>
        /// Determines which elements of thickness tolerancing are specified.
        /// </summary>
        /// <returns></returns>
        private ToleranceMeasurement GetSpecifiedMeasurements()
        {
            // The order here puts MinimumThicknessReduction before Tolerance, unlike ToIndex; the
            // result is a flag union, so order does not matter.
            ToleranceMeasurement?[] candidates = new ToleranceMeasurement?[]
            {
                ToleranceMeasurement.Nominal,
                ToleranceMeasurement.MaximumMetal,
                ToleranceMeasurement.MeanMetal,
                ToleranceMeasurement.MinimumMetal,
                ToleranceMeasurement.MinimumThicknessReduction,
                ToleranceMeasurement.Tolerance,
                ToleranceMeasurement.UpperAllowance,
                ToleranceMeasurement.AverageAllowance,
                ToleranceMeasurement.LowerAllowance,
            };

            ToleranceMeasurement result = ToleranceMeasurement.Unspecified;

            foreach (ToleranceMeasurement? candidate in candidates)
            {
                if (candidate.HasValue)
                {
                    if (this[candidate.Value] != ThicknessType.Unspecified)
                    {
                        result |= candidate.Value;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a copy of this instance with the remaining elements completed from the defaults.
        /// </summary>
        /// <param name="key">The cache key.</param>
        /// <returns></returns>
        private ThicknessToleranceSpecification CreateWellDetermined(string key)
        {
            // Copy marks the holders' elements first, so defaults fill only the slots left after
            // those, and only while the role allows.
            var result = new ThicknessToleranceSpecification(Copy());

            // Defaults are applied in their stored order; an earlier default can use up the role
            // and block a later one.
            foreach (var entry in _defaults)
            {
                if (entry.Key != ToleranceMeasurement.Unspecified && result.CanSpecify(entry.Key))
                {
                    result.StoreSpecification(entry.Key, entry.Value);
                }
            }

            return result;
        }
    }


    public static class ToleranceMeasurementExtensions
    {
    /// <summary>
    /// Returns the position of the tolerance element in the specification list.
    /// </summary>
    /// <param name="measurement"></param>
    /// <returns>The position, or -1 if the value is not a single tolerance element.</returns>
    public static int ToIndex(this ToleranceMeasurement measurement)
    {
        switch (measurement)
        {
            case ToleranceMeasurement.Nominal: return 0;
            case ToleranceMeasurement.MaximumMetal: return 1;
            case ToleranceMeasurement.MeanMetal: return 2;
            case ToleranceMeasurement.MinimumMetal: return 3;

            case ToleranceMeasurement.Tolerance: return 4;
            case ToleranceMeasurement.MinimumThicknessReduction: return 5;
                
            case ToleranceMeasurement.UpperAllowance: return 6;
            case ToleranceMeasurement.AverageAllowance: return 7;
            case ToleranceMeasurement.LowerAllowance: return 8;
        }

        return -1;
    }

    /// <summary>
    /// Returns the position of the relative measurement.
    /// </summary>
    /// <param name="measurement"></param>
    /// <returns>The position, or -1 if the value is unspecified.</returns>
    public static int ToIndex(this RelativeMeasurements measurement)
    {
        switch (measurement)
        {
            case RelativeMeasurements.Minimum: return 0;
            case RelativeMeasurements.Average: return 1;
            case RelativeMeasurements.Maximum: return 2;
            case RelativeMeasurements.Range: return 3;
            default: return -1;
        }
    }

    public static ToleranceMeasurement ToToleranceMeasurement(this ToleranceExtents extents)
    {
        switch (extents)
        {
            case ToleranceExtents.Nominal: return ToleranceMeasurement.Nominal;
            case ToleranceExtents.Minimum: return ToleranceMeasurement.MinimumMetal;
            case ToleranceExtents.Average: return ToleranceMeasurement.MeanMetal;
            case ToleranceExtents.Maximum: return ToleranceMeasurement.MaximumMetal;
            default: throw JMV.EG(extents);
        }
    }

    
    public static ToleranceExtents ToToleranceExtents(this TolerancedMetalMeasurements measurement)
    {
        switch (measurement)
        {
            case TolerancedMetalMeasurements.MinimumThickness: return ToleranceExtents.Minimum;
            case TolerancedMetalMeasurements.AverageThickness: return ToleranceExtents.Average;
            case TolerancedMetalMeasurements.MaximumThickness: return ToleranceExtents.Maximum;
            default: throw JMV.EG(measurement);
        }
    }
    }
}
