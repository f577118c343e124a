using System.ComponentModel;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Design Constraint Settings")]
    public sealed class ODM : CALLEMEXSharedSettings
    {
        public static ODM LYY => SharedSettingsStore.Current.Get<ODM>();

        // The design constraints applied to cylindrical gear designs.
        public MHM TVRT { get; set; } = RHM.Instance.AFV;
    }
}
