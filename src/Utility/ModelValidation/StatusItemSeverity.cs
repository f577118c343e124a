/*
 * Severity levels; Note and Notice equal Information, and NormalWarning equals Warning.
 */
namespace CALLEMEX.Utility.ModelValidation
{
    public enum StatusItemSeverity
    {
        Information,
        Note = Information,
        Notice = Information,
        Alert,
        Warning,
        NormalWarning = Warning,
        Error
    }
}
