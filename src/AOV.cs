namespace CALLEMEX
{
    /// <summary>
    /// An action that puts right a problem that a status reports, e.g. a suggested value for a
    /// property.
    /// </summary>
    public abstract class AOV : SPV
    {
        /// <summary>
        /// No further action.
        /// </summary>
        public static AOV EM { get; } = new IOV();

        /// <summary>
        /// Set when the action is offered to the user only and not applied automatically.
        /// </summary>
        public bool WXY { get; set; }

        public abstract void Perform();
    }
}
