/*
 * Stores four quality grades (profile, helix, pitch, radial) and an optional input single pitch
 * deviation, serialized through the XmlName-marked fields. Grades are held in one numbering and
 * shown in a second through the 17 − P conversion in ToAgmaGrade and ToIsoGrade. Which numbering
 * EZO and QZO use depends on YDM.LYY.PHFT. Each grade setter calls QVTT on the value before
 * storing it, and every setter calls MSW after the change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [Description( "AGMA 20151 Accuracy Grades" )]
    public sealed class KMM : FMM
    {
        [XmlName("InputSinglePitchDeviation")]
        private bool inputSinglePitchDeviation;

        [XmlName("ProfileAGMAQualityGrade")]
        private int profileGrade = 6;

        [XmlName("HelixAGMAQualityGrade")]
        private int helixGrade = 6;

        [XmlName("PitchAGMAQualityGrade")]
        private int pitchGrade = 6;

        [XmlName("RadialAGMAQualityGrade")]
        private int radialGrade = 6;

        /// <summary>
        /// QMM returns this value as KT when RSXT is true.
        /// </summary>
        [XmlName("SinglePitchDeviationAGMA")]
        private double singlePitchDeviation = 4E-05;

        public KMM()
        {
        }

        public KMM(XmlElement P) : base(P)
        {
        }

        public KMM(KMM P) : base(P)
        {
        }

        /// <summary>
        /// Each entry of AscendingGrades is 17 minus the matching entry of DescendingGrades, so
        /// both arrays list the same grades in the two numberings.
        /// </summary>
        private static readonly int[] DescendingGrades = { 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 };
        private static readonly int[] AscendingGrades = { 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };

        public bool RSXT
        {
            get { return inputSinglePitchDeviation; }
            set
            {
                inputSinglePitchDeviation = value;
                MSW();
            }
        }

        [PropertyDescription( "Single Pitch Deviation AGMA", "f<sub>pt</sub>", MeasurementType.Length, Shorthand = "Single Pitch Deviation" )]
        public double VCDT
        {
            get { return singlePitchDeviation; }
            set
            {
                singlePitchDeviation = value;
                MSW();
            }
        }

        public override int[] EZO
        {
            get
            {
                // With PHFT set, the list is in the stored numbering; otherwise it is in the
                // converted one, matching how QZO reads and writes.
                if (YDM.LYY.PHFT)
                {
                    return DescendingGrades;
                }
                return AscendingGrades;
            }
        }

        public override int[] JZO
        {
            get { return DescendingGrades; }
        }

        public override int EXL
        {
            get { return profileGrade; }
            set
            {
                QVTT( value );
                profileGrade = value;
                MSW();
            }
        }

        public override int JXL
        {
            get { return helixGrade; }
            set
            {
                QVTT( value );
                helixGrade = value;
                MSW();
            }
        }

        public override int QXL
        {
            get { return pitchGrade; }
            set
            {
                QVTT( value );
                pitchGrade = value;
                MSW();
            }
        }

        public int KSXT
        {
            // Converts the stored grade: the default stored 6 reads as 11, and writing 11 stores
            // 6.
            get { return ToAgmaGrade(EXL); }
            set { EXL = ToIsoGrade( value ); }
        }

        public int CSXT
        {
            get { return ToAgmaGrade(JXL); }
            set { JXL = ToIsoGrade( value ); }
        }

        public int FSXT
        {
            get { return ToAgmaGrade( QXL ); }
            set { QXL = ToIsoGrade( value ); }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                // VCDT is listed only while RSXT is off, because QMM's KT ignores it then.
                if (!RSXT)
                {
                    yield return () => VCDT;
                }
                // Under NewAGMA the four converted grade properties are listed, otherwise the four
                // stored ones, so exactly one set is reported each time.
                if (YDM.LYY.VZTT == CALLEMEX.Gears.QualityGradeTypes.NewAGMA)
                {
                    yield return () => KSXT;
                    yield return () => CSXT;
                    yield return () => FSXT;
                    yield return () => XSXT;
                }
                else
                {
                    yield return () => EXL;
                    yield return () => JXL;
                    yield return () => QXL;
                    yield return () => RXL;
                }
            }
        }

        public override int RXL
        {
            get { return radialGrade; }
            set
            {
                QVTT( value );
                radialGrade = value;
                MSW();
            }
        }

        public int XSXT
        {
            get { return ToAgmaGrade(RXL); }
            set { RXL = ToIsoGrade( value ); }
        }

        public override int QZO
        {
            get
            {
                int grade = base.QZO;
                // Without PHFT, the base grade is shown converted and a written value is converted
                // back. Base 6 reads as 11, and writing 3 stores 12 because ToIsoGrade maps inputs
                // below 5 to 12.
                return YDM.LYY.PHFT ? grade : ToAgmaGrade( grade );
            }
            set
            {
                var grade = value;
                if (!YDM.LYY.PHFT)
                {
                    grade = ToIsoGrade( grade );
                }
                base.QZO = grade;
            }
        }

        public override string Name
        {
            get { return "AGMA Quality Grade"; }
        }

        private static int ToIsoGrade(int P)
        {
            // Inputs of 5 or more map by 17 − P, so 5 gives 12 and 15 gives 2. Anything below 5
            // also gives 12, so such inputs read back as 5.
            return P >= 5 ? 17 - P : 12;
        }

        private static int ToAgmaGrade(int P)
        {
            return 17 - P;
        }
    }
}
