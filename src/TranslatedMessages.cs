using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Adds messages, with their parameters filled in, to message lists.
    /// </summary>
    public static class TranslatedMessages
    {
        public static void Add(MessageList P, TranslatableString1Parameter TT, object GT) => P.Add(TT.Format(GT));
    }
}
