/*
 * Abstract base for calculation errors: it remembers which flank failed and leaves report writing
 * to subclasses through SIV.
 */
namespace CALLEMEX
{
    using System.ComponentModel;

    using CALLEMEX.Utility.Translation;
    using CALLEMEX.Utility.UnitsAndMeasurements;

    [Description("Calculation Error")]
    public abstract class MVD : HDV
    {
        protected bool ZOD;

        protected MVD(bool leftFlank)
        {
            this.ZOD = leftFlank;
        }

        public override string Name
        {
            get
            {
                return "Calculation Error";
            }
        }

        protected string BSE
        {
            get
            {
                // ZOD set to true gives the left flank text and false gives the right, taken from
                // the leftFlank constructor argument.
                return this.ZOD ? "left flank" : "right flank";
            }
        }

        public abstract void SIV(HAL report);
    }
}
