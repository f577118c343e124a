using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// The status object under the name that the manufacturing and bevel design classes use.
    /// </summary>
    public class Status : HAL
    {
        public void AddStatus(HAL other) => FZRG(other);

        public void StatusChangedEvent(HAL other) => FZRG(other);

        // Records the message, if any, at the given severity.
        public void SetStatus(StatusItemSeverity severity, ITranslatableString0Parameters message)
        {
            if (message != null) HVY(severity, message);
        }

        public WXL AddInvalid(ITranslatableString0Parameters message) => ET(message);

        public WXL AddInvalid(ITranslatableString1Parameter message, object parameter) => ET(message, parameter);
    }
}
