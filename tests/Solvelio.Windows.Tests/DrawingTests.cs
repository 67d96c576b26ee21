/*
 * Renders the drawing helpers, the owner-drawn controls and the LED layout into white bitmaps,
 * then checks chosen pixels, so each test pins behaviour to coordinates rather than to whole
 * images. Draw makes the canvas, and CountPixels counts the pixels in a rectangle that pass a
 * predicate. IsInk calls a pixel dark when its brightness is below one half, and FormExTests
 * reuses it together with CountPixels. Tests that change static settings, such as the visual style
 * or the LED black background, restore them in finally blocks so that later tests see the
 * defaults.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Solvelio.Windows.Controls;
using Solvelio.Windows.Drawing;
using Solvelio.Windows.Drawing.LEDGraphics;
using Xunit;

namespace Solvelio.Windows.Tests
{
    public class DrawingTests
    {
        /// <summary>
        /// A bare IButtonItem whose properties are plain auto-properties, so PaintButton can be fed
        /// each state (pressed, focused, disabled) without a real control.
        /// </summary>
        private class Button : IButtonItem
        {
            public string Text { get; set; }
            public Image BackgroundImage { get; set; }
            public Font Font { get; set; }
            public Color ForeColor { get; set; }
            public Color BackColor { get; set; }
            public Rectangle Bounds { get; set; }
            public bool Focused { get; set; }
            public bool IsMouseDown { get; set; }
            public bool Enabled { get; set; }
            public Control Parent { get; set; }
            public bool IsFirstWordOnFirstLine { get; set; }
            public bool Stoped { get; set; }
            public object Tag { get; set; }
            public string Name { get; set; }
        }

        internal static int CountPixels(Bitmap bitmap, Rectangle area, Func<Color, bool> match)
        {
            int count = 0;
            // Bounds are half-open because Right and Bottom are excluded, so Rectangle(0, 0, 40,
            // 20) covers x 0 to 39 and y 0 to 19.
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (match(bitmap.GetPixel(x, y))) count++;
            return count;
        }

        internal static bool IsInk(Color c)
        {
            return c.GetBrightness() < 0.5f;
        }

        private static Bitmap Draw(int width, int height, Action<Graphics> draw)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // Starting from white is what lets IsInk and the not-white checks treat any
                // changed pixel as drawn.
                g.Clear(Color.White);
                draw(g);
            }
            return bitmap;
        }

        [Fact]
        public void ColourHelpersMoveLuminosityAndConvert()
        {
            Color c = Color.FromArgb(40, 120, 200);

            Assert.True(ControlPaintEx.Dark(c).GetBrightness() < c.GetBrightness());
            Assert.True(ControlPaintEx.DarkDark(c).GetBrightness() < ControlPaintEx.Dark(c).GetBrightness());
            Assert.True(ControlPaintEx.Light(c).GetBrightness() > c.GetBrightness());
            Assert.True(ControlPaintEx.LightLight(c).GetBrightness() > ControlPaintEx.Light(c).GetBrightness());
            Assert.InRange(ControlPaintEx.Dark(c).GetHue(), c.GetHue() - 2, c.GetHue() + 2);
            // The expected value is each channel taken from 255: 40, 120, 200 becomes 215, 135,
            // 55.
            Assert.Equal(Color.FromArgb(215, 135, 55), ControlPaintEx.Invert(c));
            // The expected values put the low byte of the Delphi colour into red, and a high byte
            // of FF gives Transparent.
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ControlPaintEx.DelphiColorToColor(0x000000FF).ToArgb());
            Assert.Equal(Color.Transparent, ControlPaintEx.DelphiColorToColor(0xFF000000));
        }

        [Fact]
        public void BordersCheckBoxAndDialogFrameDrawAtTheirEdges()
        {
            Rectangle box = new Rectangle(10, 10, 20, 20);
            using (Bitmap border = Draw(80, 60, g => ControlPaintEx.DrawBorder(g, new Rectangle(0, 0, 80, 60), 2, Color.Red)))
            using (Bitmap check = Draw(40, 40, g => ControlPaintEx.DrawCheckBox(g, Pens.Black, box, false)))
            using (Bitmap dialog = Draw(120, 60, g => ControlPaintEx.DrawDialogBorder(g, "Title", Color.White, Color.Black, SystemFonts.DefaultFont, new Rectangle(0, 0, 119, 59))))
            {
                // The 2-pixel red border covers x 0 and 1, so (1, 30) is red while the centre (40,
                // 30) stays white.
                Assert.Equal(Color.Red.ToArgb(), border.GetPixel(1, 30).ToArgb());
                Assert.Equal(Color.White.ToArgb(), border.GetPixel(40, 30).ToArgb());
                // The unchecked box spans x 10 to 29. Its left edge is marked, but its centre (20,
                // 20) stays white because no check mark is drawn.
                Assert.NotEqual(Color.White.ToArgb(), check.GetPixel(10, 20).ToArgb());
                Assert.Equal(Color.White.ToArgb(), check.GetPixel(20, 20).ToArgb());
                Assert.NotEqual(Color.White.ToArgb(), dialog.GetPixel(0, 30).ToArgb());
                // Dark pixels in this strip show that the title text was drawn in the header.
                Assert.True(CountPixels(dialog, new Rectangle(10, 10, 60, 20), IsInk) > 0);
            }
            // The expire frame on black, and a disabled check image that keeps its transparency.
            Draw(120, 60, g => ControlPaintEx.DrawDialogBorderExpire(g, Color.Black, Color.Black, new Rectangle(0, 0, 120, 60))).Dispose();
            // A fully transparent 4 by 4 bitmap: the greyed copy must keep alpha 0 at (1, 1).
            using (Bitmap clear = new Bitmap(4, 4))
                Assert.Equal(0, ControlPaintEx.GetUnenableImage(clear).GetPixel(1, 1).A);
        }

        [Fact]
        public void DrawTextSkipsNullTextAndRotatesAtRightAngles()
        {
            StringFormat format = new StringFormat();
            Font font = new Font(FontFamily.GenericSansSerif, 12f);
            using (Bitmap empty = Draw(100, 40, g =>
            {
                // Both overloads get null text and must return without drawing, which the zero ink
                // count below confirms.
                ControlPaintEx.DrawText(g, null, font, Color.Black, format, new Rectangle(0, 0, 100, 40));
                ControlPaintEx.DrawText1(g, null, font, Color.Black, format, new Rectangle(0, 0, 100, 40));
            }))
            using (Bitmap rotated = Draw(40, 100, g => ControlPaintEx.DrawText(g, "WWWW", font, Color.Black, Color.White, format, new Rectangle(0, 0, 40, 100), 90)))
            using (Bitmap back = Draw(40, 100, g => ControlPaintEx.DrawText(g, "WWWW", font, Color.Black, Color.White, format, new Rectangle(0, 0, 40, 100), 270)))
            {
                Assert.Equal(0, CountPixels(empty, new Rectangle(0, 0, 100, 40), IsInk));
                // Turned clockwise the text starts at the top and runs down; turned back it
                // starts at the bottom and runs up.
                Assert.True(CountPixels(rotated, new Rectangle(0, 0, 40, 20), IsInk) > 0);
                Assert.Equal(0, CountPixels(rotated, new Rectangle(0, 80, 40, 20), IsInk));
                Assert.True(CountPixels(back, new Rectangle(0, 80, 40, 20), IsInk) > 0);
                Assert.Equal(0, CountPixels(back, new Rectangle(0, 0, 40, 20), IsInk));
            }
            // A 30 by 10 black image goes into a 100 by 40 area. Black at the centre (50, 20) and
            // white at (5, 20) show that it is centred at its own size, not stretched to fill the
            // area.
            using (Image image = Draw(30, 10, g => g.Clear(Color.Black)))
            using (Bitmap centred = Draw(100, 40, g => ControlPaintEx.DrawImage(g, image, new Rectangle(0, 0, 100, 40))))
            {
                Assert.True(IsInk(centred.GetPixel(50, 20)));
                Assert.False(IsInk(centred.GetPixel(5, 20)));
            }
        }

        [Fact]
        public void PaintButtonShowsPressedFocusedAndDisabledFaces()
        {
            VisualStyle saved = VisualStyleManager.VisualStyle;
            try
            {
                foreach (VisualStyle style in new[] { VisualStyle.Default, VisualStyle.Metro })
                {
                    VisualStyleManager.VisualStyle = style;
                    // The bounds match the 80 by 40 canvas, so every comparison below covers the
                    // whole button face.
                    Button button = new Button { Text = "OK", Font = SystemFonts.DefaultFont, ForeColor = Color.Black, BackColor = Color.SteelBlue, Bounds = new Rectangle(0, 0, 80, 40), Enabled = true };
                    using (Bitmap normal = Draw(80, 40, g => ControlPaintEx.PaintButton(g, button)))
                    {
                        button.IsMouseDown = true;
                        button.Focused = true;
                        using (Bitmap pressed = Draw(80, 40, g => ControlPaintEx.PaintButton(g, button)))
                        {
                            button.IsMouseDown = false;
                            button.Focused = false;
                            button.Enabled = false;
                            using (Bitmap disabled = Draw(80, 40, g => ControlPaintEx.PaintButton(g, button)))
                            {
                                // The pressed face is checked for any non-white pixel and the
                                // normal face for a pixel darker than 0.3, before the two faces
                                // are compared pixel by pixel.
                                Assert.True(CountPixels(pressed, new Rectangle(0, 0, 80, 40), c => c != Color.FromArgb(255, 255, 255)) > 0);
                                Assert.True(CountPixels(normal, new Rectangle(0, 0, 80, 40), c => c.GetBrightness() < 0.3f) > 0);
                                int differs = 0;
                                for (int x = 0; x < 80; x++)
                                    for (int y = 0; y < 40; y++)
                                        if (normal.GetPixel(x, y) != pressed.GetPixel(x, y)) differs++;
                                Assert.True(differs > 0, style + ": pressed face equals the normal face");
                                // A single point in the lower half of the face must change colour
                                // when the button is disabled.
                                Assert.NotEqual(normal.GetPixel(40, 30), disabled.GetPixel(40, 30));
                            }
                        }
                    }
                }
            }
            finally
            {
                VisualStyleManager.VisualStyle = saved;
            }
        }

        [Fact]
        public void ControlElementPaintsSelectedPressedAndDisabledLooks()
        {
            ControlElement element = new ControlElement { Text = "7", Bounds = new Rectangle(0, 0, 60, 40), BackColor = Color.White, ForeColor = Color.Black };
            element.Selected = true;
            using (Bitmap selected = Draw(60, 40, element.Paint))
            {
                // When selected, the face at (5, 5) takes a fixed colour instead of BackColor, and
                // the text still shows in the middle block.
                Assert.Equal(Color.FromArgb(1, 131, 136).ToArgb(), selected.GetPixel(5, 5).ToArgb());
                Assert.True(CountPixels(selected, new Rectangle(20, 10, 20, 20), IsInk) > 0);
            }
            element.Selected = false;
            element.BackColor = Color.Gray;
            using (Bitmap normal = Draw(60, 40, element.Paint))
            {
                element.IsMouseDown = true;
                using (Bitmap pressed = Draw(60, 40, element.Paint))
                    Assert.True(pressed.GetPixel(5, 5).GetBrightness() > normal.GetPixel(5, 5).GetBrightness());
            }
            element.IsMouseDown = false;
            element.Enabled = false;
            using (Bitmap disabled = Draw(60, 40, element.Paint))
                Assert.Equal(0, CountPixels(disabled, new Rectangle(1, 1, 58, 38), c => c.ToArgb() == Color.Black.ToArgb()));
        }

        [Fact]
        public void ControlToBitmapSnapshotsDrawToImageControlsOnly()
        {
            TitleLabel label = new TitleLabel { Size = new Size(120, 30), Title = "Sum", Text = "42", BackColor = Color.White, ForeColor = Color.Black };
            // The snapshot has the control's own size, 120 by 30, and contains dark text.
            using (Bitmap snapshot = ControlPaintEx.ControlToBitmap(label))
            {
                Assert.Equal(new Size(120, 30), snapshot.Size);
                Assert.True(CountPixels(snapshot, new Rectangle(0, 0, 120, 30), IsInk) > 0);
            }
            label.Tag = "HIDDEN";
            // The same label tagged HIDDEN, and a plain Panel, both give null instead of a bitmap,
            // so callers must check the result.
            Assert.Null(ControlPaintEx.ControlToBitmap(label));
            Assert.Null(ControlPaintEx.ControlToBitmap(new Panel()));
        }

        /// <summary>
        /// The five regions of the 132 by 65 LED layout where dots may appear; any ink outside them
        /// counts as a stray dot.
        /// </summary>
        private static readonly Rectangle[] LedBlocks =
        {
            new Rectangle(0, 0, 132, 12), new Rectangle(0, 14, 56, 24), new Rectangle(63, 14, 64, 24),
            new Rectangle(0, 38, 56, 24), new Rectangle(63, 38, 64, 24)
        };

        private static Bitmap PaintLed()
        {
            // Initialize runs before GetInstance is asked for the drawer. The bitmap uses 24 bits
            // per pixel, the same format that the SetPixel check below locks with.
            LEDDrawerProvider.Initialize();
            Bitmap bitmap = new Bitmap(132, 65, PixelFormat.Format24bppRgb);
            LedGraphicLayout.GetInstance_TS4_132x65().OnPaint(bitmap, LEDDrawerProvider.GetInstance());
            return bitmap;
        }

        [Fact]
        public void LedLayoutDrawsDotsInsideItsBlocksOnly()
        {
            using (Bitmap bitmap = PaintLed())
            {
                // Block 2 must hold more than 20 dark pixels, and the left part of the top strip
                // more than 10.
                Assert.True(CountPixels(bitmap, LedBlocks[2], IsInk) > 20);
                Assert.True(CountPixels(bitmap, new Rectangle(0, 0, 48, 12), IsInk) > 10);
                int outside = 0;
                for (int x = 0; x < 132; x++)
                    for (int y = 0; y < 65; y++)
                        if (Array.TrueForAll(LedBlocks, b => !b.Contains(x, y)) && IsInk(bitmap.GetPixel(x, y))) outside++;
                Assert.Equal(0, outside);
            }
            // The letter, the digit and the space map to their full-width forms and back again.
            Assert.Equal("Ａ　１", LEDDrawer.ToSBC("A 1"));
            Assert.Equal("A 1", LEDDrawer.ToDBC("Ａ　１"));

            // A font file that is open elsewhere still loads, and text partly off the top left is clipped.
            string path = System.IO.Path.Combine(Application.StartupPath, "Font", "NR6X12.fnt");
            // The test keeps the font file open with FileShare.Read while LEDFont loads it, so
            // LEDFont must open the file for reading only.
            using (System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            using (Bitmap bitmap = Draw(30, 12, g => { }))
            {
                // Drawing at (-3, -2) pushes part of each glyph off the canvas. Those parts are
                // skipped, and more than 5 dark pixels remain.
                new LEDFont(path).DrawString(bitmap, "AB", -3, -2);
                Assert.True(CountPixels(bitmap, new Rectangle(0, 0, 30, 12), IsInk) > 5);
            }
            using (Bitmap bitmap = Draw(4, 2, g => { }))
            {
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, 4, 2), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                // In a 4 by 2 bitmap at 24 bits per pixel each row is 12 bytes, so x -1 on row 1
                // would address byte 12 - 3 = 9, the last pixel of row 0. The check that (3, 0)
                // stays white shows that a negative x is dropped instead.
                LEDFont.SetPixel(data, -1, 1);
                bitmap.UnlockBits(data);
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(3, 0).ToArgb());
            }
        }

        [Fact]
        public void LedBlackBackgroundDrawsLightDotsOnBlack()
        {
            // A static switch, reset in finally so that the other LED test still draws dark dots
            // on white.
            LEDFont.BlackBackgroundWhiteText = true;
            try
            {
                using (Bitmap bitmap = PaintLed())
                {
                    // (60, 64) is on the bottom row, outside every block, so it shows that the
                    // background itself is black.
                    Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(60, 64).ToArgb());
                    Assert.True(CountPixels(bitmap, LedBlocks[2], c => c.ToArgb() == Color.White.ToArgb()) > 20);
                }
            }
            finally
            {
                LEDFont.BlackBackgroundWhiteText = false;
            }
        }
    }
}
