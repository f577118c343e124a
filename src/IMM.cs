using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>The ISO 1328 accuracy grade for cylindrical gears</summary>
    [Description("ISO 1328 Accuracy Grades")]
    public sealed class IMM : FMM
    {
        /// <summary>The profile ISO accuracy grade</summary>
        [BJV("ProfileISOQualityGrade")]
        private int profileGrade = 7;

        /// <summary>The helix ISO accuracy grade</summary>
        [BJV("HelixISOQualityGrade")]
        private int helixGrade = 7;

        /// <summary>The pitch ISO accuracy grade</summary>
        [BJV("PitchISOQualityGrade")]
        private int pitchGrade = 7;

        /// <summary>The radial ISO accuracy grade</summary>
        [BJV("RadialISOQualityGrade")]
        private int radialGrade = 7;

        /// <summary>The base pitch deviation</summary>
        [BJV("BasePitchDeviation")]
        private Overridable<double> basePitchDeviation = new Overridable<double>();

        /// <summary>Initializes a new instance of the <see cref="IMM"/> class.</summary>
        public IMM()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="IMM"/> class.</summary>
        /// <param name="P">The Xml Element containing the data</param>
        public IMM(XmlElement P) : base(P)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IMM"/> class.
        /// </summary>
        /// <param name="P">The gear data to load</param>
        public IMM(IMM P) : base(P)
        {
        }

        /// <summary>The iso accuracy grades</summary>
        private static readonly int[] isoGrades = new int[]
        {
            0,
            1,
            2,
            3,
            4,
            5,
            6,
            7,
            8,
            9,
            10,
            11,
            12
        };

        /// <summary>Gets the iso flank accuracy grades</summary>
        /// <returns>The accuracy grades from 0 to 12</returns>
        public override int[] EZO
        {
            get
            {
                // EZO and JZO return the same array instance, so any change a caller makes to it
                // shows through both properties.
                return isoGrades;
            }
        }

        /// <summary>Gets the iso flank accuracy grades</summary>
        /// <returns>The accuracy grades from 0 to 12</returns>
        public override int[] JZO
        {
            get
            {
                return isoGrades;
            }
        }

        /// <summary>
        /// Sets or gets the ISO1328 quality grade (flank Form) valid range is from 0 to 12
        /// </summary>
        /// <value>The profile accuracy grade.</value>
        public override int EXL
        {
            get
            {
                return profileGrade;
            }
            set
            {
                // The value is passed to QVTT before it is stored, so if QVTT rejects it, the old
                // grade is kept.
                QVTT(value);
                profileGrade = value;
                // MSW runs after every assignment, even when the value is unchanged.
                MSW();
            }
        }

        /// <summary>
        /// Sets or gets the ISO1328 quality grade (flank Lead) valid range is from 0 to 12
        /// </summary>
        /// <value>The helix accuracy grade.</value>
        public override int JXL
        {
            get
            {
                return helixGrade;
            }
            set
            {
                // The value is passed to QVTT before it is stored, so if QVTT rejects it, the old
                // grade is kept.
                QVTT(value);
                helixGrade = value;
                MSW();
            }
        }

        /// <summary>
        /// Sets or gets the ISO1328 quality grade (flank Pitch) valid range is from 0 to 12
        /// </summary>
        /// <value>The pitch accuracy grade.</value>
        public override int QXL
        {
            get
            {
                return pitchGrade;
            }
            set
            {
                // The value is passed to QVTT before it is stored, so if QVTT rejects it, the old
                // grade is kept.
                QVTT(value);
                pitchGrade = value;
                MSW();
            }
        }

        /// <summary>
        /// Sets or gets the ISO1328 flank accuracy grade (flank Radial) valid range is from 0 to 12
        /// </summary>
        /// <value>The total accuracy grade.</value>
        public override int RXL
        {
            get
            {
                return radialGrade;
            }
            set
            {
                // The value is passed to QVTT before it is stored, so if QVTT rejects it, the old
                // grade is kept.
                QVTT(value);
                radialGrade = value;
                MSW();
            }
        }

        /// <summary>Gets the name of the ISO flank grade.</summary>
        /// <value>The name of the iso grade.</value>
        public override string Name
        {
            get
            {
                return "ISO Quality Grade";
            }
        }

        /// <summary>
        /// Gets or sets the base pitch deviation.
        /// </summary>
        /// <value>The base pitch deviation.</value>
        internal Overridable<double> HHAT
        {
            get
            {
                return basePitchDeviation;
            }
            set
            {
                // The field is replaced and MSW raised only when TRGT reports the new value as
                // different.
                if (OverridableBase<double>.TRGT(basePitchDeviation, value))
                {
                    basePitchDeviation = value;
                    MSW();
                }
            }
        }
    }
}
