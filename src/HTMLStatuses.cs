using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    // The status of an object as it is written to HTML; its messages are warnings.
    public class HTMLStatuses : HAL
    {
        public WXL Add(ITranslatableString0Parameters message) => AddWarning(message);

        public WXL Add(TranslatableString3Parameters message, object parameter0, object parameter1, object parameter2) =>
            AddWarning(new TranslatableString0Parameters(message.Format(parameter0, parameter1, parameter2)));
    }
}
