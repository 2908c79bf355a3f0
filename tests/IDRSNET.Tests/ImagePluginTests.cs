/*
 * Checks how the engine uses a caller's image plug-in registered with WGImagePluginManager.
 * PlainPgmPlugin reads and writes plain PGM text (P2) and declares one PNM capability, and the
 * tests show the engine going by that capability. Each test registers the plug-in, takes its index
 * as the last one, and removes it in finally so that a failed assert leaves no plug-in behind for
 * other tests. Once the plug-in is removed, plain PGM no longer loads.
 */
using System.Text;
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class ImagePluginTests
    {
        /// <summary>
        /// Width 3, height 1, maximum 255, then three text samples; the comment line is dropped
        /// when the plug-in writes the image back.
        /// </summary>
        private const string PlainPgm = "P2\n# plain\n3 1\n255\n0 128 255\n";

        [Fact]
        public void ACallersPlugInLoadsAndSavesItsFormatUntilRemoved()
        {
            string path = Path.Combine(Path.GetTempPath(), "plugin-" + Guid.NewGuid() + ".pgm");
            try
            {
                File.WriteAllText(path, PlainPgm);
                using CIDRS idrs = Engine.NewIdrs();
                using WGImageIO io = new WGImageIO(IntPtr.Zero);
                io.Create(idrs);
                WGImagePluginManager.RegisterPlugin(new PlainPgmPlugin());
                // The new plug-in is taken to be the last one registered, and RemoveAt needs this
                // index to take it out again.
                uint index = WGImagePluginManager.GetPluginCount() - 1;
                try
                {
                    using CImage image = io.LoadImage(path, 0);
                    Assert.Equal(new byte[] { 0, 128, 255 }, Engine.Pixels(image));
                    using MemoryStream output = new MemoryStream();
                    io.SaveImage(image, output, ImageFormat.Pnm);
                    // The saved text has no comment line, because SaveImage writes only the header
                    // and the samples.
                    Assert.Equal("P2\n3 1\n255\n0 128 255\n", Encoding.ASCII.GetString(output.ToArray()));
                }
                finally
                {
                    WGImagePluginManager.RemoveAt(index);
                }
                // The engine's own reader does not take P2, so once the plug-in is gone, loading
                // the file raises.
                Assert.Throws<CIDRSException>(() => io.LoadImage(path, 0));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PlugInsAreAskedOnlyForWhatTheyTake()
        {
            string path = Path.Combine(Path.GetTempPath(), "plugin-" + Guid.NewGuid() + ".pgm");
            using CIDRS idrs = Engine.NewIdrs();
            using WGImageIO io = new WGImageIO(IntPtr.Zero);
            io.Create(idrs);
            PlainPgmPlugin plugin = new PlainPgmPlugin();
            using CImageSaveOptions png = new CImageSaveOptions(new WGImageSaveOptions(IntPtr.Zero).Create(ImageFormat.Png), true);
            using CImageLoadOptions pnm = new CImageLoadOptions(new WGImageLoadOptions(IntPtr.Zero).Create(ImageFormat.Pnm), true);
            // The capability covers PNM only, so saving as PNG is not offered while loading PNM
            // is.
            Assert.False(plugin.GetCapabilities().m_wgInstance.CanSave(png));
            Assert.True(plugin.GetCapabilities().m_wgInstance.CanLoad(pnm));

            WGImagePluginManager.RegisterPlugin(plugin);
            uint index = WGImagePluginManager.GetPluginCount() - 1;
            try
            {
                using CImage image = io.LoadImage(new MemoryStream(ImageIOTests.Pnm("P5 3 1 255\n", 0, 128, 255)), 0);
                io.SaveImage(image, path, ImageFormat.Pnm);
                // Saving as PNM reaches the plug-in, and its text matches the constant without the
                // comment line.
                Assert.Equal(PlainPgm.Replace("# plain\n", ""), File.ReadAllText(path));
                // The plug-in reports one page for any stream and refuses every index except 0.
                Assert.Equal(1u, io.GetPageCount(path));
                Assert.Throws<CIDRSException>(() => io.LoadImage(path, 1));
                using MemoryStream output = new MemoryStream();
                // PNG is outside the plug-in's capabilities, so the bytes written are not its P2
                // text.
                io.SaveImage(image, output, ImageFormat.Png);
                Assert.StartsWith("P5", Encoding.ASCII.GetString(output.ToArray()));
            }
            finally
            {
                WGImagePluginManager.RemoveAt(index);
                File.Delete(path);
            }
            // The count is one past the last index, so removing at it raises.
            Assert.Throws<CIDRSException>(() => WGImagePluginManager.RemoveAt(WGImagePluginManager.GetPluginCount()));
        }
    }

    /// <summary>A caller's plug-in for plain PGM (P2): greyscale PNM written as text, maximum value 255.</summary>
    internal class PlainPgmPlugin : IBaseImagePlugin
    {
        private readonly CImagePluginCapabilities m_capabilities;

        internal PlainPgmPlugin()
        {
            // Built once and returned on each GetCapabilities call; it holds the single PNM
            // capability added below.
            m_capabilities = new CImagePluginCapabilities(new WGImagePluginCapabilities(IntPtr.Zero).Create(), true);
            using CImagePluginCapability pnm = new CImagePluginCapability(new WGImagePluginCapability(IntPtr.Zero).Create(ImageFormat.Pnm, true, true, null), true);
            m_capabilities.m_wgInstance.Add(pnm);
        }

        public CImagePluginCapabilities GetCapabilities()
        {
            return m_capabilities;
        }

        public bool CanLoadFile(Stream argInputStream)
        {
            // Reads the whole stream and compares only its first whitespace-separated word.
            return Words(argInputStream).FirstOrDefault() == "P2";
        }

        public uint GetPageCount(Stream argInputStream, CImageLoadOptions argLoadOptions)
        {
            return 1;
        }

        public bool LoadImage(CImage argImage, Stream argInputStream, uint uiImageIndex, CImageLoadOptions argLoadOptions)
        {
            // The words are the magic, the width, the height and the maximum, followed by the
            // samples. The maximum at index 3 is skipped, so each sample is stored as given.
            string[] words = Words(argInputStream);
            // Any index other than 0 is refused by returning false, and the engine then raises
            // CIDRSException.
            if (uiImageIndex != 0)
                return false;
            argImage.m_wgInstance.CreateBitmap(uint.Parse(words[1]), uint.Parse(words[2]), ColorMode.Greyscale, 300);
            using CImagePixels access = argImage.m_wgInstance.GetImagePixels();
            // Each sample is parsed as a byte, so the text must give exactly width x height values
            // from 0 to 255 to match the buffer's size.
            access.m_wgInstance.SetPixelsBuffer(words.Skip(4).Select(byte.Parse).ToArray());
            return true;
        }

        public bool SaveImage(CImage argImage, Stream argStream, CImageSaveOptions argSaveOptions)
        {
            // For the 3 x 1 image 0 128 255, this writes P2, 3 1, 255 and 0 128 255 on four lines.
            string text = $"P2\n{argImage.m_wgInstance.GetWidth()} {argImage.m_wgInstance.GetHeight()}\n255\n{string.Join(" ", Engine.Pixels(argImage))}\n";
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            argStream.Write(bytes, 0, bytes.Length);
            return true;
        }

        private static string[] Words(Stream stream)
        {
            string text = new StreamReader(stream, Encoding.ASCII).ReadToEnd();
            // Lines that begin with # are dropped whole before the text is split on any
            // whitespace, so a # later in a line stays inside a word.
            return string.Join("\n", text.Split('\n').Where(line => !line.StartsWith("#"))).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
