// Stand-in for QrCode.Net (Gma.QrCodeNet.Encoding, not served here): the encoder hands the work
// to the QRCoder package and exposes the resulting module matrix.
using System;
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    public class QrEncoder
    {
        /// <summary>
        /// Encodes the text with error correction level M. Returns false, with an empty QrCode,
        /// when the text is null or cannot be encoded (for example when it is too long).
        /// </summary>
        public bool TryEncode(string content, out QrCode qrCode)
        {
            qrCode = new QrCode();
            if (content == null)
            {
                return false;
            }
            try
            {
                using (var generator = new QRCodeGenerator())
                using (var data = generator.CreateQrCode(content, QRCodeGenerator.ECCLevel.M))
                {
                    // QRCoder's matrix carries its own quiet zone; only the symbol is kept.
                    var size = 21 + 4 * (data.Version - 1);
                    var offset = (data.ModuleMatrix.Count - size) / 2;
                    var modules = new bool[size, size];
                    for (var y = 0; y < size; y++)
                    {
                        for (var x = 0; x < size; x++)
                        {
                            modules[x, y] = data.ModuleMatrix[y + offset][x + offset];
                        }
                    }
                    qrCode = new QrCode(new BitMatrix(modules));
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class QrCode
    {
        public QrCode()
        {
        }

        internal QrCode(BitMatrix matrix)
        {
            Matrix = matrix;
        }

        /// <summary>
        /// The symbol's modules without quiet zone; null for a QrCode that was not encoded.
        /// </summary>
        public BitMatrix Matrix { get; private set; }
    }

    /// <summary>
    /// A square grid of modules; true is a dark module.
    /// </summary>
    public class BitMatrix
    {
        readonly bool[,] _modules;

        internal BitMatrix(bool[,] modules)
        {
            _modules = modules;
        }

        public int Width
        {
            get { return _modules.GetLength(0); }
        }

        public bool this[int x, int y]
        {
            get { return _modules[x, y]; }
        }
    }
}
