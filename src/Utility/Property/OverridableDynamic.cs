using System;

namespace CALLEMEX.Utility.Property
{
    // An overridable value whose calculated value comes from a calculation given to it.
    public class OverridableDynamic<T> : OverridableBase<T>
    {
        private Func<T> calculation;

        public OverridableDynamic()
        {
        }

        public OverridableDynamic(T overrideValue, Func<T> calculation, bool overridden, string calculatedString, string overrideString)
        {
            OverrideValue = overrideValue;
            Overridden = overridden;
            CalculatedString = calculatedString;
            OverrideString = overrideString;
            if (calculation != null)
                WYRG(calculation);
        }

        // Sets the calculation and takes the calculated value from it.
        public void WYRG(Func<T> calculate)
        {
            calculation = calculate;
            CalculatedValue = calculate();
        }

        // Works the calculated value out again from the calculation last given.
        public void Recalculate()
        {
            if (calculation != null)
                CalculatedValue = calculation();
        }
    }
}
