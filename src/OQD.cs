using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// Micro geometry inputs of gear RIV: segments in order of their start positions over the range WXV;
    /// the last segment only marks the end of the one before.
    /// </summary>
    public abstract class OQD<T> : CallemexNotifiableObject where T : AKD
    {
        private readonly List<T> segments = new List<T>();

        protected OQD(List<T> items, KGM settings)
        {
            RIV = settings;
            Segments = items;
        }

        protected OQD(DRD source)
        {
            RIV = source.VUET;
        }

        public KGM RIV { get; }

        public abstract DoubleRange WXV { get; }

        public IReadOnlyList<T> Segments
        {
            get => segments;
            private set
            {
                List<T> items = value.ToList();
                segments.Clear();
                segments.AddRange(items);
                segments.Sort();
                onPropertyChanged();
            }
        }

        // Makes a segment starting at P with crown TT and slope UT.
        protected abstract T BXV(double P, double TT, double UT);

        public virtual int YXV
        {
            get => segments.Count - 1;
            set
            {
                if (value == YXV)
                    return;
                int n = value + 1;
                if (n < 2 || n > 200)
                    throw new ArgumentException("The number of profile segments must be between 2 and 200.");
                if (segments.Count == 0)
                {
                    Segments = WXV.GriddedValues(n - 1).Select(position => BXV(position, 0, 0)).ToList();
                }
                else if (n > segments.Count)
                {
                    // New segments go evenly between the first and last starts, copying the last one.
                    T first = segments[0], last = segments[segments.Count - 1];
                    DoubleRange span = new DoubleRange(first.NKET, last.NKET);
                    List<T> list = segments.ToList();
                    int added = n - segments.Count;
                    for (int i = 0; i < added; i++)
                        list.Add(BXV(span.Denormalised((i + 1.0) / (added + 1)), last.LKET, last.OKET));
                    Segments = list;
                }
                else
                {
                    Segments = segments.Take(n).ToList();
                }
            }
        }
    }
}
