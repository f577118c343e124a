using System;

namespace CALLEMEX
{
    /// <summary>
    /// The status that a design component's checks fill: the messages under the component's name,
    /// with the command that shows the component.
    /// </summary>
    public class ValidityStatus : HAL
    {
        public ValidityStatus()
        {
        }

        public ValidityStatus(string name)
            : base(name)
        {
        }

        public string ReportName
        {
            get => ETQ;
            set => ETQ = value;
        }

        public AOV Information
        {
            get => KZRG;
            set => KZRG = value;
        }

        /// <summary>
        /// Runs the checks in turn, stopping after the first that leaves an error (or a warning)
        /// when asked to.
        /// </summary>
        public void RunChecks(bool stopOnFirstError, bool stopOnFirstErrorOrWarning, params Func<ValidityStatus, bool>[] checks)
        {
            foreach (Func<ValidityStatus, bool> check in checks)
            {
                check(this);
                if ((stopOnFirstError && HasErrors) || (stopOnFirstErrorOrWarning && HasErrorsOrWarnings))
                {
                    return;
                }
            }
        }
    }
}
