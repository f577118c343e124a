/*
 * Holds a root fillet value and an ordered list of EBM arcs, which are added one at a time and
 * read back in insertion order, by index or by enumeration.
 */
using System.Collections;
using System.Collections.Generic;

namespace CALLEMEX
{
    public sealed class BDM : IEnumerable<EBM>
    {
        // Tooth root fillet.
        private double rootFillet;

        // List of arcs forming the fillet
        private readonly List<EBM> arcs;
        /// <summary>
        /// The arc list starts empty, so GetArc fails until AddArc has been called.
        /// </summary>
        public BDM(QYU cmPt, double rootFillet)
        {
            this.rootFillet = rootFillet;
            this.arcs = new List<EBM>();
        }
        public void AddArc(UZP startPt, UZP endPt)
        {
            this.arcs.Add(new EBM(startPt, endPt));
        }
        public void AddArc(EBM arc)
        {
            arcs.Add(arc);
        }
        /// <summary>
        /// The index is zero-based in insertion order; an out-of-range index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public EBM GetArc(int index)
        {
            return arcs[index];
        }

        // The tooth root fillet
        public double RootFillet
        {
            get
            {
                return rootFillet;
            }
            set
            {
                rootFillet = value;
            }
        }

        public IEnumerator<EBM> GetEnumerator()
        {
            return arcs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return arcs.GetEnumerator();
        }
    }
}
