namespace CALLEMEX
{
    /// <summary>
    /// The ISO 1328 accuracy grade system for general gears
    /// </summary>
    [System.ComponentModel.Description("Cylindrical Accuracy Grades")]
    public abstract class FMM : FEG
    {
        /// <summary>True if helix angle deviation is to be taken into consideration</summary>
        private bool helixAngleDeviationConsidered;

        /// <summary>The value of the manufacturing error.</summary>
        private double manufacturingError;

        /// <summary>
        /// ISOAccuracyGrade_FlankForm
        /// </summary>
        /// <value>
        /// The flank form grade.
        /// </value>
        public abstract int EXL
        {
            get;
            set;
        }

        /// <summary>
        /// ISOAccuracyGrade_Helix
        /// </summary>
        /// <value>
        /// The flank helix grade.
        /// </value>
        public abstract int JXL
        {
            get;
            set;
        }

        /// <summary>
        /// ISOAccuracyGrade_Radial
        /// </summary>
        /// <value>
        /// The flank radial grade.
        /// </value>
        public abstract int RXL
        {
            get;
            set;
        }

        /// <summary>
        /// ISOAccuracyGrade_Pitch
        /// </summary>
        /// <value>
        /// The flank pitch grade.
        /// </value>
        public abstract int QXL
        {
            get;
            set;
        }

        /// <summary>Initializes a new instance of the <see cref="FMM"/> class.</summary>
        protected FMM()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="FMM"/> class.</summary>
        /// <param name="P">The Xml Element containing the data</param>
        protected FMM(System.Xml.XmlElement P) : base(P)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="FMM"/> class.</summary>
        /// <param name="P">The FMM to copy</param>
        protected FMM(FMM P) : base(P)
        {
        }

        /// <summary>Gets the highest level of accuracy.</summary>
        /// <value>The highest level of accuracy.</value>
        public override int QZO
        {
            get
            {
                // The combined grade is whatever XBP.ST derives from all four grades, so changing
                // any single grade can change this value.
                return XBP.ST(new int[] { EXL, QXL, JXL, RXL });
            }
            set
            {
                // The value goes to QVTT before any grade is assigned, so if QVTT rejects it, all
                // four grades keep their previous values.
                QVTT(value);
                // Each assignment goes through the overriding setter, so any per-grade check or
                // side effect it has runs four times here.
                EXL = value;
                QXL = value;
                JXL = value;
                RXL = value;
            }
        }

        /// <summary>Gets or sets a value indicating whether helix angle deviation is to be taken into consideration.</summary>
        /// <value>True if helix angle deviation is to be taken into consideration otherwise false.</value>
        public bool PSXT
        {
            get
            {
                // This is a plain field read; the grade is not involved.
                return helixAngleDeviationConsidered;
            }
            set
            {
                // Unlike the grade setters, this setter runs no check and raises no notification.
                helixAngleDeviationConsidered = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the manufacturing error.
        /// </summary>
        /// <value>The manufacturing error.</value>
        public double AHMT
        {
            get
            {
                return manufacturingError;
            }
            set
            {
                // The value is stored as given, with no range check and no notification.
                manufacturingError = value;
            }
        }
    }
}
