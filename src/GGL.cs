using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CALLEMEX
{
    public class GGL<T> : ATL
    {
        private readonly Func<object, IEnumerable<object>> values;

        public GGL()
            : this((object)null)
        {
        }

        public GGL(object root)
            : this(root, Itself, null)
        {
        }

        public GGL(object root, ATL parent, string propertyName = null)
            : this(root, Step(parent == null ? Itself : ValuesOf(parent), propertyName), PropertyOf(parent, root, propertyName))
        {
            steps = (parent?.GPY ?? new string[0]).Concat(propertyName == null ? new string[0] : new[] { propertyName }).ToList();
            types = parent?.DPY;
        }

        public GGL(ATL source)
            : this(source is null ? null : source.GetType().GetProperty(nameof(Root))?.GetValue(source), ValuesOf(source), source?.RNY)
        {
            steps = source?.GPY ?? new string[0];
            types = source?.DPY;
        }

        private GGL(object root, Func<object, IEnumerable<object>> values, PropertyInfo property)
        {
            Root = root;
            this.values = values;
            RNY = property;
        }

        private static IEnumerable<object> Itself(object root) => root == null ? Enumerable.Empty<object>() : new[] { root };

        private static PropertyInfo PropertyOf(ATL parent, object root, string propertyName) =>
            propertyName == null ? parent?.RNY : (parent?.RNY?.PropertyType ?? root?.GetType())?.GetProperty(propertyName);

        private static Func<object, IEnumerable<object>> Step(Func<object, IEnumerable<object>> parent, string propertyName) =>
            propertyName == null ? parent : r => parent(r).Where(v => v != null).Select(v => v.GetType().GetProperty(propertyName).GetValue(v, null));

        private static Func<object, IEnumerable<object>> ValuesOf(ATL path)
        {
            if (path == null)
                return Itself;
            var values = (Func<object, IEnumerable<object>>)Delegate.CreateDelegate(typeof(Func<object, IEnumerable<object>>), path, nameof(AllFrom), false, false);
            return values ?? (root => Itself(path.VIY));
        }

        private static PropertyInfo PropertyOf(LambdaExpression selector)
        {
            Expression body = selector.Body;
            while (body is UnaryExpression unary)
                body = unary.Operand;
            return (body as MemberExpression)?.Member as PropertyInfo;
        }

        public object Root { get; }

        // The labels of the steps from the path's start (as WTL walks them): a list's label ends in
        // ':' and is followed by XGL.JCN, which stands for each of its items (a leaf names its item).
        private IReadOnlyList<string> steps = new string[0];

        // Where the last list's XGL.JCN stands in the steps, and that list's items.
        private int itemStep = -1;

        private Func<object, IEnumerable<object>> items;

        // The type the path starts from.
        private Type Start => DPY[0];

        // The objects that hold the property at the end of the path, one for each value, when the
        // last step is a single property.
        private Func<object, IEnumerable<object>> owners;

        public bool VRRG => values(Root).Any();

        // The types the path passes through: those of its steps, else its own.
        private IReadOnlyList<Type> types;

        public IReadOnlyList<Type> DPY => types ?? new[] { typeof(T) };

        private IReadOnlyList<Type> Then(Type next) => DPY.Concat(new[] { next }).ToList();

        /// <summary>
        /// The same path from another root. A root that is not of the path's start type but holds one
        /// (a rating for a path from its design) starts the path at that property, the first step.
        /// </summary>
        public ATL RPY(object root, bool keepTitle)
        {
            PropertyInfo route = Route(root);
            if (route == null)
            {
                return new GGL<T>(root, values, keepTitle ? RNY : null) { owners = owners, types = types, steps = steps, itemStep = itemStep, items = items };
            }

            Func<object, object> via = r => r == null ? null : route.GetValue(r, null);
            Func<object, IEnumerable<object>> inner = values, innerOwners = owners, innerItems = items;
            return new GGL<T>(root, r => inner(via(r)), keepTitle ? RNY : null)
            {
                owners = innerOwners == null ? null : (Func<object, IEnumerable<object>>)(r => innerOwners(via(r))),
                types = new[] { root.GetType() }.Concat(DPY).ToList(),
                steps = new[] { StepName(root.GetType(), route) }.Concat(steps).ToList(),
                itemStep = itemStep < 0 ? -1 : itemStep + 1,
                items = innerItems == null ? null : (Func<object, IEnumerable<object>>)(r => innerItems(via(r))),
            };
        }

        // The property of the root that holds the path's start: one of the start's type, else one
        // whose value is of it.
        private PropertyInfo Route(object root)
        {
            if (root == null || Start.IsInstanceOfType(root))
            {
                return null;
            }

            PropertyInfo[] properties = root.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetIndexParameters().Length == 0).ToArray();
            return properties.FirstOrDefault(p => Start.IsAssignableFrom(p.PropertyType))
                ?? properties.Where(p => p.PropertyType != typeof(object) && p.PropertyType.IsAssignableFrom(Start))
                    .FirstOrDefault(p => { try { return Start.IsInstanceOfType(p.GetValue(root, null)); } catch (Exception) { return false; } });
        }

        // The label a step is walked by: the property's SFL label where it finds the property, else its name.
        private static string StepName(Type holder, PropertyInfo property)
        {
            string label = property?.GetCustomAttributes<SFL>(true).FirstOrDefault()?.Name;
            return label != null && WTL.Find(holder, label)?.Name == property.Name ? label : property?.Name;
        }

        private IReadOnlyList<string> Then(PropertyInfo property, bool list) =>
            property == null ? steps : steps.Concat(list ? new[] { StepName(typeof(T), property) + ":", XGL.JCN } : new[] { StepName(typeof(T), property) }).ToList();

        // Gives the value at the index as the design takes an edit of it: a mesh's centre distance through its set
        // (PWU.OQFT, which works the set out again), an overridable value as a specified (overridden) one.
        public void SetValueAt(object root, int index, object value)
        {
            object owner = owners?.Invoke(root).ElementAtOrDefault(index);
            if (owner == null || RNY == null || !RNY.CanWrite)
                return;
            if (owner is QYU mesh && RNY.Name == nameof(QYU.HDUT))
            {
                mesh.QTGT.OQFT(mesh, Convert.ToDouble(value));
                return;
            }
            Type type = Nullable.GetUnderlyingType(RNY.PropertyType) ?? RNY.PropertyType;
            RNY.SetValue(owner, type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Utility.Property.Overridable<>)
                ? Activator.CreateInstance(type, Convert.ChangeType(value, type.GetGenericArguments()[0]), true)
                : Convert.ChangeType(value, type), null);
        }

        // A value the path reaches as a number: an overridable one's value.
        private static object Number(object value) => value is Utility.Property.OverridableBase<double> overridable ? overridable.Value : value;

        public IEnumerable<object> AllFrom(object root) => values(root);

        public object VIY => values(Root).FirstOrDefault();

        public string YIY => RNY == null ? typeof(T).Name : RNY.GetCustomAttributes<SFL>(true).FirstOrDefault()?.Name ?? RNY.Name;

        public IReadOnlyList<string> GPY => steps;

        public PropertyInfo RNY { get; }

        // The values the path reaches, then their keys: the object it starts from and the items of its
        // last list that they are reached through (a leaf's own item), which an input setter is keyed by.
        public IEnumerable<object> IPY => values(Root).Concat(Itself(Root)).Concat(items?.Invoke(Root) ?? Enumerable.Empty<object>());

        public bool NIY => false;

        public object LPY => values;

        public object QIY => null;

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

        public override string ToString() => ECRG(true);

        public IEnumerable<ATL> ZRRG(bool includeSelf)
        {
            int count = values(Root).Count();
            if (count <= 1)
                return new ATL[] { this };
            // Each leaf names its item in the last list it passes, where each item gives one value.
            List<string> names = itemStep < 0 ? null : items(Root).Select(v => (v as OEV)?.Name).ToList();
            bool named = names != null && names.Count == count && names.All(n => !string.IsNullOrEmpty(n)) && names.Distinct().Count() == count;
            Func<object, IEnumerable<object>> all = items;
            IEnumerable<ATL> each = Enumerable.Range(0, count).Select(i => (ATL)new GGL<T>(Root, r => values(r).Skip(i).Take(1), RNY)
            {
                types = types,
                steps = named ? steps.Select((step, k) => k == itemStep ? names[i] : step).ToList() : steps,
                items = named ? r => all(r).Skip(i).Take(1) : (Func<object, IEnumerable<object>>)null,
            });
            return includeSelf ? new ATL[] { this }.Concat(each) : each;
        }

        public void VCRG(object optimiser, out List<double> result, bool includeDuplicates, bool inCurrentUnits)
        {
            var candidates = (IEnumerable)optimiser.GetType().GetProperty("AllCandidateDesignsIncludingOriginalDesign").GetValue(optimiser, null);
            GFV unit = inCurrentUnits ? RIY() : null;
            IEnumerable<double> found = candidates.Cast<object>()
                .Select(candidate => candidate.GetType().GetProperty("MBV")?.GetValue(candidate, null) ?? candidate)
                .SelectMany(design => values(design))
                .Select(Number)
                .OfType<IConvertible>()
                .Select(value => value.ToDouble(null))
                .Select(value => unit == null ? value : unit.QXY(value));
            result = (includeDuplicates ? found : found.Distinct()).ToList();
        }

        public GGL<U> NFRG<U>(Expression<Func<T, U>> selector)
        {
            Func<T, U> step = selector.Compile();
            return new GGL<U>(Root, r => values(r).OfType<T>().Select(v => (object)step(v)), PropertyOf(selector)) { owners = r => values(r).OfType<T>().Cast<object>(), types = Then(typeof(U)), steps = Then(PropertyOf(selector), false), itemStep = itemStep, items = items };
        }

        public GGL<U> CreateReferenceTo<U>(Expression<Func<T, U>> selector) => NFRG(selector);

        public GGL<U> OFRG<U>(Expression<Func<T, IEnumerable<U>>> selector)
        {
            Func<T, IEnumerable<U>> step = selector.Compile();
            return new GGL<U>(Root, r => values(r).OfType<T>().SelectMany(v => step(v) ?? Enumerable.Empty<U>()).Cast<object>(), PropertyOf(selector)) { types = Then(typeof(U)), steps = Then(PropertyOf(selector), true), itemStep = PropertyOf(selector) == null ? -1 : steps.Count + 1 }.Listing();
        }

        public GGL<U> OFRG<U>(Expression<Func<T, IReadOnlyCollection<U>>> selector)
        {
            Func<T, IReadOnlyCollection<U>> step = selector.Compile();
            return new GGL<U>(Root, r => values(r).OfType<T>().SelectMany(v => (IEnumerable<U>)step(v) ?? Enumerable.Empty<U>()).Cast<object>(), PropertyOf(selector)) { types = Then(typeof(U)), steps = Then(PropertyOf(selector), true), itemStep = PropertyOf(selector) == null ? -1 : steps.Count + 1 }.Listing();
        }

        public GGL<U> RFRG<U>()
        {
            return new GGL<U>(Root, r => values(r).OfType<U>().Cast<object>(), RNY) { types = types, steps = steps, itemStep = itemStep, items = items };
        }

        // A path that ends in a list's items: they are the items its leaves name.
        private GGL<T> Listing()
        {
            items = values;
            return this;
        }
    }
}
