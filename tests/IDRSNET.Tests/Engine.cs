using System.Runtime.InteropServices;
using IDRSNET;

namespace IDRSNET.Tests
{
    /// <summary>
    /// Makes the engine objects that the tests start from, through the glue as a caller does.
    /// </summary>
    internal static class Engine
    {
        internal static CIDRS NewIdrs()
        {
            return new CIDRS(new WGIDRS().Create(), true);
        }

        internal static CImage NewImage(CIDRS idrs, uint width, uint height, ColorMode mode, uint resolution = 300)
        {
            return new CImage(new WGImage(IntPtr.Zero).Create(idrs, width, height, mode, resolution), true);
        }

        /// <summary>A greyscale image whose pixel (x, y) is 10 * (y * width + x).</summary>
        internal static CImage NewRamp(CIDRS idrs, uint width, uint height)
        {
            CImage image = NewImage(idrs, width, height, ColorMode.Greyscale);
            byte[] pixels = new byte[width * height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = (byte)(10 * i);
            using CImagePixels access = image.m_wgInstance.GetImagePixels();
            access.m_wgInstance.SetPixelsBuffer(pixels);
            return image;
        }

        /// <summary>A greyscale page loaded from a PGM stream through the image I/O.</summary>
        internal static CPage LoadPage(CIDRS idrs, uint width, uint height, byte level = 255)
        {
            using WGImageIO io = new WGImageIO(IntPtr.Zero);
            io.Create(idrs);
            // Every pixel takes the given level; the default 255 is white.
            byte[] pixels = Enumerable.Repeat(level, (int)(width * height)).ToArray();
            return io.LoadPage(new MemoryStream(ImageIOTests.Pnm($"P5 {width} {height} 255\n", pixels)), 0);
        }

        internal static byte[] Pixels(CImage image)
        {
            using CImagePixels access = image.m_wgInstance.GetImagePixels();
            return access.m_wgInstance.GetPixelsBuffer();
        }
    }

    /// <summary>Fills each line of an image with the line's number.</summary>
    internal class LineNumberReader : ILineReader
    {
        internal readonly List<uint> Lines = new List<uint>();

        public void GetLine(IntPtr pvLine, uint ui32Line, uint ui32Bytes)
        {
            Lines.Add(ui32Line);
            // The line number wraps past 255 as a byte. The copy fills exactly ui32Bytes, so
            // pvLine must hold at least that many.
            byte[] line = Enumerable.Repeat((byte)ui32Line, (int)ui32Bytes).ToArray();
            Marshal.Copy(line, 0, pvLine, line.Length);
        }
    }
}
