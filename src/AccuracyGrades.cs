/*
 * Abstract base for a set of gear accuracy grades. Subclasses supply the default grades, the valid
 * grades and the selected grade, while this class loads, copies and writes the object through
 * helper calls, raises AccuracyGradeChanged and checks candidate grades.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Xml;

using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
  [Description("Accuracy Grades")]
  public abstract class AccuracyGrades : DynamicReportableProperty, IAccuracyGrade
  {
    public EventHandler AccuracyGradeChanged;

    public abstract int[] DefaultAccuracyGrades { get; }
    public abstract int[] ValidAccuracyGrades { get; }
    public abstract int SelectedAccuracyGrade { get; set; }
    public abstract string Name { get; }

    protected AccuracyGrades()
    { }

    protected AccuracyGrades(XmlElement node)
    {
      HRV.UG(node, this);
    }

    protected AccuracyGrades(AccuracyGrades accuracyGrades)
    {
      AUL.MT(this, accuracyGrades);
    }

    public void WriteTo(XmlNode node, string name)
    {
      var subnode = node.WT(name);
      AUL.ET(subnode, this);
    }

    protected void OnAccuracyGradeChanged()
    {
      if (AccuracyGradeChanged != null)
        AccuracyGradeChanged(this, new EventArgs());
    }

    /// <summary>
    /// Membership is checked against ValidAccuracyGrades, but the message quotes the first and last
    /// DefaultAccuracyGrades entries as the range.
    /// </summary>
    public void ValidateAccuracyGradeValue(int value)
    {
      if (!ValidAccuracyGrades.Contains(value))
        throw new ArgumentException("Accuracy grade must be between " + DefaultAccuracyGrades.First() + " and " + DefaultAccuracyGrades.Last());
    }
  }
}
