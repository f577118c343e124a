using System;
using System.Linq;

namespace CALLEMEX
{
    public class DesignValidityStatus : ValidityStatus
    {
        /// <summary>
        /// Runs the checks on this status in turn, stopping as <see cref="HAL.LSRG"/> does.
        /// </summary>
        public void RunChecks(bool stopOnFirstError, bool stopOnFirstErrorOrWarning, params Func<ValidityStatus, bool>[] checks) =>
            LSRG(stopOnFirstError, stopOnFirstErrorOrWarning, checks.Select(check => new Func<FXL, bool>(_ => check(this))).ToArray());
    }
}
