namespace CALLEMEX
{
    /// <summary>
    /// Specified triple-indexing machine settings: the settings are the user's, nothing is calculated.
    /// </summary>
    public sealed class STD : KUD
    {
        public STD(RNU input, HNU output)
            : base(input, output) { }

        /// <summary>
        /// Computes nothing; the settings keep the values they were given.
        /// </summary>
        public override void QT() { }
    }
}
