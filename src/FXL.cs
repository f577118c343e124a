/*
 * Builds a WXL from a translatable message through either of two methods, one of which also takes
 * a severity.
 */
using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    public interface FXL
    {
        WXL HVY(StatusItemSeverity severity, ITranslatableString0Parameters message);

        WXL ET(ITranslatableString0Parameters message);
    }
}
