using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    public static class VOD
    {
        public static readonly TranslatableString0Parameters TT = "The shaver and gear axes do not cross: the crossing angle is zero.";

        public static readonly TranslatableString0Parameters GT = "Half the shaver tip diameter lies outside the radius range of the shaver involute at its tooth thickness.";

        public static readonly TranslatableString1Parameter DT = "More than {0} redressings fit between the new and the life shaver thickness.";

        public static readonly TranslatableString0Parameters SystemSuccessfulCalculation = "Calculation successful";
    }
}
