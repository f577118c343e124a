/*
 * Collects report items for a host type under a title: LHRG makes a CustomTable keyed by the
 * host's full type name and records it, AddIndicatorWhenTrue records a condition-and-text pair,
 * and KZQG and CreateOwnerOpen hand back a new GGL without recording it.
 */
using System;
using System.Collections.Generic;
using CALLEMEX.Utility.Report;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    public class SWV
    {
        private readonly List<object> items = new List<object>();

        public SWV(Type hostType, string title, bool showTitle)
        {
            HostType = hostType;
            Title = title;
            ShowTitle = showTitle;
        }

        public Type HostType { get; }

        public string Title { get; }

        public bool ShowTitle { get; }

        public GGL<T> KZQG<T>() => new GGL<T>();

        public GGL<T> CreateOwnerOpen<T>() => new GGL<T>();

        public CustomTable LHRG(TranslatableString0Parameters title)
        {
            var table = new CustomTable(HostType.FullName, this as IReport) { Title = title };
            items.Add(table);
            return table;
        }

        public void AddIndicatorWhenTrue<TValue>(GGL<TValue> condition, string text)
        {
            items.Add(Tuple.Create(condition, text));
        }
    }
}
