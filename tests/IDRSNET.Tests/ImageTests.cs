/*
 * Checks what a CImage holds: row byte widths, bits per pixel, rows filled line by line through a
 * reader, clones, pixel access by colour, and the extraction of a rectangle into another image.
 * The second test shows how bitonal and greyscale pixels are turned into and out of colours, and
 * which out-of-range calls raise CIDRSException.
 */
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class ImageTests
    {
        [Fact]
        public void ImagesHoldPixelsThatLineReadersCloningAndAreasCarry()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CImage bitonal = Engine.NewImage(idrs, 10, 2, ColorMode.Bitonal);
            // Ten one-bit pixels need two bytes per row.
            Assert.Equal(2u, bitonal.m_wgInstance.GetByteWidth());
            Assert.Equal(1u, bitonal.m_wgInstance.GetBitsPerPixel());

            using CImage color = Engine.NewImage(idrs, 4, 3, ColorMode.Color, 200);
            LineNumberReader reader = new LineNumberReader();
            // The reader is asked for rows 0, 1 and 2 in that order. The asserts below show pixels
            // matching the row number: row 2's red is 2 and row 1's green is 1.
            color.m_wgInstance.CreateBitmap(4, 3, ColorMode.Color, 200, reader);
            Assert.Equal(new uint[] { 0, 1, 2 }, reader.Lines);
            using CImage clone = color.m_wgInstance.Clone();
            Assert.Equal(Engine.Pixels(color), Engine.Pixels(clone));
            Assert.Equal(200u, clone.m_wgInstance.GetResolution());

            using CImagePixels access = clone.m_wgInstance.GetImagePixels();
            Assert.Equal(2, access.m_wgInstance.GetPixelColor(3, 2).Red);
            access.m_wgInstance.SetPixelColor(1, 1, new CIDRSColor { Red = 9, Green = 8, Blue = 7 });
            Assert.Equal(8, access.m_wgInstance.GetPixelColor(1, 1).Green);
            // Row 1 starts at byte 12, since each of the 4 pixels takes 3 bytes. Byte 16 is pixel
            // 1's green, which is still 1, so the change to the clone did not reach the original.
            Assert.Equal(1, Engine.Pixels(color)[3 * 4 + 3 + 1]);

            using CImage area = Engine.NewImage(idrs, 1, 1, ColorMode.Greyscale);
            using WGImageOperationUtils utils = new WGImageOperationUtils(IntPtr.Zero);
            utils.Create(idrs);
            // Right and Bottom are excluded, so columns 1 and 2 of rows 1 and 2 are copied. The 1
            // x 1 greyscale target becomes 2 x 2 colour: 9 8 7, then 1 1 1, then two pixels of 2 2
            // 2.
            utils.ExtractArea(area, new CIDRSRect { Left = 1, Top = 1, Right = 3, Bottom = 3 }, clone);
            Assert.Equal(2u, area.m_wgInstance.GetWidth());
            Assert.Equal(new byte[] { 9, 8, 7, 1, 1, 1, 2, 2, 2, 2, 2, 2 }, Engine.Pixels(area));

            Assert.True(WGImageLimits.CheckPageLimits(4000, 3000));
            Assert.False(WGImageLimits.CheckPageLimits(40000, 300));
            // Right 6 lies past the clone's width of 4, so the extraction raises.
            Assert.Throws<CIDRSException>(() => utils.ExtractArea(area, new CIDRSRect { Left = 2, Top = 0, Right = 6, Bottom = 2 }, clone));
        }

        [Fact]
        public void BitonalAndGreyscalePixelsReadAsColours()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CImage bitonal = Engine.NewImage(idrs, 9, 1, ColorMode.Bitonal);
            using CImagePixels bits = bitonal.m_wgInstance.GetImagePixels();
            // Pixel 8 is the top bit of the second byte. A dark colour sets the bit, giving 0x80,
            // and reads back as black, while an unset bit reads as white, 255.
            bits.m_wgInstance.SetPixelColor(8, 0, new CIDRSColor { Red = 10, Green = 10, Blue = 10 });
            Assert.Equal(new byte[] { 0x00, 0x80 }, bits.m_wgInstance.GetPixelsBuffer());
            Assert.Equal(0, bits.m_wgInstance.GetPixelColor(8, 0).Red);
            Assert.Equal(255, bits.m_wgInstance.GetPixelColor(7, 0).Red);

            using CImage grey = Engine.NewImage(idrs, 2, 1, ColorMode.Greyscale);
            using CImagePixels levels = grey.m_wgInstance.GetImagePixels();
            levels.m_wgInstance.FillBitmap(new CIDRSColor { Red = 255, Green = 0, Blue = 0 });
            // Pure red becomes 76 in each greyscale byte.
            Assert.Equal(new byte[] { 76, 76 }, levels.m_wgInstance.GetPixelsBuffer());
            // An x of 2 is outside a width of 2, three bytes do not fit a 2-byte buffer, and mode
            // 4 is not a ColorMode the engine accepts.
            Assert.Throws<CIDRSException>(() => levels.m_wgInstance.GetPixelColor(2, 0));
            Assert.Throws<CIDRSException>(() => levels.m_wgInstance.SetPixelsBuffer(new byte[3]));
            Assert.Throws<CIDRSException>(() => Engine.NewImage(idrs, 2, 1, (ColorMode)4));
        }
    }
}
