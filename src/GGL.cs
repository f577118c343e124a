using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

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
            : this(root, Itself)
        {
        }

        public GGL(object root, ATL parent, string propertyName)
            : this(root, Step(parent == null ? Itself : ValuesOf(parent), propertyName))
        {
        }

        public GGL(ATL source)
            : this(source.GetType().GetProperty(nameof(Root)).GetValue(source), ValuesOf(source))
        {
        }

        private GGL(object root, Func<object, IEnumerable<object>> values)
        {
            Root = root;
            this.values = values;
        }

        private static IEnumerable<object> Itself(object root) => root == null ? Enumerable.Empty<object>() : new[] { root };

        private static Func<object, IEnumerable<object>> Step(Func<object, IEnumerable<object>> parent, string propertyName) =>
            propertyName == null ? parent : r => parent(r).Where(v => v != null).Select(v => v.GetType().GetProperty(propertyName).GetValue(v, null));

        private static Func<object, IEnumerable<object>> ValuesOf(ATL path) =>
            (Func<object, IEnumerable<object>>)Delegate.CreateDelegate(typeof(Func<object, IEnumerable<object>>), path, nameof(AllFrom));

        public object Root { get; }

        public IEnumerable<object> AllFrom(object root) => values(root);

        public object VIY => values(Root).FirstOrDefault();

        public string YIY => VIY?.ToString();

        public IReadOnlyList<string> GPY => values(Root).Select(v => v?.ToString()).ToList();

        public GGL<U> NFRG<U>(Expression<Func<T, U>> selector)
        {
            Func<T, U> step = selector.Compile();
            return new GGL<U>(Root, r => values(r).OfType<T>().Select(v => (object)step(v)));
        }

        public GGL<U> OFRG<U>(Expression<Func<T, IEnumerable<U>>> selector)
        {
            Func<T, IEnumerable<U>> step = selector.Compile();
            return new GGL<U>(Root, r => values(r).OfType<T>().SelectMany(v => step(v) ?? Enumerable.Empty<U>()).Cast<object>());
        }

        public GGL<U> OFRG<U>(Expression<Func<T, IReadOnlyCollection<U>>> selector)
        {
            Func<T, IReadOnlyCollection<U>> step = selector.Compile();
            return new GGL<U>(Root, r => values(r).OfType<T>().SelectMany(v => (IEnumerable<U>)step(v) ?? Enumerable.Empty<U>()).Cast<object>());
        }

        public GGL<U> RFRG<U>()
        {
            return new GGL<U>(Root, r => values(r).OfType<U>().Cast<object>());
        }
    }
}
