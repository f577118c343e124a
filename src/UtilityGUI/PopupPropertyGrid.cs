using System;
using System.Windows.Forms;

namespace CALLEMEX.UtilityGUI
{
    // A dialog that edits an object in a property grid.
    public class PopupPropertyGrid : Form
    {
        private IWin32Window owner;

        public PopupPropertyGrid(object selectedObject, string title)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = selectedObject });
        }

        // The WPF window the dialog belongs to; none leaves it without an owner.
        public void SetWPFDialogOwner(System.Windows.Window window) =>
            owner = window == null ? null : new WindowHandle(new System.Windows.Interop.WindowInteropHelper(window).Handle);

        public new DialogResult ShowDialog() => owner == null ? base.ShowDialog() : base.ShowDialog(owner);

        private sealed class WindowHandle : IWin32Window
        {
            public WindowHandle(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
