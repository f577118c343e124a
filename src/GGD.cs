/*
 * Abstract base that links a WTD parent to a scaling factor, two KNM lists and a settable value.
 * Most of its values are read through the parent chain (KT, then NT, then HD). Derived classes
 * supply the ZDD array through RT. A shared comparer orders instances by their parent's KT value.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace CALLEMEX
{
    public abstract class GGD
    {
        protected List<KNM> TT, GT;
        protected double DT;
        WTD m_parent;
        double m_factor;
        protected HGV P = new HGV();
        /// <summary>
        /// Only the parent is set here, so TT and GT stay null and XT and AT return null until a
        /// derived class assigns them.
        /// </summary>
        protected GGD(WTD parent) { KT = parent; }

        public abstract ZDD[] RT { get; }

        public WTD KT
        {
            get { return m_parent; }
            set { m_parent = value; }
        }
        public double CT
        {
            get { return m_factor; }
            set { m_factor = value; }
        }
        /// <summary>
        /// The product is made non-negative. For example, CT = -2 and a JZP.BT result of 3 give FT
        /// = 6.
        /// </summary>
        public double FT { get { return Math.Abs(CT * JZP.BT(KT.PT.UM)); } }
        public List<KNM> XT { get { return TT; } }
        public List<KNM> AT { get { return GT; } }
        public UGD IT { get { return KT.NT; } }
        public UJG PT
        {
            get { return IT.HD; }
        }
        public double NT
        {
            get { return KT.KT; }
        }
        public double OT
        {
            get { return KT.CT; }
        }
        public double VT
        {
            get { return DT; }
            set { DT = value; }
        }
        /// <summary>
        /// The comparer sorts ascending by NT, which is the parent's KT. Instances whose parents
        /// share that value compare as equal.
        /// </summary>
        private static readonly IComparer<GGD> s_comparer = new DIL<GGD>
                                                    (
                                                        (left, right) => left.NT.CompareTo(right.NT)
                                                    );
        public static IComparer<GGD> LT { get { return s_comparer; } }

        public override string ToString()
        {
            // RT is evaluated on every call, so the derived getter runs each time.
            return RT.Length + "Load strip points";
        }
    }
}
