using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Accuracy Grades under the names that the gear designs use.
    /// </summary>
    public abstract class FEG : AccuracyGrades
    {
        protected FEG()
        {
        }

        protected FEG(XmlElement P) : base(P)
        {
        }

        protected FEG(FEG P) : base(P)
        {
        }

        public abstract int[] EZO { get; }

        public abstract int[] JZO { get; }

        public abstract int QZO { get; set; }

        public override int[] DefaultAccuracyGrades => EZO;

        public override int[] ValidAccuracyGrades => JZO;

        public override int SelectedAccuracyGrade
        {
            get => QZO;
            set => QZO = value;
        }

        protected void QVTT(int P) => ValidateAccuracyGradeValue(P);
    }
}
