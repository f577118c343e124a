using System;

namespace CALLEMEX
{
    /// <summary>
    /// A value that is either calculated or given by the user: it holds both items and which of
    /// them is in use (CBRG), and raises AU when that choice changes.
    /// </summary>
    public class FFL<T>
    {
        private bool overridden;

        public FFL(T overrideItem, T calculatedItem, bool overridden)
        {
            OverrideItem = overrideItem;
            CalculatedItem = calculatedItem;
            this.overridden = overridden;
        }

        public event EventHandler AU;

        public T OverrideItem { get; }

        public T CalculatedItem { get; }

        /// <summary>
        /// Whether the item given by the user is in use.
        /// </summary>
        public bool CBRG
        {
            get => overridden;
            set
            {
                if (overridden == value) return;
                overridden = value;
                AU?.Invoke(this, EventArgs.Empty);
            }
        }

        public T Value => overridden ? OverrideItem : CalculatedItem;
    }
}
