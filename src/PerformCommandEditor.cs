using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace CALLEMEX
{
    /// <summary>
    /// Property editor that runs the command held by the property when the user opens it.
    /// </summary>
    public sealed class PerformCommandEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            (value as AOV)?.Perform();
            return value;
        }
    }
}
