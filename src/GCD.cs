using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// A component describing the axial geometry of a hob tooth.
    /// </summary>
    [Description("Axial Geometry")]
    public abstract class GCD
    {
        /// <summary>
        /// Set once at construction; RT offsets every profile point by the profile value minus this
        /// radius, so the tip radius is the zero line of the offset.
        /// </summary>
        private readonly double m_pressureAngle;
        private readonly double m_tipRadius;
        /// <summary>
        /// Computes the profile offset at a position along the tooth.
        /// </summary>
        /// <param name="position">Position along the tooth (inches).</param>
        /// <returns>The profile offset.</returns>
        protected abstract double MT(double position);
        /// <summary>
        /// Default of 21 samples per flank, used when the three-argument constructor is not called;
        /// it also scales the fillet point count in KT.
        /// </summary>
        private readonly int m_numPoints = 21;
        
        /// <summary>
        /// Initialize the axial geometry.
        /// </summary>
        /// <param name="pressureAngle">Pressure angle.</param>
        /// <param name="tipRadius">Radius of the tip.</param>
        protected GCD(double pressureAngle, double tipRadius)
        {
            m_pressureAngle = pressureAngle;
            m_tipRadius = tipRadius;
        }
        /// <summary>
        /// Initialize the axial geometry.
        /// </summary>
        /// <param name="pressureAngle">Pressure angle.</param>
        /// <param name="tipRadius">Radius of the tip.</param>
        /// <param name="numPoints">Number to sample.</param>
        protected GCD(double pressureAngle, double tipRadius, int numPoints)
        {
            m_pressureAngle = pressureAngle;
            m_tipRadius = tipRadius;
            m_numPoints = numPoints;
        }
        /// <summary>
        /// Pressure angle of the tooth.
        /// </summary>
        public double ET => m_pressureAngle;
        /// <summary>
        /// Radius of the tip.
        /// </summary>
        public double JT => m_tipRadius;
        /// <summary>
        /// Subroutine for getting one half of a tooth.
        /// </summary>
        /// <param name="isLeading">If true returns the leading edge.</param>
        /// <param name="range">Length range to sample along (inches).</param>
        /// <returns>A set of points representing the tooth profile.</returns>
        protected List<UZP> QT(bool isLeading, DoubleRange range)
        {
            // One profile point per gridded length, so the list is ordered along the range from
            // Min to Max and its first and last points sit on the range ends.
            return range.GriddedValues(m_numPoints).Select(v => RT(isLeading, v)).ToList();
        }
        /// <summary>
        /// Computes a profile point.
        /// </summary>
        /// <param name="isLeading">If true returns the leading edge.</param>
        /// <param name="length">Length along which to sample (inches).</param>
        /// <returns>A profile point.</returns>
        public UZP RT(bool isLeading, double length)
        {
            // The leading flank gets the offset with its sign kept and the trailing flank gets it
            // negated, which mirrors the two flanks about the zero offset.
            double flip = (isLeading ? +1 : -1);
            double RADIUS = MT(length);
            double offset = (RADIUS - JT) * flip;
            UZP point = new UZP(offset, length);
            return point;
        }
        /// <summary>
        /// Fillet for a specified region.
        /// </summary>
        /// <param name="range">Region to compute the fillet for (inches).</param>
        /// <returns>The fillet points.</returns>
        public List<UZP> KT(DoubleRange range)
        {
            UZP leadingOut = RT(true, range.Max);
            UZP trailingOut = RT(false, range.Max);
            
            QTE curve = QTE.MN(leadingOut, trailingOut);
            double chord = HZP.DT(leadingOut, trailingOut); // Chord length
            double delta = Math.Abs(RT(true, range.Min).QOA - leadingOut.QOA);
            // The fillet takes as many points per unit length as a flank does. Example: with 21
            // points, a chord of 0.1 and a flank offset spread of 0.5, it gets (int)(21*0.1/0.5) =
            // 4 points. A zero delta divides by zero, and the cast truncates toward zero.
            int numberOfPoints = (int)(m_numPoints * chord / delta);
            return curve.HU(numberOfPoints).ToList();
        }
        /// <summary>
        /// Computes the trailing side points.
        /// </summary>
        /// <param name="range">Length range to sample along (inches).</param>
        /// <returns>Trailing side points.</returns>
        public List<UZP> CT(DoubleRange range)
        {
            return QT(false, range);
        }
        /// <summary>
        /// Computes the leading side points.
        /// </summary>
        /// <param name="range">Length range to sample along (inches).</param>
        /// <returns>Leading side points.</returns>
        public List<UZP> FT(DoubleRange range)
        {
            return QT(true, range);
        }
        /// <summary>
        /// Computes the tooth including fillets.
        /// </summary>
        /// <param name="range">Length range to sample along (inches).</param>
        /// <returns>The tooth points.</returns>
        public List<UZP> XT(DoubleRange range)
        {
            // The leading flank runs Min to Max. The trailing flank is passed through VUV.ZT
            // before joining, so it runs from the fillet end back toward Min.
            var leading = FT(range);
            var trailing = VUV.ZT(CT(range));
            // The last leading point and the first trailing point both lie at range.Max, where the
            // fillet curve already starts and ends, so they are dropped to avoid duplicate points
            // at the joins.
            leading.RemoveAt(leading.Count - 1);
            trailing.RemoveAt(0);

            return leading.Concat(KT(range)).Concat(trailing).ToList();
        }
    }
}
