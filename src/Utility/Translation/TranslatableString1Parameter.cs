namespace CALLEMEX.Utility.Translation
{
    /// <summary>
    /// A message shown to the user with one parameter, written {0} in the text.
    /// </summary>
    public class TranslatableString1Parameter : ITranslatableString1Parameter
    {
        public TranslatableString1Parameter(string text)
        {
            TranslatableString = text;
        }

        public string TranslatableString { get; }

        public string Format(object parameter) => string.Format(TranslatableString, parameter);

        public override string ToString() => TranslatableString;

        public static implicit operator TranslatableString1Parameter(string text) => new TranslatableString1Parameter(text);
    }
}
