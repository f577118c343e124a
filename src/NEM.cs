using System;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Micro geometry map: modifications given at positions across one direction of the flank,
    /// each a curve along the other, read off by interpolating between them.
    /// </summary>
    public abstract class NEM
    {
        protected NEM(YJM P)
        {
            HG = P;
        }

        /// <summary>
        /// The micro geometry design that the map belongs to.
        /// </summary>
        public YJM HG { get; }

        public abstract FOV ET();

        public abstract bool RT();

        public abstract bool KT { get; }

        public abstract TYP CT();

        /// <summary>
        /// The largest value of the map.
        /// </summary>
        public abstract double FT { get; }

        /// <summary>
        /// The map value at position P along a modification and TT across them.
        /// </summary>
        public abstract double AT(double P, double TT);

        protected virtual void JT(XmlElement P)
        {
        }

        public virtual void XT(XmlElement P, string TT)
        {
        }

        /// <summary>
        /// Forgets the values worked out from the modifications.
        /// </summary>
        public virtual void QT()
        {
            Cache.AT();
        }

        /// <summary>
        /// Values worked out from the modifications, kept until QT.
        /// </summary>
        protected MGV<string, object> Cache { get; } = new MGV<string, object>();

        protected MGV<string, object> ST => Cache;

        /// <summary>
        /// Takes the modifications as they now are.
        /// </summary>
        protected void DG() => QT();

        /// <summary>
        /// Linear interpolation across the modifications 0..last, which stand at ascending positions:
        /// the values at `along` of the two modifications either side of `across`, weighted by
        /// distance; beyond the first or last modification its own value is taken.
        /// </summary>
        public static double TG(Func<int, double> positionOf, Func<int, double, double> valueAt, double across, double along, int last)
        {
            if (last <= 0 || across <= positionOf(0))
            {
                return valueAt(0, along);
            }
            if (across >= positionOf(last))
            {
                return valueAt(last, along);
            }
            int upper = 1;
            while (upper < last && positionOf(upper) < across)
            {
                upper++;
            }
            double start = positionOf(upper - 1);
            double end = positionOf(upper);
            double fraction = end > start ? (across - start) / (end - start) : 0.0;
            return valueAt(upper - 1, along) + fraction * (valueAt(upper, along) - valueAt(upper - 1, along));
        }
    }
}
