namespace CALLEMEX
{
    // Whether a limit may go on the first and on the second surface of a measurement.
    public readonly struct FNP
    {
        private FNP(bool first, bool second)
        {
            First = first;
            Second = second;
        }

        public static FNP JT(bool first, bool second) => new FNP(first, second);

        public bool First { get; }

        public bool Second { get; }

        // Neither surface may take the limit, so no explicit result is possible.
        public bool MT => !First && !Second;

        // The checks failed on both surfaces.
        public bool GT => !First && !Second;

        // At least one surface may take the limit.
        public bool QT => First || Second;

        // Both surfaces may take the limit, so the sides are compared.
        public bool DT => First && Second;

        public bool UT => Second;
    }
}
