namespace CALLEMEX
{
    /// <summary>
    /// The record of a change to an object, which can be undone and done again.
    /// </summary>
    public abstract class DOV
    {
        /// <summary>
        /// Undoes the change on the given object.
        /// </summary>
        public abstract void VOO(object obj);

        /// <summary>
        /// Does the change again on the given object.
        /// </summary>
        public abstract void LOO(object obj);
    }
}
