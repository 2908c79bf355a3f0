/*
 * Runs image cleanup operations on small images and checks the exact pixels they leave. The first
 * test takes one image through a turn, a resize and a negative in that order, so each assert
 * depends on the pixels the step before it left. It then checks that greyscale changes only a
 * clone, that the detection and removal steps leave this image's pixels as they were, and that
 * despeckle asks a caller's callback about each blob. The second test checks the areas, angles,
 * pages and resolutions that a caller passes in, and SinglePixelRemover is the callback used.
 */
using IDRSNET;
using Xunit;

namespace IDRSNET.Tests
{
    public class ImageCleanupTests
    {
        [Fact]
        public void CleanUpTurnsResizesInvertsGreysAndAsksTheDespeckleCallback()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CImage image = Engine.NewRamp(idrs, 3, 2);
            using WGRotate rotate = new WGRotate();
            rotate.Create(idrs);
            // Turning by 90 swaps the size to 2 x 3, and each new row is an old column read from
            // bottom to top. The old rows 0 10 20 and 30 40 50 therefore give the new rows 30 0,
            // 40 10 and 50 20.
            rotate.Rotate(image, 90);
            Assert.Equal(2u, image.m_wgInstance.GetWidth());
            Assert.Equal(3u, image.m_wgInstance.GetHeight());
            Assert.Equal(new byte[] { 30, 0, 40, 10, 50, 20 }, Engine.Pixels(image));

            using WGResize resize = new WGResize();
            resize.Create(idrs);
            // At 200 percent each pixel becomes a 2 x 2 block, so the first row 30 0 becomes two
            // rows of 30 30 0 0, and 40 10 becomes 40 40 10 10.
            resize.Resize(image, 200);
            Assert.Equal(4u, image.m_wgInstance.GetWidth());
            Assert.Equal(new byte[] { 30, 30, 0, 0, 30, 30, 0, 0, 40, 40, 10, 10 }, Engine.Pixels(image)[..12]);

            using WGNegative negative = new WGNegative();
            negative.Create(idrs);
            // Each level becomes 255 minus itself, so 30 gives 225 and 0 gives 255.
            negative.Negative(image);
            Assert.Equal(new byte[] { 225, 225, 255, 255 }, Engine.Pixels(image)[..4]);

            using CImage color = Engine.NewImage(idrs, 1, 1, ColorMode.Color);
            using (CImagePixels access = color.m_wgInstance.GetImagePixels())
            {
                access.m_wgInstance.SetPixelColor(0, 0, new CIDRSColor { Red = 255 });
            }
            using CImage grey = color.m_wgInstance.Clone();
            // Greyscale changes only the clone: pure red becomes 76, about 0.3 of 255, while the
            // original keeps its three colour bytes.
            WGGreyscale.Greyscale(idrs, grey);
            Assert.Equal(ColorMode.Greyscale, grey.m_wgInstance.GetColorMode());
            Assert.Equal(new byte[] { 76 }, Engine.Pixels(grey));
            Assert.Equal(new byte[] { 255, 0, 0 }, Engine.Pixels(color));

            // The steps below find nothing on this image (no skew, corners at zero, an estimated
            // resolution of 300), and the pixels kept here must come back unchanged.
            byte[] kept = Engine.Pixels(image);
            using WGDeskew deskew = new WGDeskew();
            deskew.Create(idrs);
            Assert.Equal(0.0, deskew.Deskew(image).SkewAngle);
            using WGDarkBordersRemoval borders = new WGDarkBordersRemoval();
            borders.Create(idrs);
            borders.RemoveDarkBorders(image, true, 50, 200, 10);
            using WGDitherRemoval dither = new WGDitherRemoval();
            dither.Create(idrs);
            dither.RemoveDither(image);
            using WGLineRemoval lines = new WGLineRemoval();
            lines.Create(idrs);
            lines.RemoveLines(image, true, true);
            using WGPerspective perspective = new WGPerspective();
            perspective.Create(idrs);
            Assert.Equal(0, perspective.DetectDocumentCorners(image).BottomRight.X);
            using WGPunchHoleRemoval holes = new WGPunchHoleRemoval();
            holes.Create(idrs);
            holes.RemovePunchHole(image);
            using WGQualityAssessment quality = new WGQualityAssessment();
            quality.Create(idrs);
            Assert.Equal(300u, quality.EstimateResolution(image));
            Assert.Equal(kept, Engine.Pixels(image));

            // Blobs: one pixel at (0, 0); (2, 0), (3, 1) and (3, 2), joined by a corner. Single pixels go.
            using CImage specks = Engine.NewImage(idrs, 5, 3, ColorMode.Bitonal);
            using (CImagePixels access = specks.m_wgInstance.GetImagePixels())
            {
                // A default colour sets the pixel's bit, so the rows start as 0xA0, 0x10 and 0x10,
                // where 0x80 is the bit for x = 0.
                foreach ((uint x, uint y) in new[] { (0u, 0u), (2u, 0u), (3u, 1u), (3u, 2u) })
                    access.m_wgInstance.SetPixelColor(x, y, new CIDRSColor());
            }
            SinglePixelRemover remover = new SinglePixelRemover();
            using WGDespeckle despeckle = new WGDespeckle();
            despeckle.Create(idrs);
            despeckle.SetDespeckleCallback(remover);
            despeckle.Despeckle(specks);
            // The callback is asked height x width : count for each blob, with the single pixel
            // first. The corner-joined blob spans rows 0 to 2 and columns 2 to 3, which gives
            // 3x2:3. Only the one-pixel blob is removed, which clears 0x80 from row 0.
            Assert.Equal(new[] { "1x1:1", "3x2:3" }, remover.Asked);
            Assert.Equal(new byte[] { 0x20, 0x10, 0x10 }, Engine.Pixels(specks));

            // Passing a null image raises CIDRSException.
            Assert.Throws<CIDRSException>(() => rotate.Rotate((CImage)null, 90));
        }

        [Fact]
        public void AreasAnglesPagesAndResolutionsComeFromTheCaller()
        {
            using CIDRS idrs = Engine.NewIdrs();
            using CImage image = Engine.NewRamp(idrs, 3, 3);
            using CPolygon middle = new CPolygon(new WGPolygon(IntPtr.Zero).Create(new CIDRSRect { Left = 1, Top = 0, Right = 2, Bottom = 3 }), true);
            // The rectangle excludes Right and Bottom, so Right 2 and Bottom 3 cover only column
            // 1, in all three rows. Its levels 10, 40 and 70 become 245, 215 and 185.
            WGNegative.Negative(idrs, image, middle);
            Assert.Equal(new byte[] { 0, 245, 20, 30, 215, 50, 60, 185, 80 }, Engine.Pixels(image));

            using WGRotate rotate = new WGRotate();
            rotate.Create(idrs);
            // A 45-degree turn grows the 3 x 3 image to 5 x 5. Corners outside the old image take
            // the given fill of 7, and the centre keeps the old centre's 215.
            rotate.Rotate(image, 45, new CIDRSColor { Red = 7, Green = 7, Blue = 7 });
            byte[] turned = Engine.Pixels(image);
            Assert.Equal(25, turned.Length);
            Assert.Equal(7, turned[0]);
            Assert.Equal(215, turned[2 * 5 + 2]);

            using CImage paged = Engine.NewRamp(idrs, 3, 2);
            using CPage page = new CPage(new WGPage(IntPtr.Zero).Create(paged), true);
            // Turning the page turns the image it was made from. At -90 each new row is an old
            // column read from top to bottom, starting with the right column.
            rotate.Rotate(page, -90);
            Assert.Equal(new byte[] { 20, 50, 10, 40, 0, 30 }, Engine.Pixels(paged));

            using WGResize resize = new WGResize();
            resize.Create(idrs);
            using CImage color = Engine.NewImage(idrs, 4, 2, ColorMode.Color, 200);
            // Going from 200 to 100 halves the width from 4 to 2, and the result is greyscale, not
            // colour.
            resize.ResizeToResolution(color, 100);
            Assert.Equal(2u, color.m_wgInstance.GetWidth());
            Assert.Equal(100u, color.m_wgInstance.GetResolution());
            Assert.Equal(ColorMode.Greyscale, color.m_wgInstance.GetColorMode());
            using CImage unknown = Engine.NewImage(idrs, 4, 2, ColorMode.Greyscale, 0);
            // A resolution of 0 gives no ratio to scale by, and the call raises.
            Assert.Throws<CIDRSException>(() => resize.ResizeToResolution(unknown, 300));
        }
    }

    /// <summary>Says to remove the blobs of a single pixel; keeps what it was asked.</summary>
    internal class SinglePixelRemover : IDespeckleCallback
    {
        internal readonly List<string> Asked = new List<string>();

        /// <summary>
        /// Records height x width : count in the order asked, and says to remove the blob only when
        /// it has exactly one pixel.
        /// </summary>
        public bool RemoveBlobTest(uint uiBlobHeight, uint uiBlobWidth, uint uiBlobPixelsCount)
        {
            Asked.Add($"{uiBlobHeight}x{uiBlobWidth}:{uiBlobPixelsCount}");
            return uiBlobPixelsCount == 1;
        }
    }
}
