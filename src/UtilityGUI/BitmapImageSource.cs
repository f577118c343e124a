using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CALLEMEX.UtilityGUI
{
    // A picture held as a resource of an assembly, loaded when first asked for. Its pack URI is
    // read then too, as the pack scheme is known only once WPF is loaded; the picture is held as
    // an object, so that the class loads where WPF's PresentationCore is absent (Mono).
    public sealed class BitmapImageSource
    {
        private readonly string uri;

        private object image;

        public BitmapImageSource(string assembly, ResourceLocation location, string fileName)
        {
            uri = "pack://application:,,,/" + assembly + ";component/" + location.Folder + "/" + fileName;
        }

        public Uri Uri => new Uri(uri, UriKind.Absolute);

        public ImageSource ImageSource => (ImageSource)(image ?? (image = new BitmapImage(Uri)));
    }
}
