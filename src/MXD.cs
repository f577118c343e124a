/*
 * Holds two lists of UZP values for a total modification calculation, exposed through ZYET and
 * SYET; both stay null until assigned, and each setter stores the given list reference without
 * raising a change notification.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Process Total Modification Calculation")]
    public sealed class MXD : HDV
    {
        private List<UZP> _firstModifications;
        private List<UZP> _secondModifications;

        public MXD()
        {
        }

        public List<UZP> ZYET
        {
            get => _firstModifications;
            set => _firstModifications = value;
        }

        public List<UZP> SYET
        {
            get => _secondModifications;
            set => _secondModifications = value;
        }

        public override string Name => "Process Total Modification";
    }
}
