namespace CALLEMEX
{
    public static class FormatMessages
    {
        /// <summary>{0} property, {1} value, {2} and {3} the limits of the range.</summary>
        public const string ConstraintNotSatisfied = "{0} is {1}, which is outside the range {2} to {3}.";
    }
}
