using CALLEMEX.Gears.Rating;

namespace CALLEMEX
{
    /// <summary>
    /// How a cutter is drawn: each flank coloured by its loading state.
    /// </summary>
    public class RTM : GOM
    {
        [BJV("LeftFlankLoadingState")]
        private FlankLoadingState leftFlank;
        [BJV("RightFlankLoadingState")]
        private FlankLoadingState rightFlank;

        public FlankLoadingState WFL
        {
            get => leftFlank;
            set => leftFlank = value;
        }

        public FlankLoadingState YFL
        {
            get => rightFlank;
            set => rightFlank = value;
        }
    }
}
