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

        private T calculatedValue;

        private bool isCalculated;

        // The calculated value is worked out from the calculation when first read, so a value
        // that is only checked for being overridden costs no calculation.
        public override T CalculatedValue
        {
            get
            {
                if (!isCalculated && calculation != null)
                {
                    calculatedValue = calculation();
                    isCalculated = true;
                }
                return calculatedValue;
            }
            set
            {
                calculatedValue = value;
                isCalculated = true;
            }
        }

        // Sets the calculation that the calculated value comes from.
        public void WYRG(Func<T> calculate)
        {
            calculation = calculate;
            isCalculated = false;
        }

        // Works the calculated value out again from the calculation last given.
        public void Recalculate()
        {
            isCalculated = false;
        }
    }
}
