using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // Arithmetic on overridable lengths that keeps the override state.
    public static class RCL
    {
        // The value scaled by factor, calculated and override value alike.
        public static T UT<T>(T value, double factor) where T : OverridableBase<double>, new()
        {
            return new T
            {
                CalculatedValue = value.CalculatedValue * factor,
                OverrideValue = value.OverrideValue * factor,
                Overridden = value.Overridden,
                AllowOverrideStateToBeUserSpecified = value.AllowOverrideStateToBeUserSpecified,
            };
        }

        // The value with its sign turned, which takes a diameter between its two views.
        public static T DT<T>(T value) where T : OverridableBase<double>, new() => UT(value, -1.0);
    }
}
