// Stand-in for QrCode.Net's renderer (Gma.QrCodeNet.Encoding.Windows.Render, not served here):
// draws a BitMatrix with System.Drawing, dark modules black on white.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    public enum QuietZoneModules
    {
        Zero = 0,
        Two = 2,
        Four = 4
    }

    public class FixedModuleSize
    {
        public FixedModuleSize(int moduleSizeInPixels, QuietZoneModules quietZone)
        {
            if (moduleSizeInPixels < 1)
            {
                throw new ArgumentOutOfRangeException("moduleSizeInPixels");
            }
            ModuleSize = moduleSizeInPixels;
            QuietZone = (int)quietZone;
        }

        internal int ModuleSize { get; private set; }
        internal int QuietZone { get; private set; }
    }

    public class GraphicsRenderer
    {
        readonly FixedModuleSize _size;

        public GraphicsRenderer(FixedModuleSize size)
        {
            _size = size;
        }

        /// <summary>
        /// Saves an image of the matrix, quiet zone included, to the stream in the given format;
        /// dpi sets the image's resolution, and everything outside the dark modules is white.
        /// </summary>
        public void WriteToStream(BitMatrix matrix, ImageFormat format, Stream stream, Point dpi)
        {
            var module = _size.ModuleSize;
            var codeSize = (matrix.Width + 2 * _size.QuietZone) * module;
            var left = _size.QuietZone * module;
            var top = left;

            using (var bitmap = new Bitmap(codeSize, codeSize))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                bitmap.SetResolution(dpi.X, dpi.Y);
                graphics.Clear(Color.White);
                for (var y = 0; y < matrix.Width; y++)
                {
                    for (var x = 0; x < matrix.Width; x++)
                    {
                        if (matrix[x, y])
                        {
                            graphics.FillRectangle(Brushes.Black, left + x * module, top + y * module, module, module);
                        }
                    }
                }
                bitmap.Save(stream, format);
            }
        }
    }
}
