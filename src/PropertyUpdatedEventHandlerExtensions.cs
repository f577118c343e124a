/*
 * Extension methods that raise an event's handlers, doing nothing when none are attached, so
 * callers need no null check.
 */
namespace CALLEMEX
{
    public static class PropertyUpdatedEventHandlerExtensions
    {
        // Tells the handlers, if any, that the sender's properties were updated.
        public static void Raise(this PropertyUpdatedEventHandler handler, object sender, PropertyUpdatedEventArgs e) => handler?.Invoke(sender, e);

        /// <summary>
        /// Same as Raise, so either name may be used.
        /// </summary>
        public static void OnNotify(this PropertyUpdatedEventHandler handler, object sender, PropertyUpdatedEventArgs e) => Raise(handler, sender, e);

        /// <summary>
        /// Handlers receive EventArgs.Empty, never a null argument.
        /// </summary>
        public static void Raise(this System.EventHandler handler, object sender) => handler?.Invoke(sender, System.EventArgs.Empty);
    }
}
