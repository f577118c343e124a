/*
 * Lets a property grid edit the item list held in a VFL through a modal dialog. EditValue takes
 * the list out of the VFL, passes it to the standard collection editor, and wraps the edited
 * result in a new VFL.
 */
using System;
using System.Collections.Generic;
using CALLEMEX;

namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    public class MGCustomCollectionEditor<TItem> : System.Drawing.Design.UITypeEditor
    {

        public MGCustomCollectionEditor()
        {
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            VFL current = (VFL)value;
            System.ComponentModel.Design.CollectionEditor editor = new System.ComponentModel.Design.CollectionEditor(typeof(List<TItem>));
            object edited = editor.EditValue(context, provider, current.GT);
            List<TItem> items = (List<TItem>)edited;
            // Copying the edited list gives the returned VFL its own list instead of the instance
            // the collection editor handed back.
            List<TItem> copy = new List<TItem>(items);
            return new VFL(copy, "");
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }

        public override string ToString()
        {
            return "Edit Contents";
        }

    }
}
