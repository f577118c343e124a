using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// A core diameter result that gives one value for an input, from the parameters it was made with.
    /// </summary>
    public abstract class MaterialDatabaseSingleValueCoreDiameterResult
    {
        protected MaterialDatabaseSingleValueCoreDiameterResult(double parameter1, double parameter2, double parameter3, double parameter4, double parameter5, double parameter6)
        {
            Parameters = new[] { parameter1, parameter2, parameter3, parameter4, parameter5, parameter6 };
        }

        public IReadOnlyList<double> Parameters { get; }

        protected abstract double Evaluate(double input);
    }
}
