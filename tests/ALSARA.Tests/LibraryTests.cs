using System.Drawing;
using System.IO;
using ALSARA.Data.Helpers;
using ALSARA.Processes;
using Xunit;

namespace ALSARA.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void QrCodeBytesAreASquarePngImage()
        {
            var bytes = QrCode.GetCodeBytes("ALSARA-TEST-1");

            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, new[] { bytes[0], bytes[1], bytes[2], bytes[3] });
            using (var image = Image.FromStream(new MemoryStream(bytes)))
            {
                Assert.Equal(image.Width, image.Height);
                // 30-pixel modules: a version-1 code (21 modules) plus a four-module quiet zone
                Assert.Equal((21 + 8) * 30, image.Width);
            }
        }

        [Fact]
        public void SecurityHelperHashesAndEncodesAsStored()
        {
            var helper = new SecurityHelper(null, null, null);

            Assert.Equal("", helper.Hash_SHA256(""));
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", helper.Hash_SHA256("abc"));
            Assert.Equal("secret", helper.Decode(helper.Encode("secret")));
            Assert.NotEqual("secret", helper.Encode("secret"));
        }
    }
}
