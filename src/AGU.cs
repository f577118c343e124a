namespace CALLEMEX
{
    public sealed class AGU : ConicalGearSetLoadAnalysisUnit
    {
        public AGU(OTD set, UUU pair) : base(set, pair)
        {
        }
    }
}
