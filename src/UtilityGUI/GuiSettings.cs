using System;

namespace CALLEMEX.UtilityGUI
{
    // The user's display settings.
    public sealed class GuiSettings
    {
        public static GuiSettings Instance { get; } = new GuiSettings();

        public ColourProvider ColourProvider { get; set; } = new ColourProvider();

        // Start and sweep of the part of a gear that is drawn, in radians.
        public double DrawingStartAngle { get; set; }

        public double DrawingSweepAngle { get; set; } = 2.0 * Math.PI;

        public bool IsCutAwayActive { get; set; }

        public bool ShowReferenceToothAndAxisOnCylindricalGears { get; set; } = true;
    }
}
