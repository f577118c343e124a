namespace CALLEMEX
{
    /// <summary>
    /// An item that can be copied and pasted over another of its kind, known by its key.
    /// </summary>
    public interface ICopyPasteable<TKey>
    {
        TKey Key { get; set; }

        bool IsIdentical(ICopyPasteable<TKey> other);

        void Paste(ICopyPasteable<TKey> source);

        ICopyPasteable<TKey> Copy();
    }
}
