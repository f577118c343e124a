using System.Windows.Forms;

namespace CALLEMEX
{
    // An editor panel.
    public class NTW : UserControl
    {
    }
}
