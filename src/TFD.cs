/*
 * Computes pitch deviation figures for one gear flank from a list of per-tooth readings, and
 * grades them against the ISO 1328-1:1995 and ANSI/AGMA 2015-1-A01 tolerance objects held by the
 * gear data. Private helpers derive three figures from each element's ROA: the single pitch
 * deviation from adjacent teeth, the cumulative deviation over a span of teeth, and the total
 * range. The attributed public properties report these figures, pass them to the gear's grading
 * objects and combine the grades. Nothing is cached, so every property read recomputes from the
 * list, and when the gear or the list is null the reported properties are marked invalid.
 */
using System;
using System.ComponentModel;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Calculate Pitch Deviation Accuracy")]
    public sealed class TFD : HDV
    {
        /// <summary>
        /// Per-tooth readings in tooth order; may be null, which the constructor's assert allows
        /// and invalidReportableProperties checks.
        /// </summary>
        private readonly System.Collections.Generic.List<UZP> pitchDeviations;
        private readonly DZU gear;
        private readonly string flankName;

        public TFD(System.Collections.Generic.List<UZP> pitches, DZU gearData, bool isLeftFlank)
        {
            // The short-circuit means gearData.RBO is not read when pitches is null.
            System.Diagnostics.Trace.Assert(pitches is null || MZO.GT(pitches, (int)gearData.RBO), "Pitch - tooth count mismatch.");

            pitchDeviations = pitches;
            gear = gearData;
            if (isLeftFlank)
            {
                flankName = "Left Flank";
            }
            else
            {
                flankName = "Right Flank";
            }
        }

        private double MaximumSinglePitchDeviation
        {
            get
            {
                // Seeds the maximum with the pair of elements returned by VUV.WT and VUV.DG, so
                // that pair is counted alongside the adjacent pairs checked below.
                double maximum = System.Math.Abs(VUV.WT(pitchDeviations).ROA - VUV.DG(pitchDeviations).ROA);
                // Stops at Count - 2 so index + 1 stays in range; with readings 0, 3, 1 the
                // adjacent differences are 3 and 2.
                for (int index = 0; index < pitchDeviations.Count - 1; index++)
                {
                    double difference = System.Math.Abs(pitchDeviations[index].ROA - pitchDeviations[index + 1].ROA);
                    if (difference > maximum)
                    {
                        maximum = difference;
                    }
                }
                return maximum;
            }
        }

        /// <summary>
        /// Largest absolute ROA difference between teeth that are span positions apart, counting
        /// around the whole gear.
        /// </summary>
        private double CumulativePitchDeviationOverSpan(int span)
        {
            // Spans of 0 or 1 fall back to the single pitch figure, so small tooth counts still
            // give a result.
            if (span < 2)
            {
                return MaximumSinglePitchDeviation;
            }
            double maximum = 0d;
            // Iterates over RBO teeth rather than the list's Count, so the list needs at least RBO
            // entries.
            for (int toothCount = (int)gear.RBO, tooth = 0; tooth < toothCount; tooth++)
            {
                int otherTooth = tooth + span;
                // One subtraction wraps the index back to the start; with 24 teeth and span 3,
                // tooth 22 pairs with tooth 1. This holds only while span does not exceed the
                // tooth count.
                if (otherTooth >= toothCount)
                {
                    otherTooth -= toothCount;
                }
                double difference = System.Math.Abs(pitchDeviations[tooth].ROA - pitchDeviations[otherTooth].ROA);
                if (difference > maximum)
                {
                    maximum = difference;
                }
            }
            return maximum;
        }

        private double TotalCumulativePitchDeviationRange
        {
            get
            {
                // The range is the ROA of the element chosen by VUV.MT minus the ROA of the
                // element chosen by VUV.UT, with ROA as the selector for both.
                double highest = VUV.MT(pitchDeviations, pitch => pitch.ROA).ROA;
                double lowest = VUV.UT(pitchDeviations, pitch => pitch.ROA).ROA;
                return highest - lowest;
            }
        }

        [SFL("Flank Name")]
        public string CGV
        {
            get
            {
                return flankName;
            }
        }

        [SFL("Pitch Deviation ISO 1328-1:1995(E) Quality Grade Designed", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Tolerance)]
        public double QOET
        {
            get
            {
                // Designed ISO grade, read from the gear data rather than measured.
                double grade = gear.SJMT.QXL;
                return grade;
            }
        }

        [SFL("Pitch Deviation ANSI/AGMA 2015-1-A01 Quality Grade Designed", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Tolerance)]
        public double ROET
        {
            get
            {
                double grade = gear.PLUT.QXL;
                return grade;
            }
        }

        [SFL("Single Pitch Deviation", "f<sub>pt</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double VCDT
        {
            get
            {
                double deviation = MaximumSinglePitchDeviation;
                return deviation;
            }
        }

        [SFL("Cumulative Pitch Deviation", "F<sub>pk</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double KOET
        {
            get
            {
                // Integer division: 24 teeth give a span of 3, but any count below 16 gives 0 or 1
                // and so reports the single pitch deviation.
                int span = (int)gear.RBO / 8;
                double deviation = CumulativePitchDeviationOverSpan(span);
                return deviation;
            }
        }

        [SFL("Total Cumulative Pitch Deviation", "F<sub>p</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double GSW
        {
            get
            {
                double deviation = TotalCumulativePitchDeviationRange;
                return deviation;
            }
        }

        [SFL("Total Cumulative Pitch Deviation ISO 1328-1:1995(E) Quality Grade Obtained", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Tolerance)]
        public double COET
        {
            get
            {
                // Grades the total range through the gear's ISO grading object; the cumulative and
                // single pitch grades below use its other methods.
                double grade = gear.HQMT.WG(GSW);
                return grade;
            }
        }

        [SFL("Cumulative Pitch Deviation ANSI/AGMA 2015-1-A01 Quality Grade Obtained", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Tolerance)]
        public double FOET
        {
            get
            {
                // Grades the cumulative deviation through the gear's AGMA grading object.
                double grade = gear.NLUT.LG(KOET);
                return grade;
            }
        }

        [SFL("Cumulative Pitch Deviation ISO 1328-1:1995(E) Quality Grade Obtained", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Tolerance)]
        public double XOET
        {
            get
            {
                double grade = gear.HQMT.LG(KOET);
                return grade;
            }
        }

        [SFL("Single Pitch Deviation ISO 1328-1:1995(E) Quality Grade Obtained", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Tolerance)]
        public double AOET
        {
            get
            {
                double grade = gear.HQMT.VG(VCDT);
                return grade;
            }
        }

        [SFL("Single Pitch Deviation ANSI/AGMA 2015-1-A01 Quality Grade Obtained", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Tolerance)]
        public double IOET
        {
            get
            {
                double grade = gear.NLUT.VG(VCDT);
                return grade;
            }
        }

        [SFL("Achieved Pitch ISO 1328-1:1995(E) Quality Grade", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Tolerance)]
        public double POET
        {
            get
            {
                // Takes the largest of the three ISO grades obtained; grades of 5, 6 and 7 give 7.
                // In ISO 1328 a larger number is a coarser grade, so the worst figure sets the
                // result.
                double grade = System.Math.Max(System.Math.Max(XOET, AOET), COET);
                return grade;
            }
        }

        [SFL("Achieved Pitch ANSI/AGMA 2015-1-A01 Quality Grade", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Tolerance)]
        public double NOET
        {
            get
            {
                // Same rule as the ISO grade, but over the two AGMA grades obtained.
                double grade = System.Math.Max(FOET, IOET);
                return grade;
            }
        }

        [NamedObjectList("Manufactured ISO 1328-1:1995(E) Quality Grades")]
        public System.Collections.Generic.IReadOnlyList<PND> DOET
        {
            get
            {
                // Builds a new list on each read. Each row gives the measured deviation, the
                // designed grade and the grade obtained for it.
                return new System.Collections.Generic.List<PND> {
                    new PND("Single Pitch Deviation", new JRE("f<sub>pt</sub>"), VCDT, QOET, AOET),
                    new PND("Cumulative Pitch Deviation ", new JRE("F<sub>pk</sub>"), KOET, QOET, XOET),
                    new PND("Total Cumulative Pitch Deviation", new JRE("F<sub>p</sub>"), GSW, QOET, COET)
                };
            }
        }

        [NamedObjectList("Manufactured ANSI/AGMA 2015-1-A01 Quality Grades")]
        public System.Collections.Generic.IReadOnlyList<PND> UOET
        {
            get
            {
                // The two composite deviation rows are not computed here, so their measured value
                // and obtained grade are NaN, and only the designed grade is filled in.
                return new System.Collections.Generic.List<PND> {
                    new PND("Single Pitch Deviation", new JRE("f<sub>pt</sub>"), VCDT, ROET, IOET),
                    new PND("Cumulative Pitch Deviation ", new JRE("F<sub>p</sub>"), KOET, ROET, FOET),
                    new PND("Single Flank Composite Deviation (Tooth-to-tooth)", new JRE("f<sub>is</sub>"), double.NaN, ROET, double.NaN),
                    new PND("Single Flank Composite Deviation (Total)", new JRE("F<sub>is</sub>"), double.NaN, ROET, double.NaN),
                };
            }
        }

        protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Keeps whatever the base class already marks invalid before adding this class's
                // entries.
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // Without gear data or readings, none of the figures or grades can be computed.
                // The flank name CGV is not listed, so it stays reportable.
                if (gear is null || pitchDeviations is null)
                {
                    // The lambdas are built as expression trees and are not invoked here, so
                    // listing a property does not evaluate it.
                    yield return () => (object)VCDT;
                    yield return () => (object)KOET;
                    yield return () => (object)GSW;
                    yield return () => (object)AOET;
                    yield return () => (object)QOET;
                    yield return () => (object)XOET;
                    yield return () => (object)COET;
                    yield return () => (object)DOET;
                    yield return () => (object)IOET;
                    yield return () => (object)FOET;
                    yield return () => (object)UOET;
                    yield return () => (object)NOET;
                    yield return () => (object)POET;
                    yield return () => (object)ROET;
                }
            }
        }

        /// <summary>
        /// A fixed display name that does not depend on the flank or the gear.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Pitch accuracy calculation";
            }
        }
    }
}
