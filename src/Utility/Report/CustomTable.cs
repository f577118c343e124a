using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX.Utility.Report
{
    public class CustomTable
    {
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
            var column = new Column(items, value, width);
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

        public virtual void AddExtraXmlTo(XmlElement newElement, TaskProgress progress, bool forComparison = false, bool isAutoSave = false)
        {
            newElement.SetAttribute("ItemType", ItemTypeName);
            newElement.SetAttribute("FHUG", Options.FHUG.ToString());
        }

        public virtual void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            if (element.HasAttribute("ItemType"))
                ItemTypeName = element.GetAttribute("ItemType");
            if (bool.TryParse(element.GetAttribute("FHUG"), out bool fhug))
                Options.FHUG = fhug;
        }
    }
}
