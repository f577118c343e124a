using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    // One message of a status: its severity, its text and the fixes it offers.
    public class WXL
    {
        public static readonly TranslatableString0Parameters DPN = "The mesh has errors.";
        public static readonly TranslatableString1Parameter NPN = "{0} could not be calculated.";
        public static readonly TranslatableString0Parameters GPN = "The cutter cannot cut the tooth slot: the slot is too narrow for the cutter radius.";
        public static readonly TranslatableString2Parameters KPN = "{0} must not be greater than {1}.";
        public static readonly TranslatableString1Parameter ZIN = "The calculation failed: {0}";
        public static readonly TranslatableString0Parameters HPN = "The calculation was aborted by the user.";
        public static readonly TranslatableString0Parameters TPN = "The results are not valid.";
        public static readonly TranslatableString0Parameters MPN = "The results have not been calculated.";
        public static readonly TranslatableString0Parameters MicroGeometryNotNeededForManufacturingMode = "Micro geometry is not needed in manufacturing mode.";

        public WXL(StatusItemSeverity severity, ITranslatableString0Parameters message)
        {
            Severity = severity;
            WBRG = message;
        }

        public StatusItemSeverity Severity { get; }

        // The message text.
        public ITranslatableString0Parameters WBRG { get; set; }

        // The part of the design that the message is about.
        public string IBRG { get; set; }

        // The fixes that the message offers.
        public Func<IEnumerable<SPV>> Fixes { get; set; }

        public Func<IEnumerable<SPV>> YBRG { get => Fixes; set => Fixes = value; }

        public Func<IEnumerable<SPV>> getSuggestions { get => Fixes; set => Fixes = value; }

        public IEnumerable<SPV> HZRG => Fixes?.Invoke() ?? Enumerable.Empty<AOV>();

        public bool UZRG => HZRG.Any();

        // Set once the first fix has been applied.
        public bool MZRG { get; private set; }

        // Offers one more fix, made by TT when the fixes are asked for.
        public void BBRG(Func<SPV> TT)
        {
            Func<IEnumerable<SPV>> earlier = Fixes;
            Fixes = () => (earlier?.Invoke() ?? Enumerable.Empty<SPV>()).Concat(new[] { TT() });
        }

        public void DZRG(IEnumerable<AOV> fixes)
        {
            AOV[] offered = fixes.ToArray();
            Fixes = () => offered;
        }

        // Shows the message in the trace log.
        public void VBRG()
        {
            string text = ToString();
            if (Severity == StatusItemSeverity.Error) Trace.TraceError(text);
            else if (Severity == StatusItemSeverity.Warning) Trace.TraceWarning(text);
            else Trace.TraceInformation(text);
        }

        public void EZRG()
        {
            if (HZRG.FirstOrDefault() is AOV fix)
            {
                fix.Perform();
                MZRG = true;
            }
        }

        public override string ToString() => string.IsNullOrEmpty(IBRG) ? WBRG?.Format() : IBRG + ": " + WBRG?.Format();
    }
}
