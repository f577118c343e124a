using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// Orders the options offered to put a status right by their label.
    /// </summary>
    public sealed class XLU : IComparer<AOV>
    {
        public int Compare(AOV x, AOV y) => string.Compare(Label(x), Label(y), StringComparison.CurrentCulture);

        private static string Label(AOV option) => option is FOV command ? command.Label : option?.ToString();
    }
}
