/*
 * Checks that the engine's image I/O reads and writes images through paths and streams, and that
 * it reads PNM headers and rasters byte for byte. Pnm builds each test input by putting the ASCII
 * header before the raw raster. The first test writes temporary files and deletes them in finally,
 * whether or not an assert fails. The second test works only in memory and checks which malformed
 * inputs raise CIDRSException.
 */
using System.Text;
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class ImageIOTests
    {
        /// <summary>A PNM image: its header text, then its raster.</summary>
        internal static byte[] Pnm(string header, params byte[] raster)
        {
            // No separator is added, so the header must end with its own single whitespace. For
            // example, Pnm("P5 1 1 255\n", 7) is the 11 bytes of text followed by 7.
            return Encoding.ASCII.GetBytes(header).Concat(raster).ToArray();
        }

        [Fact]
        public void ImagesAreLoadedAndSavedThroughFilesAndStreams()
        {
            string pgm = Path.Combine(Path.GetTempPath(), "imageio-" + Guid.NewGuid() + ".pgm");
            string saved = Path.ChangeExtension(pgm, ".tif");
            try
            {
                using CIDRS idrs = Engine.NewIdrs();
                using WGImageIO io = new WGImageIO(IntPtr.Zero);
                io.Create(idrs);
                byte[] levels = { 0, 50, 100, 150, 200, 250 };
                File.WriteAllBytes(pgm, Pnm("P5\n# three by two\n3 2\n255\n", levels));
                byte[] colours = { 255, 0, 0, 1, 2, 3 };
                using MemoryStream ppm = new MemoryStream(Pnm("P6 2 1 255\n", colours));

                using CPage page = io.LoadPage(pgm, 0);
                Assert.Equal(3u, page.m_wgInstance.GetWidth());
                using CImage grey = io.LoadImage(pgm, 0);
                Assert.Equal(levels, Engine.Pixels(grey));
                using CImage color = io.LoadImage(ppm, 0);
                Assert.Equal(ColorMode.Color, color.m_wgInstance.GetColorMode());
                Assert.Equal(colours, Engine.Pixels(color));

                // Saving as TIFF and loading the file back must give the same six levels.
                io.SaveImage(grey, saved, ImageFormat.Tiff);
                using CImage greyAgain = io.LoadImage(saved, 0);
                Assert.Equal(levels, Engine.Pixels(greyAgain));
                using MemoryStream output = new MemoryStream();
                // Two saves into one stream leave two images in it: the JPEG colour image at index
                // 0 and the page's PNG at index 1. Both are read back after rewinding.
                io.SaveImage(color, output, ImageFormat.Jpeg);
                io.SavePage(page, output, ImageFormat.Png);
                output.Position = 0;
                using CImage colorAgain = io.LoadImage(output, 0);
                Assert.Equal(colours, Engine.Pixels(colorAgain));
                using CImage second = io.LoadImage(output, 1);
                Assert.Equal(levels, Engine.Pixels(second));

                Assert.Equal(2u, io.GetPageCount(output));
                Assert.Equal(1u, io.GetPageCount(saved));
                // A second TIFF save to the same path replaces the file and keeps one page. With
                // the TIFF options set below, the next save adds a page instead, giving two.
                io.SaveImage(grey, saved, ImageFormat.Tiff);
                Assert.Equal(1u, io.GetPageCount(saved));
                io.SetTiffSaveOptions(new CImageSaveOptionsTiff(new WGImageSaveOptionsTiff().Create(true), true));
                io.SaveImage(grey, saved, ImageFormat.Tiff);
                Assert.Equal(2u, io.GetPageCount(saved));

                // A stream made through the engine's stream factory is closed by the caller's factory.
                StreamFactory callerFactory = new StreamFactory();
                using WGStreamFactoryHelper helper = new WGStreamFactoryHelper(callerFactory);
                // The engine-side factory calls back through the helper to callerFactory, which
                // records each stream that is closed. The single closed stream holds the PNG
                // written to it.
                WGStreamFactory factory = new WGStreamFactory(helper.GetPointer());
                Stream made = factory.CreateStream();
                io.SaveImage(grey, made, ImageFormat.Png);
                factory.CloseStream(made);
                MemoryStream closed = Assert.Single(callerFactory.Closed);
                closed.Position = 0;
                using CImage greyClosed = io.LoadImage(closed, 0);
                Assert.Equal(levels, Engine.Pixels(greyClosed));
                // A path that does not exist raises CIDRSException.
                Assert.Throws<CIDRSException>(() => io.LoadImage(pgm + ".missing", 0));
            }
            finally
            {
                // File.Delete does nothing for a file that was never made, so both deletes run
                // without error if the test stops early.
                File.Delete(pgm);
                File.Delete(saved);
            }
        }

        [Fact]
        public void PnmHeadersSamplesAndBadInputAreReadCorrectly()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using WGImageIO io = new WGImageIO(IntPtr.Zero);
            io.Create(idrs);

            // Comments end a number as a newline would; the bits past the width of a row are not pixels.
            using CImage bitonal = io.LoadImage(new MemoryStream(Pnm("P4#a\n 10\t#b\n2#c\n", 0xFF, 0xFF, 0x80, 0x40)), 0);
            Assert.Equal(ColorMode.Bitonal, bitonal.m_wgInstance.GetColorMode());
            Assert.Equal(new byte[] { 0xFF, 0xC0, 0x80, 0x40 }, Engine.Pixels(bitonal));
            // Samples above 255 take two bytes, most significant first, and are scaled to 255.
            using CImage deep = io.LoadImage(new MemoryStream(Pnm("P5 2 1 65535\n", 0xFF, 0xFF, 0x00, 0x80)), 0);
            Assert.Equal(new byte[] { 255, 0 }, Engine.Pixels(deep));
            // One whitespace ends the header: the second newline is the raster, a pixel of 10.
            using CImage raw = io.LoadImage(new MemoryStream(Pnm("P5 1 1 255\n\n")), 0);
            Assert.Equal(new byte[] { 10 }, Engine.Pixels(raw));

            // A 2 x 2 image needs four samples, and only three follow.
            Assert.Throws<CIDRSException>(() => io.LoadImage(new MemoryStream(Pnm("P5 2 2 255\n", 1, 2, 3)), 0));
            // P3, the text form of a colour PNM, is not read.
            Assert.Throws<CIDRSException>(() => io.LoadImage(new MemoryStream(Pnm("P3 1 1 255\n7 7 7\n")), 0));
            // A single image has no index 1.
            Assert.Throws<CIDRSException>(() => io.LoadImage(new MemoryStream(Pnm("P5 1 1 255\n", 7)), 1));
            // After the one 1 x 1 image a stray byte is left that is not a whole image, and
            // counting raises instead of returning 1.
            Assert.Throws<CIDRSException>(() => io.GetPageCount(new MemoryStream(Pnm("P5 1 1 255\n", 7, 7))));
        }
    }
}
