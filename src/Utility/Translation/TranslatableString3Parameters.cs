namespace CALLEMEX.Utility.Translation
{
    /// <summary>
    /// A message shown to the user with three parameters, written {0}, {1} and {2} in the text.
    /// </summary>
    public class TranslatableString3Parameters : ITranslatableString3Parameters
    {
        public TranslatableString3Parameters(string text)
        {
            TranslatableString = text;
        }

        public string TranslatableString { get; }

        public string Format(object parameter0, object parameter1, object parameter2) => string.Format(TranslatableString, parameter0, parameter1, parameter2);

        public override string ToString() => TranslatableString;

        public static implicit operator TranslatableString3Parameters(string text) => new TranslatableString3Parameters(text);
    }
}
