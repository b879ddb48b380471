using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ALSARA.Processes
{
    using Gma.QrCodeNet.Encoding;
    using Gma.QrCodeNet.Encoding.Windows.Render;

    public static class QrEncoderExtensions
    {
        /// <summary>
        /// Encodes the text and renders it, quiet zone included, into an image of the given size.
        /// Text that cannot be encoded gives a blank white image.
        /// </summary>
        public static Image GetQrCodeImage(this QrEncoder qrEncoder, string text, int width, int height)
        {
            Gma.QrCodeNet.Encoding.QrCode qrCode;
            var image = new Bitmap(width, height);
            using (var graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.White);
                if (qrEncoder.TryEncode(text, out qrCode))
                {
                    var renderer = new GraphicsRenderer(new FixedModuleSize(1, QuietZoneModules.Four));
                    using (var stream = new MemoryStream())
                    {
                        renderer.WriteToStream(qrCode.Matrix, ImageFormat.Png, stream, new Point(96, 96));
                        using (var code = Image.FromStream(stream))
                        {
                            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                            graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                            graphics.DrawImage(code, 0, 0, width, height);
                        }
                    }
                }
            }
            return image;
        }
    }
}
