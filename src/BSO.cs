/*
 * Wraps an EventHandler and converts implicitly both ways, with a null BSO giving a null handler.
 * TT and DT add or remove a ZSO receiver through CallBacks.
 */
using System;

namespace CALLEMEX
{
    public sealed class BSO
    {
        public EventHandler Handler { get; set; }

        public static implicit operator EventHandler(BSO changed) => changed?.Handler;

        public static implicit operator BSO(EventHandler handler) => new BSO { Handler = handler };

        public static EventHandler TT(EventHandler changed, ZSO receiver) => CallBacks.Combine(changed, receiver);

        public static EventHandler DT(EventHandler changed, ZSO receiver) => CallBacks.Remove(changed, receiver);
    }
}
