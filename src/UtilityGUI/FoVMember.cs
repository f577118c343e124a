using System;

namespace CALLEMEX.UtilityGUI
{
    // A display option set with a slider: its value within a range.
    public sealed class FoVMember<TRange, T> where T : IComparable<T>
    {
        private T value;

        public FoVMember(T minimum, T maximum, T initial)
        {
            Minimum = minimum;
            Maximum = maximum;
            Value = initial;
        }

        public T Minimum { get; }

        public T Maximum { get; }

        public TRange Range => (TRange)Activator.CreateInstance(typeof(TRange), Minimum, Maximum);

        // Kept within the range.
        public T Value
        {
            get => value;
            set => this.value = value.CompareTo(Minimum) < 0 ? Minimum : value.CompareTo(Maximum) > 0 ? Maximum : value;
        }
    }
}
