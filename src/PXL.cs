/*
 * Extension methods on FXL that add status items of a chosen severity, either from a message or
 * from a property check. Every message path funnels into RT, which formats any parameters at once
 * into a parameterless translatable string before passing it to HVY, so HVY only ever receives
 * zero-parameter messages. Property checks go through ISV objects built from the status, the
 * owner, a property expression and a severity, and UT combines one such check with a stop flag.
 */
using System;
using System.Linq.Expressions;
using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    // Adds messages and property checks to a status: ET errors, JT warnings, QT notes.
    public static class PXL
    {
        /// <summary>
        /// The only overload that passes the caller's message to HVY as it is.
        /// </summary>
        public static WXL RT(this FXL status, StatusItemSeverity severity, ITranslatableString0Parameters message) => status.HVY(severity, message);

        /// <summary>
        /// The parameter is substituted now, when the item is added, and the result is wrapped so
        /// that it carries no further parameters.
        /// </summary>
        public static WXL RT(this FXL status, StatusItemSeverity severity, ITranslatableString1Parameter message, object parameter) =>
            status.HVY(severity, new TranslatableString0Parameters(message.Format(parameter)));

        public static WXL RT(this FXL status, StatusItemSeverity severity, ITranslatableString2Parameters message, object parameter0, object parameter1) =>
            status.HVY(severity, new TranslatableString0Parameters(message.Format(parameter0, parameter1)));

        public static WXL RT(this FXL status, StatusItemSeverity severity, ITranslatableString3Parameters message, object parameter0, object parameter1, object parameter2) =>
            status.HVY(severity, new TranslatableString0Parameters(message.Format(parameter0, parameter1, parameter2)));

        /// <summary>
        /// ET, JT and QT differ only in the severity they pass on: Error, Warning and Information.
        /// </summary>
        public static WXL ET(this FXL status, ITranslatableString0Parameters message) => RT(status, StatusItemSeverity.Error, message);
        public static WXL ET(this FXL status, ITranslatableString1Parameter message, object parameter) => RT(status, StatusItemSeverity.Error, message, parameter);
        public static WXL ET(this FXL status, ITranslatableString2Parameters message, object parameter0, object parameter1) => RT(status, StatusItemSeverity.Error, message, parameter0, parameter1);
        public static WXL ET(this FXL status, ITranslatableString3Parameters message, object parameter0, object parameter1, object parameter2) => RT(status, StatusItemSeverity.Error, message, parameter0, parameter1, parameter2);

        public static WXL JT(this FXL status, ITranslatableString0Parameters message) => RT(status, StatusItemSeverity.Warning, message);
        public static WXL JT(this FXL status, ITranslatableString1Parameter message, object parameter) => RT(status, StatusItemSeverity.Warning, message, parameter);
        public static WXL JT(this FXL status, ITranslatableString2Parameters message, object parameter0, object parameter1) => RT(status, StatusItemSeverity.Warning, message, parameter0, parameter1);
        public static WXL JT(this FXL status, ITranslatableString3Parameters message, object parameter0, object parameter1, object parameter2) => RT(status, StatusItemSeverity.Warning, message, parameter0, parameter1, parameter2);

        public static WXL QT(this FXL status, ITranslatableString0Parameters message) => RT(status, StatusItemSeverity.Information, message);
        public static WXL QT(this FXL status, ITranslatableString1Parameter message, object parameter) => RT(status, StatusItemSeverity.Information, message, parameter);
        public static WXL QT(this FXL status, ITranslatableString2Parameters message, object parameter0, object parameter1) => RT(status, StatusItemSeverity.Information, message, parameter0, parameter1);
        public static WXL QT(this FXL status, ITranslatableString3Parameters message, object parameter0, object parameter1, object parameter2) => RT(status, StatusItemSeverity.Information, message, parameter0, parameter1, parameter2);

        /// <summary>
        /// Identical to JT with three parameters, so the item is always a warning.
        /// </summary>
        public static WXL WarningFormat(this FXL status, ITranslatableString3Parameters message, object parameter0, object parameter1, object parameter2) => JT(status, message, parameter0, parameter1, parameter2);

        // Records that the last run ended with this note.
        public static WXL SetLastExecuted(this FXL status, ITranslatableString0Parameters message) => QT(status, message);

        // Checks on a property of an object: P reports errors, TT warnings, GT notes.
        public static ISV<T, V> P<T, V>(this FXL status, T owner, Expression<Func<T, V>> property) => new ISV<T, V>(status, owner, property, StatusItemSeverity.Error);

        public static ISV<T, V> TT<T, V>(this FXL status, T owner, Expression<Func<T, V>> property) => new ISV<T, V>(status, owner, property, StatusItemSeverity.Warning);

        public static ISV<T, V> GT<T, V>(this FXL status, T owner, Expression<Func<T, V>> property) => new ISV<T, V>(status, owner, property, StatusItemSeverity.Information);

        // Range check of a property: an error when asked, else a warning; false when the value is out of range and stopOnFailure is set.
        public static bool UT<T>(this FXL status, T owner, Expression<Func<T, double>> property, double minimum, double maximum, bool asError, bool stopOnFailure)
        {
            // The chosen severity decides whether a failed range check is recorded as an error or
            // as a warning.
            ISV<T, double> check = asError ? P(status, owner, property) : TT(status, owner, property);
            // BT runs before the && is decided, so the range check is always made even when
            // stopOnFailure is false; with stopOnFailure false the result is always true, and with
            // it true the result is the negation of BT's.
            return !(check.BT(minimum, maximum) && stopOnFailure);
        }
    }
}
