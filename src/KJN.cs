using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// Numerical integration of sampled curves.
    /// </summary>
    public static class KJN
    {
        // The integral of ROA over QOA of the points taken in order, by the trapezoidal rule.
        public static double P(IList<UZP> P)
        {
            double integral = 0.0;
            for (int i = 1; i < P.Count; i++)
            {
                integral += 0.5 * (P[i].ROA + P[i - 1].ROA) * (P[i].QOA - P[i - 1].QOA);
            }
            return integral;
        }
    }
}
