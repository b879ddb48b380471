/*
 * Turns text into QR code images with the QrCodeNet encoder. GetCode draws the code at 600 by 600
 * and resamples it to a 100 by 100 bitmap. GetCodeBytes renders the encoded matrix with 30-pixel
 * modules and a four-module quiet zone, and returns the result as PNG bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace ALSARA.Processes
{
    using Gma.QrCodeNet.Encoding;
    using Gma.QrCodeNet.Encoding.Windows.Render;

    public class QrCode
    {
        public Image GetCode(string text)
        {
            QrEncoder qrEncoder = new QrEncoder();

            // The source image is disposed when this block exits, so the returned 100 by 100
            // Bitmap is a separate copy.
            using (var image = qrEncoder.GetQrCodeImage(text, 600, 600))
            {
                return new Bitmap(image, 100, 100);
            }
        }

        public static byte[] GetCodeBytes(string text)
        {
            // Starting empty means a failed encode and a caught exception both yield a zero-length
            // array, never null.
            byte[] bitmapData = new byte[0];

            try
            {
                QrEncoder qrEncoder = new QrEncoder();
                Gma.QrCodeNet.Encoding.QrCode qrCode;
                if (qrEncoder.TryEncode(text, out qrCode))
                {
                    GraphicsRenderer renderer = new GraphicsRenderer(new FixedModuleSize(30, QuietZoneModules.Four));
                    BitMatrix matrix = qrCode.Matrix;
                    using (MemoryStream stream = new MemoryStream())
                    {
                        renderer.WriteToStream(matrix, ImageFormat.Png, stream, new Point(600, 600));
                        bitmapData = stream.ToArray();
                    }
                }

                return bitmapData;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return bitmapData;
        }

        private static byte[] ImageToByte(Image img)
        {
            ImageConverter converter = new ImageConverter();
            return (byte[])converter.ConvertTo(img, typeof(byte[]));
        }
    }
}
