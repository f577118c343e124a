namespace CALLEMEX
{
    // The ratings cached for the whole program.
    public sealed class RatingCache : CachedItemManager<RatingKey, CachedRating>
    {
        public static RatingCache Instance { get; } = new RatingCache();
    }
}
