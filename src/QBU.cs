using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    // The manufacturing configuration chosen from those of a gear set design that pass the filter.
    public class QBU : RUL
    {
        private const string SelectedAttribute = "Selected";
        private readonly PWU design;
        private readonly Func<KKD, bool> filter;
        private KKD selected;

        public QBU(PWU design, Func<KKD, bool> filter)
        {
            this.design = design;
            this.filter = filter ?? (c => true);
        }

        public QBU(XmlElement element, PWU design, Func<KKD, bool> filter) : this(design, filter)
        {
            string name = element?.GetAttribute(SelectedAttribute);
            if (!string.IsNullOrEmpty(name)) selected = KSV.FirstOrDefault(c => c.Name == name);
        }

        public EventHandler Changed { get; set; }

        // The configurations that may be chosen.
        public IEnumerable<KKD> KSV => design.KSV.Where(filter);

        // The chosen configuration, while it is still one of the design's and may be chosen.
        public KKD LPFT
        {
            get => selected != null && KSV.Contains(selected) ? selected : null;
            set
            {
                if (ReferenceEquals(selected, value)) return;
                selected = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void AddExtraXmlTo(XmlElement element, TaskProgress progress, bool forComparison = false, bool isAutoSave = false)
        {
            if (LPFT != null) element.SetAttribute(SelectedAttribute, LPFT.Name);
        }
    }
}
