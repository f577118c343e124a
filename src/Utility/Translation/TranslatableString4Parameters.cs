namespace CALLEMEX.Utility.Translation
{
    /// <summary>
    /// A message shown to the user with four parameters, written {0} to {3} in the text.
    /// </summary>
    public class TranslatableString4Parameters
    {
        public TranslatableString4Parameters(string text)
        {
            TranslatableString = text;
        }

        public string TranslatableString { get; }

        public string Format(object parameter0, object parameter1, object parameter2, object parameter3) =>
            string.Format(TranslatableString, parameter0, parameter1, parameter2, parameter3);

        public override string ToString() => TranslatableString;

        public static implicit operator TranslatableString4Parameters(string text) => new TranslatableString4Parameters(text);
    }
}
