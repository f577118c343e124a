using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    public static class ValidationReporter
    {
        // Adds the message, filled in with the arguments, to the status at the given severity.
        public static void ReportFailure(HAL status, StatusItemSeverity severity, string message, params object[] arguments)
        {
            status.HVY(severity, new TranslatableString0Parameters(string.Format(message, arguments)));
        }
    }
}
