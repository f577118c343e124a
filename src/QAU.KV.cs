/*
 * Interpolates values from tables of cubic curves. KAU evaluates one cubic; CAU chooses between
 * two cubics at a breakpoint and carries an integer key; FAU keeps CAUs sorted by key and
 * interpolates linearly between neighbouring keys; XAU blends two FAU tables linearly in the
 * cosine of an angle from 19° to 22.5°.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using CALLEMEX;

namespace CALLEMEX
{
    internal sealed class KAU
    {
        private readonly double P, TT, GT, DT;
        public KAU(double P, double TT, double GT, double DT)
        {
            this.P = P; this.TT = TT; this.GT = GT; this.DT = DT;
        }
        /// <summary>
        /// Returns this.P·x³ + TT·x² + GT·x + DT, with x the parameter P; coefficients 1, 0, 0, 2
        /// at x = 3 give 29.
        /// </summary>
        public double UT(double P)
        {
            var _01 = P * P;
            var _02 = P * _01;
            var n = this.P * _02 + TT * _01 + GT * P + DT;
            return n;
        }
    }
    internal sealed class CAU
    {
        private readonly KAU P, TT;
        private readonly int GT,DT;
        public CAU(KAU P, KAU TT, int GT, int DT)
        {
            this.P = P;
            this.TT = TT;
            this.GT = GT;
            this.DT = DT;
        }
        public int UT => GT;
        public double MT(int P)
        {
            // Arguments up to and including DT use curve TT; with DT = 5, an argument of 5 takes
            // TT and 6 takes this.P.
            if (P <= DT)
                return TT.UT(P);
            return this.P.UT(P);
        }
        public override string ToString()
        {
            return UT + " teeth";
        }
    }

    internal sealed class FAU
    {
        int GT;
        readonly List<CAU> P = new List<CAU>();
        private  int TT = int.MaxValue;
        public FAU()
        {

        }
        /// <summary>
        /// Inserts before the first larger key so the list stays ascending; equal keys go after the
        /// existing ones.
        /// </summary>
        public void DT(CAU P)
        {
            if (P.UT > GT)
                GT = P.UT;
            if (P.UT < TT)
                TT = P.UT;
            for (var j = 0; j < this.P.Count; j++)
            {
                if (P.UT < this.P[j].UT)
                {
                    this.P.Insert(j, P);
                    return;
                }
            }
            this.P.Add(P);
        }
        public double UT(int P, int TT)
        {
            var j1 = this.P[0];
            var j2 = this.P[this.P.Count - 1];
            // Keys outside the stored range extrapolate from the two end entries, so at least two
            // entries are needed here.
            if (TT < this.TT)
            {
                j1 = this.P[0];
                j2 = this.P[1];
            }
            else if (TT > GT)
            {
                j1 = this.P[this.P.Count - 2];
                j2 = this.P[this.P.Count - 1];
            }
            else
            {
                for (var j = 0; j < this.P.Count; j++)
                {
                    var cau = this.P[j];
                    if (cau.UT == TT)
                        return cau.MT(P);
                    // j1 ends as the largest key below TT, j2 as the smallest key above it.
                    if (j1.UT < cau.UT && TT > cau.UT)
                        j1 = cau;
                    if (j2.UT > cau.UT && TT < cau.UT)
                        j2 = cau;
                }
            }
            var x1 = j1.UT; var x2 = j2.UT;
            var y1 = j1.MT(P); var y2 = j2.MT(P);
            // With keys 10 and 20, TT = 15 gives the mean of y1 and y2; TT = 5 gives y1 − (y2 −
            // y1)/2.
            var y = y1 + ((y2 - y1) * (TT - x1)) / (x2 - x1);
            return y;
        }
    }

    internal sealed class XAU
    {
        private readonly FAU P, TT;
        private readonly double GT;
        public XAU(FAU P, FAU TT, double GT)
        {
            this.P = P;
            this.TT = TT;
            this.GT = GT;
        }
        public double DT => GT;
        public double UT(double P, int TT, int GT)
        {
            var greaterKV = this.P.UT(TT, GT);
            if (P == CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(19.0d))
                return greaterKV;
            var smallerKV = this.TT.UT(TT, GT);
            if (P == CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(22.5))
                return smallerKV;
            // The weight (cos 19° − cos P)/(cos 19° − cos 22.5°) is 0 at 19° and 1 at 22.5°; other
            // angles extrapolate.
            double interpolatedKV = greaterKV + (smallerKV - greaterKV)
                * (Math.Cos(CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(19.0d))
                    - Math.Cos(P)) / (Math.Cos(CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(19.0d)) - Math.Cos(CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(22.5)));
            return interpolatedKV;
        }
    }
}
