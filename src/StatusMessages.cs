using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Adds messages to a status: an error stops the object from being used, a message warns.
    /// </summary>
    public static class StatusMessages
    {
        public static WXL AddError(HAL status, ITranslatableString0Parameters message)
            => status.ET(message);

        public static WXL AddError(HAL status, TranslatableString2Parameters message, object parameter0, object parameter1)
            => status.ET(message, parameter0, parameter1);

        public static WXL AddMessage(HAL status, ITranslatableString1Parameter message, object parameter)
            => status.JT(message, parameter);
    }
}
