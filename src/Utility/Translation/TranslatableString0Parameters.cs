/*
 * Format, ToString and SFIT all return the text unchanged, and a string converts implicitly into
 * this type, so a plain string can be passed wherever one is wanted; a null string gives a null
 * text.
 */
namespace CALLEMEX.Utility.Translation
{
    /// <summary>
    /// A message shown to the user, without parameters.
    /// </summary>
    public class TranslatableString0Parameters : ITranslatableString0Parameters
    {
        public TranslatableString0Parameters(string text)
        {
            TranslatableString = text;
        }

        public string TranslatableString { get; }

        public string SFIT => TranslatableString;

        public string Format() => TranslatableString;

        public override string ToString() => TranslatableString;

        public static implicit operator TranslatableString0Parameters(string text) => new TranslatableString0Parameters(text);
    }
}
