/*
 * Adds a receiver's CallBack to an EventHandler chain at most once, or takes it off. A
 * ConditionalWeakTable keeps one handler per receiver, so Remove finds the same delegate and the
 * entry goes with the receiver.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CALLEMEX
{
    public static class CallBacks
    {
        private static readonly ConditionalWeakTable<ZSO, EventHandler> handlers = new ConditionalWeakTable<ZSO, EventHandler>();

        private static EventHandler handlerOf(ZSO receiver) =>
            handlers.GetValue(receiver, r => (sender, e) => r.CallBack(sender));

        public static EventHandler Combine(EventHandler changed, ZSO receiver)
        {
            EventHandler handler = handlerOf(receiver);
            // A null chain simply takes the handler.
            return changed != null && changed.GetInvocationList().Contains(handler) ? changed : changed + handler;
        }

        public static EventHandler Remove(EventHandler changed, ZSO receiver) => changed - handlerOf(receiver);

        public static EventHandler GetInvocationListWithNoDuplicates(this EventHandler changed, ZSO receiver) => Combine(changed, receiver);

        public static EventHandler RemoveFromInvocationList(this EventHandler changed, ZSO receiver) => Remove(changed, receiver);
    }
}
