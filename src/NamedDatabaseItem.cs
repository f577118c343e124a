/*
 * Keeps a map from dependant objects to change handlers. Each time the inherited property-change
 * hook runs, it first runs the base behaviour and then calls every handler with this item as
 * sender.
 */
using System;
using System.Collections.Generic;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// An item of a named database. It tells the objects that depend on it when it changes.
    /// </summary>
    public abstract class NamedDatabaseItem : HDV, LTW
    {
        /// <summary>
        /// Keyed by dependant, so each dependant has one handler; adding it again replaces the
        /// earlier one.
        /// </summary>
        private readonly Dictionary<object, EventHandler> dependants = new Dictionary<object, EventHandler>();

        protected NamedDatabaseItem()
        {
        }

        /// <summary>
        /// Copies only Name; IsReadOnly and the dependants start fresh.
        /// </summary>
        protected NamedDatabaseItem(NamedDatabaseItem copyFrom)
        {
            Name = copyFrom.Name;
        }

        public bool IsReadOnly { get; set; }

        public void AddDependant(object dependant, EventHandler onChanged)
        {
            dependants[dependant] = onChanged;
        }

        public void RemoveDependant(object dependant, EventHandler onChanged)
        {
            // Removal goes by dependant alone; the handler argument is not compared.
            dependants.Remove(dependant);
        }

        protected override void onPropertyChanged()
        {
            base.onPropertyChanged();
            // Iterates a snapshot so a handler may add or remove dependants without breaking the
            // loop.
            foreach (EventHandler handler in new List<EventHandler>(dependants.Values))
                handler(this, EventArgs.Empty);
        }
    }
}
