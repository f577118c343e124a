using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;

namespace CALLEMEX.UtilityGUI.Charts
{
    // Charts drawn off screen: MathChartControl makes the chart control for a name, a renderer
    // made with the same name draws that control to an image.
    public sealed class OffScreenChartRenderer : FZV
    {
        private static readonly ConcurrentDictionary<string, MathChartWPFControl> controls = new ConcurrentDictionary<string, MathChartWPFControl>();

        private readonly string name;

        public OffScreenChartRenderer(string name)
        {
            this.name = name;
        }

        // A new chart control for the name, replacing any earlier one; the flags show or hide the control's scroll bars.
        public static MathChartWPFControl MathChartControl(string name, bool horizontalScroll = false, bool verticalScroll = false)
        {
            var control = new MathChartWPFControl { HorizontalScroll = { Visible = horizontalScroll }, VerticalScroll = { Visible = verticalScroll } };
            controls[name] = control;
            return control;
        }

        public Bitmap AsBitmap(int width, int height)
        {
            if (!controls.TryGetValue(name, out MathChartWPFControl control))
                throw new InvalidOperationException("No chart named '" + name + "' has been made.");
            control.Size = new Size(width, height);
            var bitmap = new Bitmap(width, height);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, width, height));
            return bitmap;
        }

        public RenderedChart AsImage(int width, int height) => new RenderedChart(AsBitmap(width, height));

        // The chart as an HTML image, under its name when withTitle is set.
        public string AsHtml(int width, int height, bool withTitle)
        {
            string data;
            using (Bitmap bitmap = AsBitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                data = Convert.ToBase64String(stream.ToArray());
            }
            string image = $"<img width=\"{width}\" height=\"{height}\" alt=\"{WebUtility.HtmlEncode(name)}\" src=\"data:image/png;base64,{data}\" />";
            return withTitle ? $"<p>{WebUtility.HtmlEncode(name)}</p>{image}" : image;
        }

        // A drawn chart; MFPT is the image.
        public sealed class RenderedChart : IDisposable
        {
            public RenderedChart(Bitmap image)
            {
                MFPT = image;
            }

            public Bitmap MFPT { get; }

            public void Dispose() => MFPT.Dispose();
        }
    }
}
