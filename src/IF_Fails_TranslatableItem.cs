/*
 * Gives the constraint-not-satisfied message format under a second constant name.
 */
namespace CALLEMEX
{
    public static class IF_Fails_TranslatableItem
    {
        public const string FailsWithMessages = FormatMessages.ConstraintNotSatisfied;
    }
}
