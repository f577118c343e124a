/*
 * Keeps a backlash type for each of four measurements on components that each join two tooth
 * surfaces, and derives tolerance marks onto those surfaces. Components that share surfaces form a
 * connected network. OrderedComponents caches an order over it, working from its ends inward. BLTT
 * runs NLTT over that order: first repeatedly with implicit derivations held back, until a pass
 * changes nothing, then once more with them allowed. Each measurement in MMG has a type in
 * backlashTypes and a derived SEG in states, both indexed by ToIndex. SetBacklashType clears all
 * derived states with YLTT before rebuilding them with BLTT, and RWTT checks a new type against
 * the loops that FindLoops finds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MathUtility;
using CALLEMEX.MathUtility.Exceptions;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// Subclasses supply CZO and FZO, which turn a measurement and a variant flag into the
    /// tolerance on the first and second surface, and XZO, which runs at the end of every NLTT
    /// pass.
    /// </summary>
    public abstract class GJG : TTV
    {
        /// <summary>
        /// Backing delegate for Changed; the accessors replace it only by compare-and-swap, and
        /// NLTT hands it to QEV.LT.
        /// </summary>
        private EventHandler changedHandler;

        
        private string name;
            
        
        /// <summary>
        /// Cached order of every component connected to this one, built lazily by
        /// OrderedComponents; YLTT nulls it on each connected component so the next read rebuilds
        /// it.
        /// </summary>
        private List<GJG> orderedComponents;
            
        
        /// <summary>
        /// The relative or ideal, primary tooth surface this component relates to
        /// </summary>
        private JQG firstSurface;
        
        /// <summary>
        /// The relative or ideal, secondary tooth surface this component relates to
        /// </summary>
        private JQG secondSurface;

        protected abstract CALLEMEX.Gears.ToleranceMeasurement CZO(CALLEMEX.Gears.RelativeMeasurements P, bool TT);

        protected abstract CALLEMEX.Gears.ToleranceMeasurement FZO(CALLEMEX.Gears.RelativeMeasurements P, bool TT);

        protected abstract bool XZO(bool P);
    
        /// <summary>
        /// Specified type per measurement, indexed by ToIndex, where Unspecified leaves the
        /// measurement open to derivation. HFL stores the caller's list object itself, so later
        /// changes the caller makes to that list show here.
        /// </summary>
        private List<CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes> backlashTypes = new List<CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes>(4)
        {
            BacklashTypes.Unspecified,BacklashTypes.Unspecified,BacklashTypes.Unspecified,BacklashTypes.Unspecified     
        };
        
        /// <summary>
        /// Derived state per measurement, same indexing; a fresh entry is default(SEG), whose ET is
        /// false, meaning nothing derived yet.
        /// </summary>
        private readonly SEG[] states = new SEG[4];
        

        /// <summary>
        /// Both surfaces get this component through JYTT before YLTT runs, so the network walk made
        /// there already reaches the neighbours met through them.
        /// </summary>
        protected GJG(JQG P, JQG TT)
        {
            this.firstSurface = P;
            this.secondSurface = TT;
            firstSurface.JYTT(this);
            secondSurface.JYTT(this);

            YLTT();
        }

        /// <summary>
        /// Every per-measurement loop visits these four in this order; the arrays indexed by
        /// ToIndex hold four entries to match.
        /// </summary>
        public static readonly CALLEMEX.Gears.RelativeMeasurements[] MMG = { CALLEMEX.Gears.RelativeMeasurements.Minimum, CALLEMEX.Gears.RelativeMeasurements.Average, CALLEMEX.Gears.RelativeMeasurements.Maximum, CALLEMEX.Gears.RelativeMeasurements.Range };

        /// <summary>
        /// Lock-free subscription: each accessor reads the field, builds the combined or reduced
        /// delegate, and swaps it in only if the field still holds what it read, retrying when
        /// another thread changed it in between.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                EventHandler expected;
                EventHandler current;
                do
                {
                    expected = changedHandler;
                    EventHandler combined = (EventHandler)Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref changedHandler, combined, expected);
                }
                while (!object.ReferenceEquals(current, expected));
            }
            remove
            {
                EventHandler expected;
                EventHandler current;
                do
                {
                    expected = changedHandler;
                    EventHandler reduced = (EventHandler)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref changedHandler, reduced, expected);
                }
                while (!object.ReferenceEquals(current, expected));
            }
        }
        
        public string YIY
        {
            get
            {
                return name;
            }
            protected set
            {
                name = value;
            }
        }

        /// <summary>
        /// A CQG first surface runs LYTT(false) before the whole network's derived values are
        /// rebuilt.
        /// </summary>
        internal void RLTT()
        {
            if (firstSurface is CQG)
            {
                ((CQG)firstSurface).LYTT(false);
            }
            BLTT();
        }

        public void HFL(List<CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes> P)
        {
            this.backlashTypes = P;
        }

        /// <summary>
        /// Returns a copy, so the stored list can't be changed through the result.
        /// </summary>
        public List<CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes> SCL()
        {
            return new List<CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes>(backlashTypes);
        }


        /// <summary>
        /// These four properties each reach the indexer for one measurement; setting one only goes
        /// through SetBacklashType when the value differs.
        /// </summary>
        public CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes KLTT
        {
            get
            {
                return this[CALLEMEX.Gears.RelativeMeasurements.Maximum];
            }
            set
            {
                this[CALLEMEX.Gears.RelativeMeasurements.Maximum] = value;
            }
        }

        public CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes CLTT
        {
            get
            {
                return this[CALLEMEX.Gears.RelativeMeasurements.Average];
            }
            set
            {
                this[CALLEMEX.Gears.RelativeMeasurements.Average] = value;
            }
        }

        public CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes FLTT
        {
            get
            {
                return this[CALLEMEX.Gears.RelativeMeasurements.Minimum];
            }
            set
            {
                this[CALLEMEX.Gears.RelativeMeasurements.Minimum] = value;
            }
        }

        public CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes XLTT
        {
            get
            {
                return this[CALLEMEX.Gears.RelativeMeasurements.Range];
            }
            set
            {
                this[CALLEMEX.Gears.RelativeMeasurements.Range] = value;
            }
        }

        /// <summary>
        /// Undoes one derived value. state is a struct copy taken before the entry is cleared, so
        /// GetToleranceMeasurement still sees the old side and variant. An explicit derivation set
        /// back to Unspecified only a SpecifiedElsewhere mark. An implicit one goes to the
        /// surface's IOO. Entries with ET false are left alone.
        /// </summary>
        private void ResetDerived(CALLEMEX.Gears.RelativeMeasurements measurement)
        {
            SEG state = PLTT(measurement);
            if (state.ET)
            {
                JQG surface = state.UT ? firstSurface : secondSurface;

                if (!state.MT)
                {
                    states[measurement.ToIndex()] = SEG.QT;

                    CALLEMEX.Gears.ToleranceMeasurement tolerance = GetToleranceMeasurement(measurement, state);
                    if (surface[tolerance] == CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType.SpecifiedElsewhere)
                    {
                        surface.GYTT(tolerance, CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType.Unspecified, false);
                    }
                }
                else
                {
                    states[measurement.ToIndex()] = SEG.QT;
                    surface.IOO();
                }
            }
        }

        /// <summary>
        /// A state on the first surface takes its tolerance from CZO, otherwise from FZO, with the
        /// stored variant flag passed on.
        /// </summary>
        private CALLEMEX.Gears.ToleranceMeasurement GetToleranceMeasurement(CALLEMEX.Gears.RelativeMeasurements measurement, SEG state)
        {
            if (!state.UT)
            {
                return FZO(measurement, state.JT);
            }
            else
            {
                return CZO(measurement, state.JT);
            }
        }

        protected SEG PLTT(CALLEMEX.Gears.RelativeMeasurements P)
        {
            return states[P.ToIndex()];
        }

        /// <summary>
        /// One derivation pass: VLTT only for measurements with a specified type, then XZO,
        /// returning whether anything changed. P true holds back implicit derivations, as in BLTT's
        /// repeated loop. QEV.LT receives the handler on every call, changed or not.
        /// </summary>
        public bool NLTT(bool P)
        {
            bool changed = false;
            foreach (CALLEMEX.Gears.RelativeMeasurements measurement in MMG)
            {
                CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes type = backlashTypes[measurement.ToIndex()];
                if (type != CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes.Unspecified)
                {
                    changed |= VLTT(measurement, P);
                }
            }
            changed |= XZO(P);
            QEV.LT(changedHandler, this);
            return changed;
        }
        
        /// <summary>
        /// The first surface judges its CZO tolerance and the second its FZO tolerance for one
        /// variant; FNP.JT merges both answers.
        /// </summary>
        private FNP CheckConstraints(CALLEMEX.Gears.RelativeMeasurements measurement, bool variant, JQG first, JQG second)
        {
            bool firstResult = first.JWTT(CZO(measurement, variant));
            bool secondResult = second.JWTT(FZO(measurement, variant));
            
            return FNP.JT(firstResult, secondResult);
        }

        /// <summary>
        /// Returns true only when it stores a new state; an already derived measurement returns
        /// false at once, so a pass reports change only for newly stored states.
        /// </summary>
        protected bool VLTT(CALLEMEX.Gears.RelativeMeasurements P, bool TT)
        {
            if (PLTT(P).ET)
            {
                return false;
            }
            FNP upper = CheckConstraints(P, true, firstSurface, secondSurface);
            FNP lower = CheckConstraints(P, false, firstSurface, secondSurface);

            // Implicit when both variants report MT, or always when this measurement has no
            // specified type.
            bool isImplicit = upper.MT && lower.MT;
            if (this[P] == CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes.Unspecified)
            {
                isImplicit = true;
            }

            if (isImplicit)
            {
                // Implicit derivations wait while TT is true; otherwise upper and lower are
                // recomputed against the ideal surfaces from HHV.
                if (TT)
                {
                    return false;
                }
                else
                {
                    JQG firstIdeal = firstSurface.HHV();
                    JQG secondIdeal = secondSurface.HHV();


                    upper = CheckConstraints(P, true, firstIdeal, secondIdeal);
                    lower = CheckConstraints(P, false, firstIdeal, secondIdeal);
                }
            }

            // A GT on either variant ends the attempt with nothing stored.
            if (upper.GT || lower.GT)
            {
                return false;
            }

            // The state is built by OR-ing flags through SEG.IT. Variant is true only when lower
            // reports MT and the upper result is used. Example: explicit, lower.MT true, upper.DT
            // false and upper.UT true gives onFirst false. The state is then (second surface,
            // explicit, variant true), and its tolerance comes from FZO(P, true).
            SEG state = isImplicit ? SEG.RT : SEG.KT;
            bool useLower = !lower.MT;
            state = SEG.IT(state, useLower ? SEG.AT : SEG.XT);

            bool compareSides = useLower ? lower.DT : upper.DT;
            bool secondAllowed = useLower ? lower.UT : upper.UT;
            bool onFirst = false;
            // With DT on the chosen result, the side is picked by size. Each Collect call starts
            // from a list holding only this, so it counts this plus the components reachable past
            // that surface, and the first surface wins when it has fewer. Without DT, the first
            // surface is used only when the chosen UT is false.
            if (compareSides && (CollectFirstSurfaceComponents(new List<GJG> { this }).Count < CollectSecondSurfaceComponents(new List<GJG> { this }).Count))
            {
                onFirst = true;
            }
            else
                onFirst = !secondAllowed;
            bool useFirstSurface = onFirst;
            state = SEG.IT(state, useFirstSurface ? SEG.CT : SEG.FT);
            states[P.ToIndex()] = state;
            CALLEMEX.Gears.ToleranceMeasurement tolerance = GetToleranceMeasurement(P, state);
            JQG surface = useFirstSurface ? firstSurface : secondSurface;
            // An explicit derivation marks the chosen surface's tolerance SpecifiedElsewhere,
            // which ResetDerived later undoes; an implicit one calls that surface's IOO.
            if (!isImplicit)
            {
                surface.GYTT(tolerance, CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessType.SpecifiedElsewhere, false);
            }
            else
            {
                surface.IOO();
            }
            
            return true;
        }

        /// <summary>
        /// Lists tolerances that implicit derivations placed on surface P, skipping explicit ones;
        /// any P other than the first surface is matched against states on the second.
        /// </summary>
        public IEnumerable<CALLEMEX.Gears.ToleranceMeasurement> LLTT(JQG P)
        {
            bool isFirst = P == firstSurface ? true : false;
            List<CALLEMEX.Gears.ToleranceMeasurement> tolerances = new List<CALLEMEX.Gears.ToleranceMeasurement>();
            foreach (CALLEMEX.Gears.RelativeMeasurements measurement in MMG)
            {
                SEG state = PLTT(measurement);
                if (state.ET && state.MT && isFirst == state.UT)
                {
                    tolerances.Add(GetToleranceMeasurement(measurement, state));
                }
            }
            return tolerances;
        }

        /// <summary>
        /// An unchanged value skips SetBacklashType, so a no-op assignment triggers no reset and
        /// rebuild.
        /// </summary>
        [IndexerName("FCV")]
        public CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes this[CALLEMEX.Gears.RelativeMeasurements P]
        {
            get
            {
                return backlashTypes[P.ToIndex()];
            }
            internal set
            {
                if (backlashTypes[P.ToIndex()] != value)
                {
                    SetBacklashType(P, value);
                }
            }
        }

        /// <summary>
        /// The assert lets the change through when clearing, when replacing an existing type, or
        /// when JWTT says the measurement is still free. JWTT runs before YLTT, so it sees the
        /// current derived states. The type is written only after every derived state in the
        /// network is gone.
        /// </summary>
        private void SetBacklashType(CALLEMEX.Gears.RelativeMeasurements measurement, CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes type)
        {
            CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes previous = backlashTypes[measurement.ToIndex()];

            Trace.Assert((type == CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes.Unspecified)        || 
                          previous != CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes.Unspecified         || 
                          JWTT(measurement), 
                          ArgumentOverConstrainsSystemException.P.ToString());
                
            //clear references to other backlash components and clear backlash values sprung from them
            YLTT();

            this.backlashTypes[measurement.ToIndex()] = type;

            //calculate backlash values derived from this new official value
            BLTT();
        }

        /// <summary>
        /// Walks a snapshot of the connected components, building this one's order first if needed.
        /// It nulls each component's cached order and resets all four derived states, so nothing in
        /// the network stays derived until BLTT runs.
        /// </summary>
        public void YLTT()
        {
            foreach (GJG component in new List<GJG>(OrderedComponents))
            {
                component.orderedComponents = null;

                foreach (CALLEMEX.Gears.RelativeMeasurements measurement in MMG)
                {
                    component.ResetDerived(measurement);
                }
            }
        }

        /// <summary>
        /// The loop repeats NLTT(true) on every component until a full pass reports no change, so
        /// explicit derivations that enable one another are all made. The last NLTT(false) pass
        /// then lets implicit derivations fill what remains.
        /// </summary>
        public void BLTT()
        {
            bool changed = false;
            do
            {
                changed = false;
                foreach (GJG component in new List<GJG>(OrderedComponents))
                {
                    changed |= component.NLTT(true);
                }
            }
            while (changed);

            foreach (GJG component in new List<GJG>(OrderedComponents))
            {
                component.NLTT(false);
            }
        }

        /// <summary>
        /// A candidate is ready when, starting from the ordered components plus itself, one of its
        /// surfaces reaches exactly skipped unordered components. With skipped 0, one side reaches
        /// nothing new. A round with none ready raises skipped by one; ready ones are sorted by YIY
        /// and appended. Example: A on s1–s2, B on s2–s3, C on s3–s4 gives A and C first, then B.
        /// </summary>
        private List<GJG> OrderedComponents
        {
            get
            {
                if (orderedComponents == null)
                {
                    List<GJG> remaining = new List<GJG>();
                    CollectConnected(remaining);
                    List<GJG> ordered = new List<GJG>(remaining.Count);
                    List<GJG> deferred = new List<GJG>();

                    int skipped = 0;

                    while (remaining.TG())
                    {
                        List<GJG> ready = new List<GJG>();
                        int expectedCount = ordered.Count + skipped + 1;

                        foreach (GJG candidate in remaining)
                        {
                            List<GJG> firstSide = new List<GJG>(ordered) { candidate };
                            List<GJG> secondSide = new List<GJG>(ordered) { candidate };

                            if (candidate.CollectFirstSurfaceComponents(firstSide).Count == expectedCount
                            ||  candidate.CollectSecondSurfaceComponents(secondSide).Count == expectedCount
                            )
                            {
                                ready.Add(candidate);
                            }
                            else
                            {
                                deferred.Add(candidate);
                            }
                        }

                        if (ready.TG())
                        {
                            ready.Sort((left, right) => string.Compare(left.YIY, right.YIY));
                            ordered.AddRange(ready);
                            skipped = 0;
                        }
                        else
                        {
                            skipped++;
                        }

                        remaining = deferred;
                        deferred = new List<GJG>();
                    }

                    orderedComponents = ordered;
                }
                return orderedComponents;
            }
        }

        /// <summary>
        /// Depth-first walk over components sharing a surface; the Contains check stops at listed
        /// components, which ends cycles and lets callers pre-seed the list to block the walk
        /// there.
        /// </summary>
        private void CollectConnected(List<GJG> components)
        {
            if (components.Contains(this))
            {
                return;
            }

            components.Add(this);

            CollectFirstSurfaceComponents(components);
            CollectSecondSurfaceComponents(components);
        }

        /// <summary>
        /// Walks from a ToList snapshot of the surface's components and returns the same list it
        /// was given, now extended.
        /// </summary>
        private List<GJG> CollectFirstSurfaceComponents(List<GJG> components)
        {
            firstSurface.EYTT.ToList().ForEach(component => component.CollectConnected(components));
            return components;
        }

        private List<GJG> CollectSecondSurfaceComponents(List<GJG> components)
        {
            secondSurface.EYTT.ToList().ForEach(component => component.CollectConnected(components));
            return components;
        }


        /// <summary>
        /// Entry 0 is [this] alone. Each later entry is a path of other components leading from
        /// this component's first surface to its second, closing a loop with this. RWTT treats a
        /// single entry as no loop.
        /// </summary>
        private List<List<GJG>> FindLoops()
        {
            List<List<GJG>> loops = new List<List<GJG>>
            {
                new List<GJG> {this}
            };

            foreach (GJG component in firstSurface.EYTT)
            {
                if (component == this)
                {
                    continue;
                }
                loops.AddRange(component.FindPaths(firstSurface, secondSurface, Enumerable.Empty<JQG>()));
            }

            return loops;
        }

        /// <summary>
        /// from says which of this component's surfaces was entered and far is the opposite one.
        /// Reaching target ends a path at this. A far surface already in visited yields nothing,
        /// which stops circling. Otherwise each other component on far is searched with
        /// visited.XT(near), and this is joined to each returned path through FT.
        /// </summary>
        private List<List<GJG>> FindPaths(JQG from, JQG target, IEnumerable<JQG> visited)
        {
            JQG near = firstSurface;
            JQG far = secondSurface;
            if (from != firstSurface)
            {
                near = secondSurface;
                far = firstSurface;
            }

            List<List<GJG>> paths = new List<List<GJG>>();

            if (far == target)
            {
                // this is the gear we are looking for
                paths.Add(new List<GJG> { this });
            }
            else if (visited.Contains(far))
            {
                // this gear has already been looked at
            }
            else
            {
                foreach (GJG component in far.EYTT)
                {
                    if (component == this)
                    {
                        continue;
                    }
                    foreach (List<GJG> path in component.FindPaths(far, target, visited.XT(near)))
                    {
                        paths.Add(new List<GJG>(path.FT(this)));
                    }
                }
            }

            return paths;
        }

        /// <summary>
        /// Distinct surfaces of the network in component order, each component's first surface
        /// before its second.
        /// </summary>
        public List<JQG> UWTT
        {
            get
            {
                List<JQG> surfaces = new List<JQG>();
                foreach (GJG component in OrderedComponents)
                {
                    if (!surfaces.Contains(component.firstSurface))
                    {
                        surfaces.Add(component.firstSurface);
                    }
                    if (!surfaces.Contains(component.secondSurface))
                    {
                        surfaces.Add(component.secondSurface);
                    }
                }
                return surfaces;
            }
        }

        public int MWTT
        {
            get
            {
                return UWTT.Count;
            }
        }

        /// <summary>
        /// Most backlash types this component may specify: the surfaces' RYTT sum, capped at 2.
        /// </summary>
        protected internal virtual int KZO
        {
            get
            {
                return Math.Min(2, firstSurface.RYTT + secondSurface.RYTT);
            }
        }

        protected int EWTT()
        {
            int count = 0;
            for (int index = 0; index < backlashTypes.Count; index++)
            {
                if (backlashTypes[index] != CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes.Unspecified)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// True only when KZO minus the specified count is above 0, the surfaces' CYTT sum is above
        /// 0, this measurement is Unspecified, and both variants report QT. Example: KZO 2 with two
        /// types set leaves 0 free, so false.
        /// </summary>
        public bool JWTT(CALLEMEX.Gears.RelativeMeasurements P)
        {
            int freeCount = KZO - EWTT();
            if (freeCount <= 0)
            {
                return false;
            }

            int surfaceFreeCount = firstSurface.CYTT() + secondSurface.CYTT();
            if (surfaceFreeCount <= 0)
            {
                return false;
            }

            if (this[P] != CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes.Unspecified)
            {
                return false;
            }

            if (!IsDerivable(P))
            {
                return false;
            }

            return true;
        }
        
        private bool IsDerivable(CALLEMEX.Gears.RelativeMeasurements measurement)
        {
            FNP upper = CheckConstraints(measurement, true, firstSurface, secondSurface);
            FNP lower = CheckConstraints(measurement, false, firstSurface, secondSurface);
            bool derivable = upper.QT && lower.QT;
            return derivable;
        }

        /// <summary>
        /// Surfaces are nodes joined by components in a connected network, so fewer components than
        /// surfaces means a tree without loops. For each loop past entry 0, constrainedCount starts
        /// at 1 for this and adds every other member failing JWTT(Minimum); with TT, free members
        /// sorting before this by YIY add too. Exceeding the loop's size fails; two constrained
        /// others give 3 &gt; 2.
        /// </summary>
        public bool RWTT(CALLEMEX.Gears.RelativeMeasurements P, bool TT = false)
        {
            if (!JWTT(P))
            {
                return false;
            }
            int surfaceCount = UWTT.Count;
            if (OrderedComponents.Count < surfaceCount)
            {
                return true;
            }

            List<List<GJG>> loops = FindLoops();
            if (loops.Count <= 1)
            {
                return true;
            }

            foreach (List<GJG> loop in loops.Skip(1))
            {
                int constrainedCount = 1;
                List<GJG> candidates = new List<GJG>() { this };
                foreach (GJG component in loop)
                {
                    if (component != this && !component.JWTT(Gears.RelativeMeasurements.Minimum))
                    {
                        constrainedCount++;
                    }
                    else
                    {
                        candidates.Add(component);
                    }
                }
                
                if (TT)
                {
                    candidates.Sort((left, right) => string.Compare(left.YIY, right.YIY));

                    foreach (GJG candidate in candidates)
                    {
                        if (candidate == this)
                        {
                            break;
                        }
                        constrainedCount++;
                    }
                }
                
                if (constrainedCount > loop.Count)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ORs in the flag of each measurement with a specified type; Unspecified when none has
        /// one.
        /// </summary>
        public CALLEMEX.Gears.RelativeMeasurements KWTT()
        {
            CALLEMEX.Gears.RelativeMeasurements result = CALLEMEX.Gears.RelativeMeasurements.Unspecified;
            if (this[CALLEMEX.Gears.RelativeMeasurements.Minimum] != CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes.Unspecified)
            {
                result |= CALLEMEX.Gears.RelativeMeasurements.Minimum;
            }
            if (this[CALLEMEX.Gears.RelativeMeasurements.Maximum] != CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes.Unspecified)
            {
                result |= CALLEMEX.Gears.RelativeMeasurements.Maximum;
            }
            if (this[CALLEMEX.Gears.RelativeMeasurements.Average] != CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes.Unspecified)
            {
                result |= CALLEMEX.Gears.RelativeMeasurements.Average;
            }
            if (this[CALLEMEX.Gears.RelativeMeasurements.Range] != CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes.Unspecified)
            {
                result |= CALLEMEX.Gears.RelativeMeasurements.Range;
            }
            return result;
        }

        /// <summary>
        /// Derived states are cleared while both surfaces still list this component, then SSO runs
        /// on each. If a neighbour remains on either surface, YLTT walks again from this
        /// component's surfaces and BLTT rebuilds from that neighbour.
        /// </summary>
        public void LGL()
        {
            YLTT();
            firstSurface.SSO(this);
            secondSurface.SSO(this);
            GJG neighbour = firstSurface.EYTT.FirstOrDefault() ?? secondSurface.EYTT.FirstOrDefault();
            if (neighbour != null)
            {
                YLTT();
                neighbour.BLTT();
            }
        }

        internal virtual CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes AZO(CALLEMEX.Gears.RelativeMeasurements P)
        {
            return this[P];
        }

        /// <summary>
        /// True only for a measurement without a specified type that has a derived state.
        /// </summary>
        protected bool CWTT(CALLEMEX.Gears.RelativeMeasurements P)
        {
            if (this[P] == CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes.Unspecified)
            {
                return PLTT(P).ET;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reports whether assigning TT would change the value, except that an Unspecified
        /// measurement still open per RWTT(P, false) reports false.
        /// </summary>
        internal bool FWTT(CALLEMEX.Gears.RelativeMeasurements P, CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes TT)
        {
            CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes current = this[P];
            if (current == CALLEMEX.Gears.GearDesigns.Cylindrical.BacklashTypes.Unspecified && RWTT(P, false) == true)
            {
                return false;
            }
            return current != TT;
        }

        public override string ToString()
        {
            return string.Format("Gear A: {0}, Gear B: {1}", firstSurface, secondSurface);
        }

        /// <summary>
        /// Immutable record of one derived measurement. default(SEG), as returned by QT and in
        /// fresh states entries, has ET false; every other value comes from the private constructor
        /// with ET true. KT, FT and AT carry the same all-false flags and serve as neutral operands
        /// for IT. IT ORs each flag, so a flag set through IT stays set in later IT results.
        /// </summary>
        protected readonly struct SEG
        {
            
            private readonly bool hasValue;
            
            private readonly bool onFirstSurface;
            
            private readonly bool isImplicit;
            
            private readonly bool variant;
            
            private SEG(bool onFirstSurface, bool isImplicit, bool variant)
            {
                this.hasValue = true;
                this.onFirstSurface = onFirstSurface;
                this.isImplicit = isImplicit;
                this.variant = variant;
            }
            
            public bool UT
            {
                get
                {
                    return onFirstSurface;
                }
            }
            
            public bool MT
            {
                get
                {
                    return isImplicit;
                }
            }
            
            public bool ET
            {
                get
                {
                    return hasValue;
                }
            }
            
            public bool JT
            {
                get
                {
                    return variant;
                }
            }

            public static SEG QT
            {
                get
                {
                    return new SEG();
                }
            }

            public static SEG RT
            {
                get
                {
                    return new SEG(false, true, false);
                }
            }

            public static SEG KT
            {
                get
                {
                    return new SEG(false, false, false);
                }
            }

            public static SEG CT
            {
                get
                {
                    return new SEG(true, false, false);
                }
            }

            public static SEG FT
            {
                get
                {
                    return new SEG(false, false, false);
                }
            }

            public static SEG XT
            {
                get
                {
                    return new SEG(false, false, true);
                }
            }

            public static SEG AT
            {
                get
                {
                    return new SEG(false, false, false);
                }
            }

            public static SEG IT(SEG P, SEG TT)
            {
                return new SEG(P.UT || TT.UT, P.MT || TT.MT, P.JT || TT.JT);
            }
        }
    }
}
