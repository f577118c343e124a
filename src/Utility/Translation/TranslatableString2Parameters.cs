/*
 * Format fills {0} and {1} through string.Format, so a literal brace must be doubled and a {2}
 * throws FormatException. With fills the text now and wraps it as a fixed
 * TranslatableString0Parameters, e.g. "{0} of {1}" with 3 and 5 gives "3 of 5".
 */
namespace CALLEMEX.Utility.Translation
{
    /// <summary>
    /// A message shown to the user with two parameters, written {0} and {1} in the text.
    /// </summary>
    public class TranslatableString2Parameters : ITranslatableString2Parameters
    {
        public TranslatableString2Parameters(string text)
        {
            TranslatableString = text;
        }

        public string TranslatableString { get; }

        public string Format(object parameter0, object parameter1) => string.Format(TranslatableString, parameter0, parameter1);

        public ITranslatableString0Parameters With(object parameter0, object parameter1) => new TranslatableString0Parameters(Format(parameter0, parameter1));

        public override string ToString() => TranslatableString;

        public static implicit operator TranslatableString2Parameters(string text) => new TranslatableString2Parameters(text);
    }
}
