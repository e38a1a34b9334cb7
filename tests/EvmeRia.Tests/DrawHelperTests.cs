/*
 * Checks DrawHelper's image routines against small bitmaps built in code. Bands draws a 200x100
 * strip in three colours, and Hue names a pixel as red, green, blue or '?', so a test can read
 * which band ended up where after resizing or cropping. The thumbnail and twist tests also check
 * that the helper disposes the bitmap it is given. The verification-image test counts coloured
 * pixels in each character's slot to show that every character was drawn.
 */
using System;
using System.Drawing;
using ALRITRA.ClassLibrary;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>DrawHelper's thumbnails, wave distortion and verification image.</summary>
    public class DrawHelperTests
    {
        /// <summary>200x100: green up to x 30, red up to x 100, blue after.</summary>
        private static Bitmap Bands()
        {
            // The bands are 15%, 35% and 50% of the width, so on any stretched copy the colour
            // borders sit at 0.15 and 0.5 of its width.
            Bitmap bitmap = new Bitmap(200, 100);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.FillRectangle(Brushes.Lime, 0, 0, 30, 100);
                g.FillRectangle(Brushes.Red, 30, 0, 70, 100);
                g.FillRectangle(Brushes.Blue, 100, 0, 100, 100);
            }
            return bitmap;
        }

        private static char Hue(Bitmap bitmap, int x, int y)
        {
            Color c = bitmap.GetPixel(x, y);
            // Only near-pure colours are named. Blended pixels at band borders give '?', so each
            // sample point has to sit well inside a band.
            return c.R > 200 && c.G < 60 && c.B < 60 ? 'r' : c.G > 200 && c.R < 60 && c.B < 60 ? 'g' : c.B > 200 && c.R < 60 && c.G < 60 ? 'b' : '?';
        }

        [Fact]
        public void ThumbnailModesScaleFitAndCrop()
        {
            Bitmap source = Bands();
            // Mode 0 stretches to exactly 50x40. The borders land at x 7.5 and 25, so x 3, 15 and
            // 40 read green, red and blue.
            using (Bitmap scaled = DrawHelper.GetThumbnail(source, 50, 40, 0))
            {
                Assert.Equal(new Size(50, 40), scaled.Size);
                Assert.Equal("grb", "" + Hue(scaled, 3, 20) + Hue(scaled, 15, 20) + Hue(scaled, 40, 20));
            }
            // GetThumbnail disposes its source. Width on a disposed Bitmap throws
            // ArgumentException, so each later call gets a fresh Bands().
            Assert.Throws<ArgumentException>(() => source.Width);
            using (Bitmap byWidth = DrawHelper.GetThumbnail(Bands(), 50, 40, 1))
            using (Bitmap byHeight = DrawHelper.GetThumbnail(Bands(), 50, 40, 2))
            using (Bitmap unknownMode = DrawHelper.GetThumbnail(Bands(), 50, 40, 7))
            {
                // Mode 1 keeps the width and scales the height, 100*50/200 = 25. Mode 2 keeps the
                // height, giving a width of 200*40/100 = 80.
                Assert.Equal(new Size(50, 25), byWidth.Size);
                Assert.Equal(new Size(80, 40), byHeight.Size);
                // An unrecognised mode gives the same stretched 50x40 result as mode 0, with green
                // still at x 3.
                Assert.Equal(new Size(50, 40), unknownMode.Size);
                Assert.Equal('g', Hue(unknownMode, 3, 20));
            }
            using (Bitmap cropped = DrawHelper.GetThumbnail(Bands(), 50, 40, 3))
            {
                Assert.Equal(new Size(50, 40), cropped.Size);
                // The expected letters match a centred 125x100 window (the 50:40 ratio) scaled by
                // 0.4. Red from x 37.5 to 100 maps to 0..25 and blue maps to 25..50, so green is
                // cropped away.
                Assert.Equal("rrb", "" + Hue(cropped, 3, 20) + Hue(cropped, 20, 20) + Hue(cropped, 40, 20));
            }
        }

        [Fact]
        public void TwistShiftsRowsAndDropsWhatFallsOutside()
        {
            Bitmap black = new Bitmap(40, 20);
            using (Graphics g = Graphics.FromImage(black))
            {
                g.Clear(Color.Black);
            }
            // The offsets the test expects fit a sine whose period is the image height. sin(π/2) =
            // 1 gives +3 at row 0, and sin(π + π/2) = -1 gives -3 at row 10.
            using (Bitmap twisted = DrawHelper.TwistImage(black, true, 3, Math.PI / 2))
            {
                int white = Color.White.ToArgb(), dark = Color.Black.ToArgb();
                Assert.Equal(new Size(40, 20), twisted.Size);
                // row 0 moves 3 right, row 10 moves 3 left; the uncovered edge stays white
                Assert.Equal(new[] { white, dark, dark }, new[] { twisted.GetPixel(2, 0).ToArgb(), twisted.GetPixel(3, 0).ToArgb(), twisted.GetPixel(39, 0).ToArgb() });
                // On row 10, source column 39 lands at 36. Columns 37 to 39 receive nothing and
                // stay white.
                Assert.Equal(new[] { dark, dark, white }, new[] { twisted.GetPixel(0, 10).ToArgb(), twisted.GetPixel(36, 10).ToArgb(), twisted.GetPixel(37, 10).ToArgb() });
            }
            // TwistImage also disposes the bitmap it was given.
            Assert.Throws<ArgumentException>(() => black.Width);
        }

        [Fact]
        public void VerificationImageDrawsEveryCharacter()
        {
            // The width is 4 characters times 20, and the height is the 30 passed in.
            using (Bitmap image = DrawHelper.CreateVerificationImage("A7K9", 20, 30))
            {
                Assert.Equal(new Size(80, 30), image.Size);
                // coloured (not grey) pixels in each character's 18-pixel slot
                int[] inked = new int[4];
                // Only the first 72 columns are scanned, so x / 18 always falls in slots 0 to 3.
                for (int x = 0; x < 72; x++)
                {
                    for (int y = 0; y < image.Height; y++)
                    {
                        Color c = image.GetPixel(x, y);
                        // A sum under 600 skips near-white background, and the R==G==B test skips
                        // greys. Only coloured ink is counted.
                        inked[x / 18] += c.R + c.G + c.B < 600 && !(c.R == c.G && c.G == c.B) ? 1 : 0;
                    }
                }
                // The failure message lists all four counts, so a blank slot shows which character
                // is missing.
                Assert.All(inked, n => Assert.True(n > 20, string.Join(",", inked)));
            }
        }
    }
}
