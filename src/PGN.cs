using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// An input setter of a design space search: one optimiser input, the values the search gives
    /// it, and how it is read from and written to a design.
    /// </summary>
    public class PGN<T> : HDV, IDisposable where T : class
    {
        private readonly Func<T, double> getter;

        private Action<T, double> setter;

        private List<double> values;

        public PGN(TUN input, object root, object key, string prefix, IEnumerable<double> values, Func<T, double> getter, Action<T, double> setter)
        {
            OptimiserInput = input;
            DXUG = root;
            YFUG = key;
            GXUG = prefix;
            this.values = values.ToList();
            this.getter = getter;
            this.setter = setter;
        }

        // The optimiser input that this setter varies.
        public TUN OptimiserInput { get; }

        // The property path of the input.
        public ATL BFUG => OptimiserInput?.NORT;

        // The design the input's path starts from.
        public object DXUG { get; }

        // The key the setters are grouped by into optimisation targets.
        public object YFUG { get; }

        // The prefix of the input's displayed name.
        public string GXUG { get; }

        // A setter with a single value does not vary its input.
        public bool HXUG => values.Distinct().Count() <= 1;

        public override string Name => string.IsNullOrEmpty(GXUG) ? BFUG?.YIY ?? string.Empty : GXUG + "\\" + BFUG?.YIY;

        // The values the search gives the input.
        public IReadOnlyList<double> WFUG() => values;

        // The input's value in the given design.
        public double VFUG(T design) => getter(design);

        // Gives the input the value in the given design.
        public void Apply(T design, double value) => setter(design, value);

        public void Dispose()
        {
            values = new List<double>();
            setter = (design, value) => { };
        }
    }
}
