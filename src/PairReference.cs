namespace CALLEMEX
{
    // One gear of a gear pair, as the pair's detail properties name it.
    public sealed class PairReference
    {
        public PairReference(string nameDesignation)
        {
            NameDesignation = nameDesignation;
        }

        public string NameDesignation { get; }
    }
}
