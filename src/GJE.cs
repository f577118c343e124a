using CALLEMEX.UtilityGUI;

namespace CALLEMEX
{
    /// <summary>
    /// The legend of a contour plot: its colour scale, its title and the measurement of its values.
    /// </summary>
    public abstract class GJE
    {
        protected GJE(VVP P, string TT, GFV GT)
        {
            Gradient = P;
            Title = TT;
            Measurement = GT;
        }

        public VVP Gradient { get; }

        public string Title { get; }

        public GFV Measurement { get; }
    }
}
