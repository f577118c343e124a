using System;

namespace CALLEMEX
{
    /// <summary>
    /// A database item that other objects use and follow the changes of.
    /// </summary>
    public abstract class WGW : XTW<YGW>, YTW
    {
        protected WGW()
        {
        }

        protected WGW(WGW source) : base(source)
        {
            IsReadOnly = source.IsReadOnly;
        }

        /// <summary>
        /// True for an item that the user may not change.
        /// </summary>
        public bool UOO
        {
            get => IsReadOnly;
            set => IsReadOnly = value;
        }

        /// <summary>
        /// <paramref name="user"/> starts to follow the changes of this item.
        /// </summary>
        public void DNS(object user, EventHandler handler) => AddDependant(user, handler);

        /// <summary>
        /// <paramref name="user"/> stops following the changes of this item.
        /// </summary>
        public void UNS(object user, EventHandler handler) => RemoveDependant(user, handler);
    }
}
