/*
 * One handler per receiver sits in a ConditionalWeakTable, so Remove matches what Add put on. Add
 * has no duplicate check: adding twice subscribes twice, and each Remove takes off one.
 */
using System;
using System.Runtime.CompilerServices;

namespace CALLEMEX
{
    // Adds a receiver's CallBack to a change notification, or takes it off again.
    public static class CallbackSubscriptions
    {
        private static readonly ConditionalWeakTable<ZSO, EventHandler> handlers = new ConditionalWeakTable<ZSO, EventHandler>();

        private static EventHandler HandlerFor(ZSO receiver) =>
            handlers.GetValue(receiver, r => (sender, e) => r.CallBack(sender));

        public static EventHandler Add(EventHandler changed, ZSO receiver) => (EventHandler)Delegate.Combine(changed, HandlerFor(receiver));

        public static EventHandler Remove(EventHandler changed, ZSO receiver) => (EventHandler)Delegate.Remove(changed, HandlerFor(receiver));
    }
}
