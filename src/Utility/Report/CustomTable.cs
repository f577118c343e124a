/*
 * Builds a report table from an ordered list of rows and renders it to HTML once for each design
 * in DesignSelection. Each row is a value column added through BAY, a text row or a blank row. A
 * column keeps its value expression, which gives its title, and a compiled function that pulls its
 * values from whatever item the table is drawn for, so one table serves many designs. The item
 * type name and the FHUG option round-trip through XML attributes written by AddExtraXmlTo and
 * read by ReadAdditionalXml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX.Utility.Report
{
    public class CustomTable : IReportItem
    {
        /// <summary>
        /// Rows in the order they were added: a Column, a TextRow, or null for a blank row; HtmlFor
        /// tells them apart by type.
        /// </summary>
        private readonly List<object> rows = new List<object>();

        public CustomTable(string itemTypeName, IReport customReport)
        {
            ItemTypeName = itemTypeName;
            Report = customReport;
        }

        public string ItemTypeName { get; private set; }

        public IReport Report { get; }

        public TranslatableString0Parameters Title { get; set; }

        public TableOptions Options { get; } = new TableOptions();

        public object DocumentManager => Report;

        // The designs that the table reports on, each under its name.
        public Selection DesignSelection { get; } = new Selection();

        /// <summary>
        /// Named items in the order added; a name may occur more than once, since items sit in a
        /// list and are not keyed.
        /// </summary>
        public sealed class Selection
        {
            private readonly List<(string name, object item)> items = new List<(string name, object item)>();

            public void Add(string name, object item) => items.Add((name, item));

            public Selection GetSelection() => this;

            /// <summary>
            /// Keeps only items that are a T, in order, so null items and items of other types are
            /// left out.
            /// </summary>
            public List<(string name, T item)> GetItemsOfType<T>(TableReporter reporter) =>
                items.Where(entry => entry.item is T).Select(entry => (entry.name, (T)entry.item)).ToList();
        }

        public sealed class TableOptions
        {
            public bool FHUG { get; set; }
        }

        public sealed class Column
        {
            internal Column(ATL items, LambdaExpression value, int width)
            {
                Items = items;
                Value = value;
                Width = width;
            }

            public ATL Items { get; }

            public LambdaExpression Value { get; }

            public int Width { get; }

            public bool CDRG { get; set; }

            // The values of the column for a reported item.
            internal Func<object, IEnumerable<object>> ValuesFrom { get; set; }

            /// <summary>
            /// For a member body such as x =&gt; x.Mass this is the member's SFL Name if it has
            /// one, else the member name; any other body gives the expression's text.
            /// </summary>
            internal string Title => Value.Body is MemberExpression member ? member.Member.GetCustomAttribute<CALLEMEX.SFL>(true)?.Name ?? member.Member.Name : Value.Body.ToString();
        }

        public sealed class TextRow
        {
            internal TextRow(TranslatableString0Parameters text, bool bold, bool italic)
            {
                Text = text;
                Bold = bold;
                Italic = italic;
            }

            public TranslatableString0Parameters Text { get; }

            public bool Bold { get; }

            public bool Italic { get; }
        }

        public Column BAY<T, TValue>(GGL<T> items, Expression<Func<T, TValue>> value, int width = -1)
        {
            Func<T, TValue> compiled = value.Compile();
            // Values come from items.AllFrom of the drawn item, keeping only those that are a T,
            // each result boxed to object.
            var column = new Column(items, value, width) { ValuesFrom = root => items.AllFrom(root).OfType<T>().Select(item => (object)compiled(item)) };
            rows.Add(column);
            return column;
        }

        public void AddTextRow(TranslatableString0Parameters text, bool bold = false, bool italic = false)
        {
            rows.Add(new TextRow(text, bold, italic));
        }

        public void AddBlankRow()
        {
            rows.Add(null);
        }

        // One table row a column (its title, then its values for the item), a text row or a blank row.
        public virtual HtmlNode HtmlFor(object item, IHtmlNode parentNode, TaskProgress token)
        {
            var table = new HtmlTable();
            // A blank row passes at least 1 to JXPT, even while the table has no columns yet.
            foreach (object row in rows)
            {
                // The title goes first, so a column's row is its title followed by its values.
                if (row is Column column) table.ONB(new object[] { column.Title }.Concat(column.ValuesFrom(item)).ToArray());
                else if (row is TextRow text) table.AddText(text.Text?.ToString());
                else table.JXPT(Math.Max(1, table.ColumnCount));
            }
            return new HtmlNode(Title?.ToString(), table);
        }

        // The table for each selected design.
        public virtual HtmlNode HtmlFor(TableReporter reporter, IHtmlNode parentNode, TaskProgress token)
        {
            var node = new HtmlNode(DocumentManager);
            // GetItemsOfType<object> keeps every non-null item, so each design gives one child
            // table, in selection order.
            foreach (var (name, item) in DesignSelection.GetItemsOfType<object>(reporter))
                node.AddChild(HtmlFor(item, parentNode, token));
            return node;
        }

        public virtual void AddExtraXmlTo(XmlElement newElement, TaskProgress progress, bool forComparison = false, bool isAutoSave = false)
        {
            newElement.SetAttribute("ItemType", ItemTypeName);
            // bool.ToString writes True or False, which bool.TryParse reads back.
            newElement.SetAttribute("FHUG", Options.FHUG.ToString());
        }

        public virtual void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            // ItemType is replaced only when the attribute is present, so a missing one keeps the
            // constructor's name.
            if (element.HasAttribute("ItemType"))
                ItemTypeName = element.GetAttribute("ItemType");
            // A missing or unreadable FHUG leaves the current option as it is.
            if (bool.TryParse(element.GetAttribute("FHUG"), out bool fhug))
                Options.FHUG = fhug;
        }
    }
}
