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
        }

        public GGL(ATL source)
            : this(source is null ? null : source.GetType().GetProperty(nameof(Root))?.GetValue(source), ValuesOf(source), source?.RNY)
        {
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

        // The objects that hold the property at the end of the path, one for each value, when the
        // last step is a single property.
        private Func<object, IEnumerable<object>> owners;

        public bool VRRG => values(Root).Any();

        // The types the path passes through: those of its steps, else its own.
        private IReadOnlyList<Type> types;

        public IReadOnlyList<Type> DPY => types ?? new[] { typeof(T) };

        private IReadOnlyList<Type> Then(Type next) => DPY.Concat(new[] { next }).ToList();

        public ATL RPY(object root, bool keepTitle) => new GGL<T>(root, values, keepTitle ? RNY : null) { owners = owners, types = types };

        public void SetValueAt(object root, int index, object value)
        {
            object owner = owners?.Invoke(root).ElementAtOrDefault(index);
            if (owner == null || RNY == null || !RNY.CanWrite)
                return;
            RNY.SetValue(owner, Convert.ChangeType(value, Nullable.GetUnderlyingType(RNY.PropertyType) ?? RNY.PropertyType), null);
        }

        public IEnumerable<object> AllFrom(object root) => values(root);

        public object VIY => values(Root).FirstOrDefault();

        public string YIY => RNY == null ? typeof(T).Name : RNY.GetCustomAttribute<SFL>(true)?.Name ?? RNY.Name;

        public IReadOnlyList<string> GPY => values(Root).Select(v => v is OEV named ? named.Name : v?.ToString()).ToList();

        public PropertyInfo RNY { get; }

        public IEnumerable<object> IPY => values(Root);

        public bool NIY => false;

        public object LPY => values;

        public object QIY => null;

        public GFV RIY()
        {
            SFL label = RNY?.GetCustomAttribute<SFL>(true);
            return label == null ? null : SCV.For(label.MeasurementType);
        }

        public string ECRG(bool withUnit)
        {
            GFV unit = withUnit ? RIY() : null;
            return unit == null || string.IsNullOrEmpty(unit.QMQG.Symbol) ? YIY : YIY + " " + unit.QMQG.SymbolWithBrackets;
        }

        public IEnumerable<ATL> ZRRG(bool includeSelf)
        {
            int count = values(Root).Count();
            if (count <= 1)
                return new ATL[] { this };
            IEnumerable<ATL> each = Enumerable.Range(0, count).Select(i => (ATL)new GGL<T>(Root, r => values(r).Skip(i).Take(1), RNY));
            return includeSelf ? new ATL[] { this }.Concat(each) : each;
        }

        public void VCRG(object optimiser, out List<double> result, bool includeDuplicates, bool inCurrentUnits)
        {
            var candidates = (IEnumerable)optimiser.GetType().GetProperty("AllCandidateDesignsIncludingOriginalDesign").GetValue(optimiser, null);
            GFV unit = inCurrentUnits ? RIY() : null;
            IEnumerable<double> found = candidates.Cast<object>()
                .Select(candidate => candidate.GetType().GetProperty("MBV")?.GetValue(candidate, null) ?? candidate)
                .SelectMany(design => values(design))
                .OfType<IConvertible>()
                .Select(value => value.ToDouble(null))
                .Select(value => unit == null ? value : unit.QXY(value));
            result = (includeDuplicates ? found : found.Distinct()).ToList();
        }

        public GGL<U> NFRG<U>(Expression<Func<T, U>> selector)
        {
            Func<T, U> step = selector.Compile();
            return new GGL<U>(Root, r => values(r).OfType<T>().Select(v => (object)step(v)), PropertyOf(selector)) { owners = r => values(r).OfType<T>().Cast<object>(), types = Then(typeof(U)) };
        }

        public GGL<U> CreateReferenceTo<U>(Expression<Func<T, U>> selector) => NFRG(selector);

        public GGL<U> OFRG<U>(Expression<Func<T, IEnumerable<U>>> selector)
        {
            Func<T, IEnumerable<U>> step = selector.Compile();
            return new GGL<U>(Root, r => values(r).OfType<T>().SelectMany(v => step(v) ?? Enumerable.Empty<U>()).Cast<object>(), PropertyOf(selector)) { types = Then(typeof(U)) };
        }

        public GGL<U> OFRG<U>(Expression<Func<T, IReadOnlyCollection<U>>> selector)
        {
            Func<T, IReadOnlyCollection<U>> step = selector.Compile();
            return new GGL<U>(Root, r => values(r).OfType<T>().SelectMany(v => (IEnumerable<U>)step(v) ?? Enumerable.Empty<U>()).Cast<object>(), PropertyOf(selector)) { types = Then(typeof(U)) };
        }

        public GGL<U> RFRG<U>()
        {
            return new GGL<U>(Root, r => values(r).OfType<U>().Cast<object>(), RNY);
        }
    }
}
