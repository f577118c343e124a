using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CALLEMEX.UtilityGUI
{
    // A picture held as a resource of an assembly, loaded when first asked for.
    public sealed class BitmapImageSource
    {
        private ImageSource image;

        public BitmapImageSource(string assembly, ResourceLocation location, string fileName)
        {
            Uri = new Uri("pack://application:,,,/" + assembly + ";component/" + location.Folder + "/" + fileName, UriKind.Absolute);
        }

        public Uri Uri { get; }

        public ImageSource ImageSource => image ?? (image = new BitmapImage(Uri));
    }
}
