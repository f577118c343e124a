namespace CALLEMEX
{
    /// <summary>
    /// The coefficient of friction of a friction model at a film thickness and a velocity alone.
    /// </summary>
    public static class EPP
    {
        // The model's coefficient with only the film thickness and the pitch line velocity given:
        // the other inputs are left at zero, as for callers that give fewer values (WPP.TG).
        public static double P(WPP model, double relativeSpecificFilmThickness, double pitchLineVelocity) =>
            model.TG(relativeSpecificFilmThickness, pitchLineVelocity, 0, 0, 0, 0);
    }
}
