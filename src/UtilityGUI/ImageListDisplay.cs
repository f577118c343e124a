using System;

namespace CALLEMEX.UtilityGUI
{
    // A property whose choices are shown as a list of pictures: whether several may be chosen,
    // how many show per row, the picture size and whether the descriptions are hidden.
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ImageListDisplay : Attribute
    {
        public ImageListDisplay(bool multipleSelection, int columns)
        {
            MultipleSelection = multipleSelection;
            Columns = columns;
        }

        public bool MultipleSelection { get; }

        public int Columns { get; }

        public bool HideDescription { get; set; }

        public int ImageWidthAndHeight { get; set; }
    }
}
