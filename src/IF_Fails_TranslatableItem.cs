namespace CALLEMEX
{
    public static class IF_Fails_TranslatableItem
    {
        // {0} property name, {1} value, {2} lower limit, {3} upper limit.
        public const string FailsWithMessages = "{0} is {1}, outside the design constraint range {2} to {3}.";
    }
}
