/*
 * Rewires change notification when a child reference held in an owner's field is swapped: P stores
 * the new value and moves the handler from the old child's Changed to the new one's. Change finds
 * Changed by reflection, first as an event, else as a delegate-typed property or field, converting
 * the EventHandler to that member's delegate type. The ZSO overload reuses one handler per
 * receiver, so a later detach removes exactly what was attached.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CALLEMEX
{
    // Replaces a child object held in a field, moving the owner's handler from the Changed
    // notification of the old child to that of the new one.
    public static class SSO
    {
        /// <summary>
        /// Weak keys let a receiver be collected while its handler is reused; Delegate.Remove
        /// matches on target and method, and a fresh lambda per call would carry a new closure
        /// target that never matches.
        /// </summary>
        private static readonly ConditionalWeakTable<ZSO, EventHandler> receiverHandlers = new ConditionalWeakTable<ZSO, EventHandler>();

        public static void P<T>(T value, ref T field, EventHandler handler)
        {
            // Same reference: nothing is detached or reattached, so the handler is never
            // subscribed twice.
            if (ReferenceEquals(field, value)) return;
            if (field != null) Detach(field, handler);
            field = value;
            if (value != null) Attach(value, handler);
        }

        public static void P<T>(T value, ref T field, ZSO receiver) =>
            P(value, ref field, receiverHandlers.GetValue(receiver, r => new EventHandler((sender, e) => r.CallBack(sender))));

        private static void Attach(object child, EventHandler handler) => Change(child, handler, true);

        private static void Detach(object child, EventHandler handler) => Change(child, handler, false);

        private static void Change(object child, EventHandler handler, bool add)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            Type type = child.GetType();
            EventInfo changedEvent = type.GetEvent("Changed", flags);
            if (changedEvent != null)
            {
                Delegate converted = Convert(handler, changedEvent.EventHandlerType);
                MethodInfo accessor = add ? changedEvent.GetAddMethod(true) : changedEvent.GetRemoveMethod(true);
                accessor.Invoke(child, new object[] { converted });
                return;
            }
            PropertyInfo property = type.GetProperty("Changed", flags);
            FieldInfo field = property == null ? type.GetField("Changed", flags) : null;
            Type delegateType = property?.PropertyType ?? field?.FieldType;
            // A child with no delegate-typed Changed member is still stored but silently left
            // unsubscribed.
            if (delegateType == null || !typeof(Delegate).IsAssignableFrom(delegateType)) return;
            Delegate current = (Delegate)(property != null ? property.GetValue(child) : field.GetValue(child));
            Delegate handlerOfType = Convert(handler, delegateType);
            Delegate updated = add ? Delegate.Combine(current, handlerOfType) : Delegate.Remove(current, handlerOfType);
            if (property != null) property.SetValue(child, updated);
            else field.SetValue(child, updated);
        }

        private static Delegate Convert(EventHandler handler, Type delegateType) =>
            delegateType == typeof(EventHandler) ? handler : Delegate.CreateDelegate(delegateType, handler.Target, handler.Method);
    }
}
