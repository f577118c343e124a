/*
 * An accuracy type paired with a list of contact ratios, copied once at construction, whose
 * smallest value Minimum reports.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CALLEMEX
{
    [Description("Shaving Accuracy Level")]
    public sealed class WND
    {
        public enum AccuracyType
        {
            ISO6,
            ISO7
        }

        public WND(AccuracyType type, IEnumerable<double> levels)
        {
            Type = type;
            Levels = levels.ToList();
        }

        [SFL("Accuracy Type")]
        public AccuracyType Type { get; }

        [SFL("Contact Ratios")]
        public IReadOnlyList<double> Levels { get; }

        [SFL("Minimum Contact Ratio")]
        public double Minimum => Levels.Count == 0 ? double.NaN : Levels.Min();
    }
}
