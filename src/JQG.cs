using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// How the tooth thickness of a tooth surface is specified for each tolerance measurement: by
    /// the user (normal thickness, span, balls...), elsewhere (derived through a link to another
    /// surface) or not at all. A surface takes at most as many specifications as it has
    /// measurements; the links (GJG) that join it to other surfaces share what is left.
    /// </summary>
    public class JQG : CALLEMEXObjectBase, IReadOnlyDictionary<ToleranceMeasurement, ThicknessType>
    {
        /// <summary>
        /// The defaults that complete what the user leaves open: a finished tooth takes its
        /// tolerance and thickness reduction in normal thickness (its nominal comes from the profile
        /// shift coefficient, HHV), a pre-finished tooth its tolerance (its nominal is the finished
        /// one, and the finish stock gives its mean), a tooth without stock its two limits.
        /// </summary>
        public static readonly QIL<ToleranceMeasurement, ThicknessType> NMG =
            Defaults((ToleranceMeasurement.Tolerance, ThicknessType.NormalThickness),
                (ToleranceMeasurement.MinimumThicknessReduction, ThicknessType.NormalThickness));

        public static readonly QIL<ToleranceMeasurement, ThicknessType> IMG =
            Defaults((ToleranceMeasurement.Nominal, ThicknessType.SpecifiedElsewhere),
                (ToleranceMeasurement.Tolerance, ThicknessType.NormalThickness));

        // A tooth without stock (a cutter) calculates its nominal (FHM's OFL is read-only), so the
        // two limits fill its other two places, and an external tolerance (CWD) leaves one.
        public static readonly QIL<ToleranceMeasurement, ThicknessType> PMG =
            Defaults((ToleranceMeasurement.Nominal, ThicknessType.Calculated),
                (ToleranceMeasurement.MaximumMetal, ThicknessType.NormalThickness),
                (ToleranceMeasurement.MinimumMetal, ThicknessType.NormalThickness));

        private static QIL<ToleranceMeasurement, ThicknessType> Defaults(params (ToleranceMeasurement, ThicknessType)[] entries)
        {
            var result = new QIL<ToleranceMeasurement, ThicknessType>();
            foreach ((ToleranceMeasurement measurement, ThicknessType type) in entries)
            {
                result.QT(measurement, type);
            }
            return result;
        }

        private static readonly ToleranceMeasurement[] Measurements = Enum.GetValues(typeof(ToleranceMeasurement)).Cast<ToleranceMeasurement>()
            .Where(m => m != ToleranceMeasurement.Unspecified && ((int)m & ((int)m - 1)) == 0)
            .OrderBy(m => (int)m)
            .ToArray();

        private readonly QIL<ToleranceMeasurement, ThicknessType> defaults;

        private readonly int capacity;

        private readonly List<GJG> components = new List<GJG>();

        private List<ThicknessType> types;

        public JQG(int P, QIL<ToleranceMeasurement, ThicknessType> TT, int GT)
        {
            HYTT = P;
            defaults = TT ?? new QIL<ToleranceMeasurement, ThicknessType>();
            capacity = GT;
            types = DefaultTypes();
        }

        /// <summary>
        /// A copy of the specification, joined to no surface.
        /// </summary>
        public JQG(JQG P)
        {
            HYTT = P.HYTT;
            defaults = P.defaults;
            capacity = P.capacity;
            types = new List<ThicknessType>(P.types);
        }

        /// <summary>
        /// The identifier of the gear whose surface this is.
        /// </summary>
        public int HYTT { get; }

        public ThicknessType this[ToleranceMeasurement P]
        {
            get => types[QQG.P(P)];
            set => BSO(P, value, true);
        }

        public IEnumerable<ToleranceMeasurement> Keys => Measurements;

        public IEnumerable<ThicknessType> Values => types;

        public int Count => Measurements.Length;

        public bool ContainsKey(ToleranceMeasurement key) => Measurements.Contains(key);

        public bool TryGetValue(ToleranceMeasurement key, out ThicknessType value)
        {
            bool found = ContainsKey(key);
            value = found ? this[key] : ThicknessType.Unspecified;
            return found;
        }

        public IEnumerator<KeyValuePair<ToleranceMeasurement, ThicknessType>> GetEnumerator() =>
            Measurements.Select(m => new KeyValuePair<ToleranceMeasurement, ThicknessType>(m, this[m])).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Every measurement with the specification used for it (UYTT).
        /// </summary>
        public IEnumerable<KeyValuePair<ToleranceMeasurement, ThicknessType>> XYTT => WellDetermined().ToList();

        /// <summary>
        /// The links that join this surface to others.
        /// </summary>
        public IEnumerable<GJG> EYTT => components;

        public IReadOnlyList<GJG> MYTT => components;

        // The user's specifications start empty: the defaults only complete them where used (UYTT).
        private List<ThicknessType> DefaultTypes() => Enumerable.Repeat(ThicknessType.Unspecified, Measurements.Length).ToList();

        /// <summary>
        /// This surface as used: its own specifications, those its links give (HHV), and the
        /// defaults in their order while the surface can still take them.
        /// </summary>
        private JQG WellDetermined()
        {
            JQG result = HHV();
            foreach (KeyValuePair<ToleranceMeasurement, ThicknessType> entry in defaults)
            {
                if (entry.Key != ToleranceMeasurement.Unspecified && result.JWTT(entry.Key))
                {
                    result.DYTT(entry.Key, entry.Value);
                }
            }
            return result;
        }

        private int CountOf(Func<ThicknessType, bool> predicate) => types.Count(predicate);

        private static bool IsOwnSpecification(ThicknessType type) => type != ThicknessType.Unspecified && type != ThicknessType.SpecifiedElsewhere;

        /// <summary>
        /// Whether the measurement can still be specified: it has no specification yet and the
        /// surface has room for one more.
        /// </summary>
        public bool JWTT(ToleranceMeasurement P) => this[P] == ThicknessType.Unspecified && CountOf(t => t != ThicknessType.Unspecified) < capacity;

        /// <summary>
        /// Whether the measurement still has its default specification, not one the user chose.
        /// </summary>
        public bool FYTT(ToleranceMeasurement P)
        {
            foreach (KeyValuePair<ToleranceMeasurement, ThicknessType> entry in defaults)
            {
                if (entry.Key == P)
                {
                    return entry.Value == this[P];
                }
            }
            return this[P] == ThicknessType.Unspecified;
        }

        /// <summary>
        /// The specifications this surface can still take: its measurements less those it
        /// specifies itself.
        /// </summary>
        public int RYTT => capacity - CountOf(IsOwnSpecification);

        /// <summary>
        /// The specifications taken through links.
        /// </summary>
        public int EWTT() => CountOf(t => t == ThicknessType.SpecifiedElsewhere);

        /// <summary>
        /// The specifications still free for a link.
        /// </summary>
        public int CYTT() => RYTT - EWTT();

        protected virtual void BSO(ToleranceMeasurement measurement, ThicknessType thicknessType, bool notify)
        {
            types[QQG.P(measurement)] = thicknessType;
            if (notify)
            {
                ZSO();
            }
        }

        public void GYTT(ToleranceMeasurement P, ThicknessType TT, bool GT) => BSO(P, TT, GT);

        /// <summary>
        /// Sets a specification without telling anyone, as on a copy.
        /// </summary>
        public void DYTT(ToleranceMeasurement P, ThicknessType TT)
        {
            types[QQG.P(P)] = TT;
        }

        /// <summary>
        /// The specification used for a measurement: the user's, a link's or a default.
        /// </summary>
        public ThicknessType UYTT(ToleranceMeasurement P) => WellDetermined()[P];

        public void JYTT(GJG P)
        {
            if (!components.Contains(P))
            {
                components.Add(P);
            }
        }

        /// <summary>
        /// Takes a link off this surface.
        /// </summary>
        public virtual void SSO(GJG group)
        {
            components.Remove(group);
        }

        /// <summary>
        /// The surface on its own, as if no link joined it.
        /// </summary>
        public virtual JQG HHV() => QYTT(new JQG(this));

        public JQG AYTT() => new JQG(this);

        /// <summary>
        /// Marks on the copy, as specified elsewhere, the measurements that the links work out
        /// on this surface without a limit of their own, while the copy can take them.
        /// </summary>
        protected JQG QYTT(JQG copy)
        {
            foreach (GJG component in components)
            {
                foreach (ToleranceMeasurement measurement in component.LLTT(this))
                {
                    if (copy.JWTT(measurement))
                    {
                        copy.DYTT(measurement, ThicknessType.SpecifiedElsewhere);
                    }
                }
            }
            copy.IOO();
            return copy;
        }

        /// <summary>
        /// Whether this surface owns the thickness of the surfaces linked to it.
        /// </summary>
        protected virtual bool THV => true;

        /// <summary>
        /// Called when a specification changes: the values worked out from them are forgotten and
        /// the watchers told.
        /// </summary>
        protected virtual void ZSO()
        {
            OnChanged();
        }

        /// <summary>
        /// The specifications, in the order of the measurements, to store and to restore.
        /// </summary>
        public List<ThicknessType> SCL() => new List<ThicknessType>(types);

        public void HFL(List<ThicknessType> P)
        {
            var restored = DefaultTypes();
            for (int index = 0; index < Math.Min(restored.Count, P?.Count ?? 0); index++)
            {
                // What a link set (specified elsewhere) is left to the links to set again, except
                // the nominal, which the group of surfaces keeps (as ThicknessToleranceSpecification
                // restores its specifications).
                restored[index] = P[index] == ThicknessType.SpecifiedElsewhere && index != QQG.P(ToleranceMeasurement.Nominal)
                    ? ThicknessType.Unspecified
                    : P[index];
            }
            types = restored;
            IOO();
        }

        /// <summary>
        /// Clears every specification.
        /// </summary>
        public void JWS()
        {
            types = Enumerable.Repeat(ThicknessType.Unspecified, Measurements.Length).ToList();
            IOO();
        }
    }
}
