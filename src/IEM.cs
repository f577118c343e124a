namespace CALLEMEX
{
    // The measured data of a flank of a gear.
    public sealed class IEM
    {
        public IEM(TKG gear)
        {
            RIV = gear;
        }

        public TKG RIV { get; }
    }
}
