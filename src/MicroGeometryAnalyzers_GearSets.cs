using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry;
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Lead measurements at a specific radius.
    /// </summary>
    public sealed class WKD : YKD
    {
        private readonly double workDiameter;
        private readonly int partId;
        private readonly UZP[] measured;
        private DoubleRange deviationRange;
        private DoubleRange rollRange;

        /// <summary>
        /// Function for creating a new instance
        /// </summary>
        /// <param name="baseValues">Parent object that contains all the settings for this analysis</param>
        /// <param name="measuredValues">Measurements - in mm.  May have different units than the rest of the calculations.</param>
        /// <param name="radius">Radius for the measurement in mm.</param>
        /// <param name="part">Part identifier - gear or pinion</param>
        /// <param name="flankEng">Flank on which the measurement is performed</param>
        public WKD(TCD baseValues, UZP[] measuredValues, double radius, int part, CylindricalFlanks flankEng)
            : this(baseValues, measuredValues, radius, part, false, flankEng)
        {
        }

        /// <summary>
        /// Function for creating a new instance
        /// </summary>
        /// <param name="baseValues">Parent object that contains all the settings for this analysis</param>
        /// <param name="measuredValues">Measurements - in mm.  May have different units than the rest of the calculations.</param>
        /// <param name="radius">Radius for the measurement in mm.</param>
        /// <param name="part">Part identifier - gear or pinion</param>
        /// <param name="adjustForB0">If specified, the measured values are adjusted before use.</param>
        /// <param name="flankEng">Flank on which the measurement is performed</param>
        public WKD(TCD baseValues, UZP[] measuredValues, double radius, int part, bool adjustForB0, CylindricalFlanks flankEng)
            : base(baseValues, flankEng)
        {
            double zeta = 0.5 * ZT.RIV.JRV;
            double cosBetaB = Math.Cos(ZT.RIV.MBO);
            List<UZP> tmpMeasured = new List<UZP>();
            foreach (UZP m in measuredValues)
            {
                // Each axial position is scaled by cos of the base helix angle and shifted by half
                // of JRV, which puts the lead trace on the roll axis used by the tolerance chart.
                // For example, with a cosine of 0.9 and JRV of 2, the value 10 maps to 10.
                double u = m.QOA * cosBetaB + zeta; // Shift from root to base diameter, and convert length to roll
                tmpMeasured.Add(new UZP(u, m.ROA));
            }

            // Adjustment happens after the roll conversion, so PJUG receives points already in
            // roll.
            if (adjustForB0)
                measured = UZP.PJUG(tmpMeasured.ToArray());
            else
                measured = tmpMeasured.ToArray();
            workDiameter = radius;
            partId = part;

            UpdateRange();
        }


        /// <summary>
        /// Work diameter for this trace
        /// </summary>
        public double VT
        {
            get { return workDiameter; }
        }

        /// <summary>
        /// Gear or pinion
        /// </summary>
        public int LT
        {
            get { return partId; }
        }


        /// <summary>
        /// Range of lead values (in ROLL not in length)
        /// </summary>
        public DoubleRange WT
        {
            get { return deviationRange; }
        }


        /// <summary>
        /// Range from start to end of measurement in roll
        /// </summary>
        public DoubleRange YT
        {
            get { return rollRange; }
        }


        protected override UZP PT(double u)
        {
            double roll = u;
            UZP point = new UZP(roll, ZT.RIV.IKL.TJAT(ST).FXL(MicroGeometryLeadToleranceCharts.TotalLead, roll).FXL);
            return point;
        }



        /// <summary>
        /// Measured points that are contained in the legitimate range.
        /// </summary>
        public override UZP[] NT
        {
            get { return measured; }
        }


        /// <summary>
        /// Returns the range of points that should be plotted.
        /// For lead charts the OT is the same as the tolerance range
        /// because the measurement is not performed over the whole
        /// F-alpha region.
        /// </summary>
        public override DoubleRange OT
        {
            // Lead traces are judged and plotted over UPET, while profile traces use MPET.
            get { return ZT.UPET; }
        }


        /// <summary>
        /// Compute the range for the F-beta values and for the
        /// range of roll measurements.
        /// </summary>
        private void UpdateRange()
        {
            // This assumes the points are ordered by roll, with the first and last points at the
            // ends. An empty measuredValues throws here, unlike BKD, which handles the empty case.
            rollRange = new DoubleRange(NT[0].QOA, NT[NT.Length - 1].QOA);
            // The deviation range is seeded from the first point so that ExpandToInclude can start
            // from a real value instead of an empty range.
            deviationRange = new DoubleRange(NT[0].ROA, NT[0].ROA);
            foreach (UZP p in NT)
                deviationRange.ExpandToInclude(p.ROA);
        }
    }











    /// <summary>
    /// Base class for computing a lead or profile trace using
    /// the 'xxxPoints' method, where xxx = Profile or Lead.
    /// </summary>
    public abstract class YKD
    {
        private readonly TCD parent;
        private double totalDeviation = 0.0;
        private double trendDeviation = 0.0;
        private double slopeDeviation = 0.0;
        private bool computed = false;
        private UZP[] validPoints;
        private UZP[] toleranced;
        private UZP[] trendPoints;
        private double minimumDeviation = double.NaN;
        /// <summary>
        /// Flank on which the measurement is performed.
        /// </summary>
        private readonly CylindricalFlanks flank;


        /// <summary>
        /// Toleranced reference point at the given roll.
        /// </summary>
        protected abstract UZP PT(double u);

        /// <summary>
        /// Measured points that are contained in the legitimate range.
        /// </summary>
        public abstract UZP[] NT { get; }


        /// <summary>
        /// Returns the range of points that should be plotted.
        /// For lead charts the OT is the same as the tolerance range
        /// because the measurement is not performed over the whole
        /// F-alpha region.
        /// </summary>
        public abstract DoubleRange OT { get; }


        /// <summary>
        /// Constructor for base class.  These objects are
        /// primarily used to store points for plotting, so only
        /// that information is needed.
        /// </summary>
        /// <param name="baseValues">Parameter analysis record</param>
        /// <param name="flankEng">Flank on which the measurement is performed</param>
        protected YKD(TCD baseValues, CylindricalFlanks flankEng)
        {
            parent = baseValues;
            flank = flankEng;
        }

        /// <summary>
        /// Returns the root object that contains all of the settings
        /// information for this analysis.
        /// </summary>
        protected TCD ZT
        {
            get { return parent; }
        }


        /// <summary>
        /// The flank on which the measurement is performed.
        /// </summary>
        public CylindricalFlanks ST
        {
            get { return flank; }
        }



        /// <summary>
        /// Toleranced measured points.
        /// </summary>
        public UZP[] HG
        {
            get
            {
                Compute();
                return toleranced;
            }
        }


        /// <summary>
        /// Toleranced trend measured points.
        /// </summary>
        public UZP[] TG
        {
            get
            {
                Compute();
                return trendPoints;
            }
        }



        /// <summary>
        /// F-beta value
        /// </summary>
        public double DG
        {
            get
            {
                Compute();
                return totalDeviation;
            }
        }


        /// <summary>
        /// F-beta value with respect to a trend line
        /// </summary>
        public double UG
        {
            get
            {
                Compute();
                return trendDeviation;
            }
        }


        /// <summary>
        /// F-H-beta value
        /// </summary>
        public double EG
        {
            get
            {
                Compute();
                return slopeDeviation;
            }
        }


        /// <summary>
        /// Minimum deviation from the toleranced points.
        /// </summary>
        private double MinimumDeviation
        {
            get
            {
                Compute();
                return minimumDeviation;
            }
        }


        /// <summary>
        /// Toleranced points shifted by the given offset.
        /// </summary>
        private UZP[] OffsetToleranced(double offset)
        {
            // Reads HG on each access; HG triggers Compute once and then returns the cached array.
            UZP[] ret = new UZP[HG.Length];
            for (int i = 0; i < ret.Length; i++)
                ret[i] = new UZP(HG[i].QOA, HG[i].ROA + offset);
            return ret;
        }




        /// <summary>
        /// Points for plotting the lower chart limits
        /// </summary>
        public UZP[] RG()
        {
            // The lower limit is the tolerance curve shifted down to the smallest deviation, and
            // KG adds DG on top of it, so the two limit curves together enclose every valid point.
            return OffsetToleranced(MinimumDeviation);
        }




        /// <summary>
        /// Points for plotting the upper chart limits
        /// </summary>
        public UZP[] KG()
        {
            return OffsetToleranced(MinimumDeviation + DG);
        }




        /// <summary>
        /// Extends the given points over the plotting range.
        /// </summary>
        public UZP[] FG(UZP[] points)
        {
            CEN curve = new CEN(points);
            CEN enhanced = curve.TOUG(OT);
            return enhanced.ToArray();
        }






        /// <summary>
        /// Points that are in the valid range,
        /// i.e. the F-beta region.
        /// </summary>
        public UZP[] XG
        {
            get
            {
                int count = 0;
                // This makes two passes, one to count and one to fill, so the result is allocated
                // at its exact size. The points keep their order in NT.
                foreach (UZP u in NT)
                    if (OT.ContainsDistance(u.QOA))
                        ++count;
                UZP[] ret = new UZP[count];
                count = 0;
                foreach (UZP u in NT)
                    if (OT.ContainsDistance(u.QOA))
                    {
                        ret[count] = u;
                        ++count;
                    }
                return ret;
            }
        }


        /// <summary>
        /// Compute the F-beta and F-H-beta values.
        /// </summary>
        private void Compute()
        {
            // The flag is set before the work starts, so if an exception is thrown partway
            // through, later calls return the partial or default results instead of retrying.
            if (computed)
                return;
            computed = true;
            validPoints = XG;

            toleranced = new UZP[validPoints.Length];
            UZP[] noTrend = new UZP[validPoints.Length];

            for (int i = 0; i < validPoints.Length; i++)
            {
                toleranced[i] = PT(validPoints[i].QOA);
                noTrend[i] = new UZP(validPoints[i].QOA, validPoints[i].ROA - toleranced[i].ROA);
            }


            // Compute seeds the max and min from element zero, so XG must hold at least one point;
            // an empty valid set throws IndexOutOfRangeException on the first call to any
            // deviation property.
            double maxDev = validPoints[0].ROA - toleranced[0].ROA;
            double minDev = maxDev;
            for (int i = 0; i < validPoints.Length; i++)
            {
                double dev = validPoints[i].ROA - toleranced[i].ROA;
                maxDev = Math.Max(maxDev, dev);
                minDev = Math.Min(minDev, dev);
            }
            // DG is the spread (max minus min) of the measured-minus-tolerance deviation. For
            // example, deviations of -0.003 and 0.005 give 0.008.
            totalDeviation = maxDev - minDev;
            minimumDeviation = minDev;

            // The line is fitted to the measured deviations after the chart tolerance is removed,
            // so the slope describes the deviation left over beyond the tolerance curve.
            YSP LSF = new YSP(noTrend);
            // The fitted slope is multiplied by the width of the plotting range, not the span of
            // the measured points. For example, a slope of 0.002 over an OT spread of 5 gives an
            // F-H value of 0.01.
            slopeDeviation = LSF.UT * OT.Spread; //Convert slope to total deviation (mm), in range of gear (not merge region)

            trendPoints = new UZP[validPoints.Length];
            for (int i = 0; i < validPoints.Length; i++)
                trendPoints[i] = new UZP(validPoints[i].QOA, validPoints[i].QOA * LSF.UT + LSF.MT + toleranced[i].ROA);

            maxDev = validPoints[0].ROA - trendPoints[0].ROA;
            minDev = maxDev;
            for (int i = 0; i < validPoints.Length; i++)
            {
                double dev = validPoints[i].ROA - trendPoints[i].ROA;
                maxDev = Math.Max(maxDev, dev);
                minDev = Math.Min(minDev, dev);
            }
            // This is the spread of the measured points about the trend curve, so a pure linear
            // tilt contributes nothing to UG.
            trendDeviation = maxDev - minDev;
        }



        /// <summary>
        /// Default printing behavior of the F-alpha measurements.
        /// </summary>
        public override string ToString()
        {
            return "Measured total deviation " + DG;
        }
    }









    /// <summary>
    /// Profile measurements at a specific radius.
    /// </summary>
	public sealed class BKD : YKD
    {
        private readonly double workDiameter;
        private readonly int partId;
        private readonly UZP[] measured;
        private DoubleRange deviationRange;
        private DoubleRange lengthRange;

        /// <summary>
        /// Function for creating a new instance
        /// </summary>
        /// <param name="baseValues">Parent object that contains all the settings for this analysis</param>
        /// <param name="measuredValues">Measurements - in mm.  May have different units than the rest of the calculations.</param>
        /// <param name="radius">Radius for the measurement in mm.</param>
        /// <param name="part">Part identifier - gear or pinion</param>
        /// <param name="flankEng">Flank on which the measurement is performed</param>
        public BKD(TCD baseValues, UZP[] measuredValues, double radius, int part, CylindricalFlanks flankEng)
            : this(baseValues, measuredValues, radius, part, false, flankEng)
        {
        }

        /// <summary>
        /// Function for creating a new instance
        /// </summary>
        /// <param name="baseValues">Parent object that contains all the settings for this analysis</param>
        /// <param name="measuredValues">Measurements - in mm.  May have different units than the rest of the calculations.</param>
        /// <param name="radius">Radius for the measurement in mm.</param>
        /// <param name="part">Part identifier - gear or pinion</param>
        /// <param name="adjustForH0">If specified, the H profile in the measuredValues points are adjusted according to the measurements in the MPET range</param>
        /// <param name="flankEng">Flank on which the measurement is performed</param>
        public BKD(TCD baseValues, UZP[] measuredValues, double radius, int part, bool adjustForH0, CylindricalFlanks flankEng)
            : base(baseValues, flankEng)
        {
            // Right-flank traces are mirrored through TJUG before any averaging, so the H0 mean
            // and all later deviations are taken in the mirrored orientation.
            if (flankEng == CylindricalFlanks.Right)
            {
                UZP[] negative = measuredValues.Select(p => p.TJUG()).ToArray();
                measuredValues = negative;
            }
            if (adjustForH0)
            {
                DoubleRange r = ZT.MPET;
                measured = new UZP[measuredValues.Length];
                double avg = 0;
                int cnt = 0;
                foreach (UZP v in measuredValues)
                {
                    if (r.ContainsDistance(v.QOA))
                    {
                        avg += v.ROA;
                        ++cnt;
                    }
                }
                avg = avg / cnt;

                for (int i = 0; i < measured.Length; i++)
                    measured[i] = new UZP(measuredValues[i].QOA, measuredValues[i].ROA - avg);
            }
            else
            {
                measured = measuredValues;
            }
            workDiameter = radius;
            partId = part;

            UpdateRange();
        }


        /// <summary>
        /// Work diameter for this trace
        /// </summary>
        public double IG
        {
            get { return workDiameter; }
        }


        /// <summary>
        /// Gear or pinion
        /// </summary>
        public int LT
        {
            get { return partId; }
        }


        /// <summary>
        /// Range of FH-alpha values
        /// </summary>
        public DoubleRange WT
        {
            get { return deviationRange; }
        }


        /// <summary>
        /// Range from start to end of measurement in length
        /// </summary>
        public DoubleRange PG
        {
            get { return lengthRange; }
        }



        protected override UZP PT(double u)
        {
            double roll = u;
            UZP point = new UZP(roll, ZT.RIV.IKL.TJAT(ST).FXL(MicroGeometryProfileToleranceCharts.TotalProfile, roll).FXL);
            return point;
        }


        /// <summary>
        /// Measured points that are contained in the legitimate range.
        /// </summary>
        public override UZP[] NT
        {
            get { return measured; }
        }


        /// <summary>
        /// Returns the range of points that should be plotted.
        /// For profile charts, we only need the MPET region, not the
        /// extrapolated region.
        /// </summary>
        public override DoubleRange OT
        {
            get { return ZT.MPET; }
        }

        


        /// <summary>
        /// Compute the range for the FH-beta values and for the range of roll measurements.
        /// </summary>
        private void UpdateRange()
        {
            if (NT.Length > 0)
            {
                lengthRange = new DoubleRange(NT[0].QOA, NT[NT.Length - 1].QOA);
                // Only points inside MPET count toward the deviation range. If none fall inside
                // it, deviationRange stays null even though lengthRange is set.
                deviationRange = null;
                foreach (UZP p in NT)
                    if (ZT.MPET.ContainsDistance(p.QOA))
                    {
                        if (deviationRange == null)
                            deviationRange = new DoubleRange(p.ROA, p.ROA);
                        else
                            deviationRange.ExpandToInclude(p.ROA);
                    }
            }
            else
            {
                // An empty trace gets default ranges rather than null, so callers can read WT and
                // PG without null checks in that case.
                deviationRange = new DoubleRange();
                lengthRange = new DoubleRange();
            }
        }
    }










    /// <summary>
    /// Represents a set of BKD objects measured over the same diameter.
    /// </summary>
    public sealed class ZKD
    {
        private readonly double diameter;
        private readonly TCD parent;
        private readonly List<BKD> measurements = new List<BKD>();

        /// <summary>
        /// The diameter of this set of measurements.
        /// </summary>
        public double DT
        {
            get { return diameter; }
        }



        /// <summary>
        /// Default constructor. Fixes the source and measurement
        /// diameter for comparing measurements over the same
        /// diameter.
        /// </summary>
        /// <param name="baseValue">The parent database</param>
        /// <param name="measurementDiameter">The work diameter at which
        /// the measurement was performed.</param>
        public ZKD(TCD baseValue, double measurementDiameter)
        {
            parent = baseValue;
            diameter = measurementDiameter;
        }


        /// <summary>
        /// Add the BKD measurement to this object.
        /// </summary>
        public void UT(BKD measurement)
        {
            MT.Add(measurement);
        }

        /// <summary>
        /// Generic access to the underlying list of BKD measurements
        /// </summary>
        public List<BKD> MT
        {
            get { return measurements; }
        }

        /// <summary>
        /// Access the number of BKD measurements in this object.
        /// </summary>
        public int ET
        {
            get { return MT.Count; }
        }


        /// <summary>
        /// Evaluates the parent analysis at the given roll.
        /// </summary>
        /// <param name="roll">Roll at which the value is computed</param>
        /// <param name="args">Additional arguments passed to the parent analysis</param>
        /// <returns>The value at roll.</returns>
        public double JT(double roll, params object[] args)
        {
            return parent.GPET(roll, args);
        }




        /// <summary>
        /// Enumerate only the left or right flank measurements.
        /// </summary>
        /// <returns>List of the measurements on the left or right flanks</returns>
        public BKD[] QT(CylindricalFlanks flank)
        {
            int offset = 0;
            // The list is expected to hold every left-flank trace first and then every right-flank
            // trace, in equal halves. Each half must contain SAET.Length entries, or the indexing
            // below goes out of range.
            if (flank == CylindricalFlanks.Right)
                offset = MT.Count / 2;
            // The result size comes from parent.SAET rather than from the count in MT, so adding
            // traces in any other layout changes which ones are returned.
            BKD[] result = new BKD[parent.SAET.Length];
            for (int i = 0; i < result.Length; i++)
                result[i] = MT[i + offset];
            return result;
        }



        public BKD[] RT
        {
            get { return QT(CylindricalFlanks.Left); }
        }



        public BKD[] KT
        {
            get { return QT(CylindricalFlanks.Right); }
        }



        /// <summary>
        /// Print this object as a string.
        /// </summary>
        /// <returns>Summary of this object.</returns>
        public override string ToString()
        {
            return "Transverse Section " + DT;
        }
    }
}
