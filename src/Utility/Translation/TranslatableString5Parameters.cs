namespace CALLEMEX.Utility.Translation
{
    /// <summary>
    /// A message shown to the user with five parameters, written {0} to {4} in the text.
    /// </summary>
    public class TranslatableString5Parameters
    {
        public TranslatableString5Parameters(string text)
        {
            TranslatableString = text;
        }

        public string TranslatableString { get; }

        public string Format(object parameter0, object parameter1, object parameter2, object parameter3, object parameter4) =>
            string.Format(TranslatableString, parameter0, parameter1, parameter2, parameter3, parameter4);

        public override string ToString() => TranslatableString;

        public static implicit operator TranslatableString5Parameters(string text) => new TranslatableString5Parameters(text);
    }
}
