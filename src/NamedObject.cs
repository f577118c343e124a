using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// An item shown in a list under its name, together with the list that holds it.
    /// </summary>
    public sealed class NamedObject<T>
    {
        public NamedObject(T item, IList<T> owner)
        {
            Item = item;
            Owner = owner;
        }

        public T Item { get; }

        public IList<T> Owner { get; }

        public string Name => (Item as INamed)?.Name ?? Item?.ToString();
    }
}
