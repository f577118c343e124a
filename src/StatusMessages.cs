using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Adds messages to a status: an error stops the object from being used, a message warns.
    /// </summary>
    public static class StatusMessages
    {
        public static WXL AddError(HAL status, ITranslatableString0Parameters message)
        {
            return status.HVY(StatusItemSeverity.Error, message);
        }

        public static WXL AddError(HAL status, TranslatableString2Parameters message, object parameter0, object parameter1)
        {
            return status.HVY(StatusItemSeverity.Error, message.With(parameter0, parameter1));
        }

        public static WXL AddMessage(HAL status, ITranslatableString1Parameter message, object parameter)
        {
            return status.HVY(StatusItemSeverity.Warning, new TranslatableString0Parameters(message.Format(parameter)));
        }
    }
}
