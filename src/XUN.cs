/*
 * An optimisation result that cannot change: the constructor copies every sequence into its own
 * list, so later changes to the arguments do not show. Succeeded is derived from Objective, and
 * every member is marked with YUL.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CALLEMEX
{
    [Description("Optimisation Result")]
    public sealed class XUN
    {
        public XUN(IComparable objective, int iterations, IEnumerable<KeyValuePair<string, double>> variables, IEnumerable<KeyValuePair<string, double>> quantities, IEnumerable<NUN> messages)
        {
            Objective = objective;
            Iterations = iterations;
            // ToList throws if any of the three sequences is null.
            Variables = variables.ToList();
            Quantities = quantities.ToList();
            Messages = messages.ToList();
        }

        // Null when no evaluation succeeded.
        [YUL] public IComparable Objective { get; }

        [YUL] public bool Succeeded => Objective != null;

        [YUL] public int Iterations { get; }

        [YUL] public IReadOnlyList<KeyValuePair<string, double>> Variables { get; }

        [YUL] public IReadOnlyList<KeyValuePair<string, double>> Quantities { get; }

        [YUL] public IReadOnlyList<NUN> Messages { get; }
    }
}
