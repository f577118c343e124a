/*
 * Binds the inherited DMM grading to a design and overrides only AT with its standard designation
 * string.
 */
namespace CALLEMEX
{
    /// <summary> ANSI/AGMA ISO 1328-1 Accuracy Grader
    /// </summary>
    [System.ComponentModel.Description("AGMA  ISO 13282013 Accuracy Grader")]
    public sealed class SUM : DMM
    {
        public SUM(JMM design) : base(design)
        {
        }


        protected override string AT
        {
            get
            {
                return "ANSI/AGMA ISO 1328-1-B14";
            }
        }
    }
}
