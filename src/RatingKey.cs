using System.Linq;

namespace CALLEMEX
{
    // What a cached rating was made for: equal when all its parts are equal.
    public sealed class RatingKey
    {
        private readonly object[] parts;

        public RatingKey(params object[] parts)
        {
            this.parts = parts;
        }

        public override bool Equals(object obj) => obj is RatingKey other && parts.SequenceEqual(other.parts);

        public override int GetHashCode() => parts.Aggregate(17, (hash, part) => hash * 31 + (part?.GetHashCode() ?? 0));
    }
}
