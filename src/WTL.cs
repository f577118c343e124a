using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace CALLEMEX
{
    /// <summary>
    /// A path by property labels: from the root, each label names a property (by its SFL label, its
    /// description or its name); a label ending in ':' steps into the items of the list it names,
    /// and XGL.JCN after it stands for each of those items (another label after it, one item's
    /// name, keeps that item). The filter keeps the values of the allowed types.
    /// </summary>
    public class WTL : ATL
    {
        private readonly List<string> indices;

        // Which value the path stands for, when it stands for one.
        private readonly int? leaf;

        // Turns each value reached into the value the path gives, when set.
        private readonly Func<object, object> map;

        public WTL(object root, IEnumerable<string> indices, DGL filter = null, UGL options = null, bool distinct = false)
            : this(root, indices, filter, options, distinct, null, null)
        {
        }

        protected WTL(object root, IEnumerable<string> indices, DGL filter, UGL options, bool distinct, int? leaf, Func<object, object> map)
        {
            this.map = map;
            Root = root;
            this.indices = indices?.ToList() ?? new List<string>();
            Filter = filter ?? new DGL();
            Options = options ?? new UGL();
            Distinct = distinct;
            this.leaf = leaf;
        }

        public object Root { get; }

        public DGL Filter { get; }

        public UGL Options { get; }

        // Repeated values are reached once only.
        public bool Distinct { get; }

        /// <summary>
        /// The holders of the values the path reaches, with the values.
        /// </summary>
        private List<KeyValuePair<object, object>> Walk(object root, out PropertyInfo property)
        {
            property = null;
            var current = new List<KeyValuePair<object, object>>();
            if (root != null)
            {
                current.Add(new KeyValuePair<object, object>(null, root));
            }

            bool listed = false;
            foreach (string index in indices)
            {
                bool item = listed;
                listed = false;
                if (index == XGL.JCN)
                {
                    continue;
                }

                if (item && current.Any(pair => (pair.Value as OEV)?.Name == index))
                {
                    current = current.Where(pair => (pair.Value as OEV)?.Name == index).ToList();
                    continue;
                }

                bool list = index.EndsWith(":");
                string label = list ? index.Substring(0, index.Length - 1) : index;
                var next = new List<KeyValuePair<object, object>>();
                foreach (object holder in current.Select(pair => pair.Value).Where(value => value != null))
                {
                    PropertyInfo found = Find(holder.GetType(), label);
                    if (found == null)
                    {
                        continue;
                    }

                    property = found;
                    object value = found.GetValue(holder, null);
                    if (list && value is IEnumerable items && !(value is string))
                    {
                        next.AddRange(items.Cast<object>().Select(item => new KeyValuePair<object, object>(holder, item)));
                    }
                    else
                    {
                        next.Add(new KeyValuePair<object, object>(holder, value));
                    }
                }

                current = next;
                listed = list;
            }

            if (map != null)
            {
                current = current.Select(pair => new KeyValuePair<object, object>(pair.Key, map(pair.Value))).ToList();
            }

            IEnumerable<KeyValuePair<object, object>> kept = current.Where(pair => Filter.Allows(pair.Value));
            if (Distinct)
            {
                kept = kept.GroupBy(pair => pair.Value).Select(group => group.First());
            }

            List<KeyValuePair<object, object>> result = kept.ToList();
            if (leaf.HasValue)
            {
                result = result.Skip(leaf.Value).Take(1).ToList();
            }

            return result;
        }

        internal static PropertyInfo Find(Type type, string label)
        {
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            return properties.FirstOrDefault(p => p.GetCustomAttributes<SFL>(true).FirstOrDefault()?.Name == label)
                ?? properties.FirstOrDefault(p => p.GetCustomAttribute<DescriptionAttribute>(true)?.Description == label)
                ?? properties.FirstOrDefault(p => p.Name == label);
        }

        private IEnumerable<object> ValuesFrom(object root) => Walk(root, out _).Select(pair => pair.Value);

        public object VIY => IPY.FirstOrDefault();

        public string YIY
        {
            get
            {
                string last = indices.LastOrDefault(index => index != XGL.JCN);
                if (last == null)
                {
                    return string.Empty;
                }

                return last.TrimEnd(':');
            }
        }

        // The labels of the path.
        public IReadOnlyList<string> GPY => indices;

        public PropertyInfo RNY
        {
            get
            {
                Walk(Root, out PropertyInfo property);
                return property;
            }
        }

        public IEnumerable<object> IPY => ValuesFrom(Root);

        public virtual bool NIY => false;

        public object LPY => Filter;

        public object QIY => Options;

        public bool VRRG => IPY.Any();

        // The types of the objects the path passes through from its root, in order.
        public IReadOnlyList<Type> DPY
        {
            get
            {
                var types = new List<Type>();
                if (Root != null)
                {
                    types.Add(Root.GetType());
                }

                foreach (Type type in Walk(Root, out _).Select(pair => pair.Key?.GetType()).Where(type => type != null))
                {
                    if (!types.Contains(type))
                    {
                        types.Add(type);
                    }
                }

                return types;
            }
        }

        public GFV RIY()
        {
            SFL label = RNY?.GetCustomAttributes<SFL>(true).FirstOrDefault();
            return label == null ? null : SCV.For(label.MeasurementType);
        }

        public string ECRG(bool withUnit)
        {
            GFV unit = withUnit ? RIY() : null;
            return unit == null || string.IsNullOrEmpty(unit.QMQG.Symbol) ? YIY : YIY + " " + unit.QMQG.SymbolWithBrackets;
        }

        public IEnumerable<ATL> ZRRG(bool includeSelf)
        {
            int count = IPY.Count();
            if (count <= 1 || leaf.HasValue)
            {
                return new ATL[] { this };
            }

            IEnumerable<ATL> each = Enumerable.Range(0, count).Select(i => (ATL)new WTL(Root, indices, Filter, Options, Distinct, i, map));
            return includeSelf ? new ATL[] { this }.Concat(each) : each;
        }

        /// <summary>
        /// The values over the candidates: those the path reaches when it starts from the optimiser,
        /// else those it reaches from each candidate design (the original design last).
        /// </summary>
        public void VCRG(object optimiser, out List<double> values, bool includeDuplicates, bool inCurrentUnits)
        {
            IEnumerable<object> found;
            if (ReferenceEquals(optimiser, Root))
            {
                found = IPY;
            }
            else
            {
                var candidates = (IEnumerable)optimiser.GetType().GetProperty("AllCandidateDesignsIncludingOriginalDesign")?.GetValue(optimiser, null) ?? new object[0];
                found = candidates.Cast<object>()
                    .Select(candidate => candidate.GetType().GetProperty("MBV")?.GetValue(candidate, null) ?? candidate)
                    .SelectMany(ValuesFrom);
            }

            GFV unit = inCurrentUnits && Options.InCurrentUnits ? RIY() : null;
            // An overridable value is plotted as its value (its override, else its calculated value).
            IEnumerable<double> numbers = found.Select(value => value is Utility.Property.OverridableBase<double> overridable ? Utility.Property.OverridableBase<double>.TGUG(overridable) : value)
                .OfType<IConvertible>().Select(value => value.ToDouble(null))
                .Select(value => unit == null ? value : unit.QXY(value));
            values = (includeDuplicates ? numbers : numbers.Distinct()).ToList();
        }

        // What a chart shows of the path: its title with its unit, and the values it plots (over the
        // candidates when it starts from the optimiser), in that unit.
        public string Name => ECRG(true);

        [SFL("Values")]
        public List<double> Values
        {
            get
            {
                VCRG(Root, out List<double> values, true, true);
                return values;
            }
        }

        public override string ToString() => Name;

        public virtual ATL RPY(object root, bool keepTitle) => new WTL(root, indices, new DGL(Filter), Options, Distinct, leaf, map);

        public void SetValueAt(object root, int index, object value)
        {
            KeyValuePair<object, object> pair = Walk(root, out PropertyInfo property).ElementAtOrDefault(index);
            if (pair.Key == null || property == null || !property.CanWrite)
            {
                return;
            }

            property.SetValue(pair.Key, Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType), null);
        }
    }
}
