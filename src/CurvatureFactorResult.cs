namespace CALLEMEX
{
    /// <summary>
    /// The lengthwise curvature factors of a set's rating, or the error that kept them from being
    /// worked out (a NaN factor).
    /// </summary>
    public sealed class CurvatureFactorResult
    {
        public CurvatureFactorResult(double bending)
        {
            Value = new CurvatureFactorValue { Factors = new CurvatureFactors { Bending = bending } };
        }

        public bool HasError => double.IsNaN(Value.Factors.Bending);

        public CurvatureFactorValue Value { get; }

        public sealed class CurvatureFactorValue
        {
            public CurvatureFactors Factors { get; set; }
        }

        public sealed class CurvatureFactors
        {
            // The lengthwise curvature factor for bending, Y_b (AGMA 2003 K_x).
            public double Bending { get; set; }
        }
    }
}
