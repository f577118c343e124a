using System;

namespace CALLEMEX
{
    /// <summary>
    /// A database item that other objects use and follow the changes of.
    /// </summary>
    public abstract class WGW : XTW<YGW>
    {
        protected WGW()
        {
        }

        protected WGW(WGW source) : base(source)
        {
            UOO = source.UOO;
        }

        public bool UOO { get; set; }

        /// <summary>
        /// <paramref name="user"/> starts to follow the changes of this item.
        /// </summary>
        public void DNS(object user, EventHandler handler) => Changed += handler;

        /// <summary>
        /// <paramref name="user"/> stops following the changes of this item.
        /// </summary>
        public void UNS(object user, EventHandler handler) => Changed -= handler;
    }
}
