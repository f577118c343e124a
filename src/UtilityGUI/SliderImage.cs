using System;

namespace CALLEMEX.UtilityGUI
{
    // The picture shown beside the slider that edits a property: its resource group and path.
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SliderImage : Attribute
    {
        public SliderImage(string group, string path)
        {
            Group = group;
            Path = path;
        }

        public string Group { get; }

        public string Path { get; }
    }
}
