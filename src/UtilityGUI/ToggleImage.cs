using System;

namespace CALLEMEX.UtilityGUI
{
    // The pictures of the toggle button that edits a flag: its resource group and the paths of
    // the pictures for on and off.
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ToggleImage : Attribute
    {
        public ToggleImage(string group, string onPath, string offPath)
        {
            Group = group;
            OnPath = onPath;
            OffPath = offPath;
        }

        public string Group { get; }

        public string OnPath { get; }

        public string OffPath { get; }
    }
}
