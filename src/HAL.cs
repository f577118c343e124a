using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// The status of an object: the messages found by its checks, each with a severity, under the
    /// name of the object it reports on.
    /// </summary>
    public class HAL : FXL
    {
        private readonly List<WXL> items = new List<WXL>();

        public HAL()
        {
        }

        public HAL(string name)
        {
            ETQ = name;
        }

        /// <summary>
        /// The name of the object that the status reports on.
        /// </summary>
        public string ETQ { get; set; }

        /// <summary>
        /// The action that shows the object that the status reports on.
        /// </summary>
        public AOV KZRG { get; set; }

        public IEnumerable<WXL> SZRG => ItemsOf(StatusItemSeverity.Error);

        public IEnumerable<WXL> GSRG => ItemsOf(StatusItemSeverity.Warning);

        public bool EHGT => SZRG.Any();

        public bool HZRT => GSRG.Any();

        public bool ZBRT => EHGT || HZRT;

        public bool OPL => items.Count == 0;

        public int TSRG => items.Count;

        public IEnumerable<WXL> Errors => SZRG;

        public IEnumerable<WXL> BZRG => SZRG;

        public IEnumerable<WXL> Warnings => GSRG;

        public bool HasErrors => EHGT;

        public bool HasError => EHGT;

        public bool HasWarnings => HZRT;

        public bool HasErrorsOrWarnings => ZBRT;

        public bool HasWarning => HasWarnings;

        public bool Okay => OPL;

        public bool HasOK => OPL;

        public WXL HVY(StatusItemSeverity severity, ITranslatableString0Parameters message)
        {
            var item = new WXL(severity, message);
            items.Add(item);
            return item;
        }

        /// <summary>
        /// Takes in the messages of another status, e.g. of a part of the object.
        /// </summary>
        public void FZRG(HAL other)
        {
            if (other != null && other != this)
            {
                items.AddRange(other.items);
            }
        }

        public void JSRG(HAL other) => FZRG(other);

        public void Add(HAL other) => FZRG(other);

        public void Include(HAL other) => FZRG(other);

        // Takes in one message of another status.
        public void AddNarrower(WXL item) => items.Add(item);

        /// <summary>
        /// The errors and warnings of this status, to be taken into the status of an owner.
        /// </summary>
        public HAL AZRG()
        {
            var summary = new HAL(ETQ);
            summary.items.AddRange(items.Where(i => i.Severity == StatusItemSeverity.Error || i.Severity == StatusItemSeverity.Warning));
            return summary;
        }

        public HAL HKL() { var copy = new HAL(ETQ); copy.FZRG(this); return copy; }

        public void Update(HAL other) => FZRG(other);

        public WXL ET(ITranslatableString0Parameters message) => HVY(StatusItemSeverity.Error, message);

        public WXL ET(ITranslatableString1Parameter message, object parameter) => ET(new TranslatableString0Parameters(message.Format(parameter)));

        public WXL AddWarning(ITranslatableString0Parameters message) => HVY(StatusItemSeverity.Warning, message);

        public WXL AddWarning(ITranslatableString1Parameter message, object parameter) => AddWarning(new TranslatableString0Parameters(message.Format(parameter)));

        public WXL AddError(ITranslatableString0Parameters message) => ET(message);

        public WXL Add(TranslatableString5Parameters message, object p0, object p1, object p2, object p3, object p4) => AddWarning(new TranslatableString0Parameters(message.Format(p0, p1, p2, p3, p4)));

        public WXL AddInfo(ITranslatableString0Parameters message) => HVY(StatusItemSeverity.Information, message);

        public WXL AddInfo(ITranslatableString1Parameter message, object parameter) => AddInfo(new TranslatableString0Parameters(message.Format(parameter)));

        public void QSRG(Exception exception)
        {
            ET(new TranslatableString0Parameters(exception.Message));
        }

        /// <summary>
        /// An object whose feature is not licensed reports an error.
        /// </summary>
        public void CZRG(UVL feature, string message)
        {
            if (!WOL.CT(feature))
            {
                ET(new TranslatableString0Parameters(message ?? WOL.FT(feature)));
            }
        }

        /// <summary>
        /// Runs the checks in turn, stopping after the first that leaves an error (or a warning)
        /// when asked to.
        /// </summary>
        public void LSRG(bool stopOnFirstError, bool stopOnFirstErrorOrWarning, params Func<FXL, bool>[] checks)
        {
            foreach (Func<FXL, bool> check in checks)
            {
                check(this);
                if ((stopOnFirstError && EHGT) || (stopOnFirstErrorOrWarning && ZBRT))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The messages as a report table, each message across the given number of columns after
        /// its severity, under a title row when a title is given.
        /// </summary>
        public PRE QRB(string title = "", int columns = 1)
        {
            var table = new PRE();
            if (!string.IsNullOrEmpty(title))
            {
                table.AXPT(title, columns + 1);
            }
            foreach (WXL item in items.OrderByDescending(i => i.Severity))
            {
                table.ONB(item.Severity, new WRE(item, columns));
            }
            return table;
        }

        /// <summary>
        /// The messages of one severity as text, after the name of the object when asked for.
        /// </summary>
        public string WOY(StatusItemSeverity severity, bool withName)
        {
            string messages = string.Join(" ", ItemsOf(severity));
            return withName && !string.IsNullOrEmpty(ETQ) ? ETQ + ": " + messages : messages;
        }

        public string ConvertToHtmlReport() => QRB(ETQ).JCPT;

        public override string ToString()
        {
            return string.Join(Environment.NewLine, items.Select(i => i.Severity + ": " + i));
        }

        private IEnumerable<WXL> ItemsOf(StatusItemSeverity severity) => items.Where(i => i.Severity == severity);
    }
}
