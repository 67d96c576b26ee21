using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// Drawing helpers for the overlay: screen capture, translucent fills and a GDI copy.
    /// </summary>
    internal static class ExtendDraw
    {
        private const int SRCCOPY = 0x00CC0020;

        [DllImport("coredll.dll", EntryPoint = "BitBlt")]
        private static extern bool BitBlt_CE(IntPtr hdcDest, int x, int y, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rop);

        /// <summary>
        /// Copies the screen area into the bitmap, at its top-left corner.
        /// </summary>
        public static void CopyScreen(OffScreenBitmap bitmap, Rectangle screenArea)
        {
            using (Graphics graphics = Graphics.FromImage(bitmap.Image))
            {
                graphics.CopyFromScreen(screenArea.Location, Point.Empty, screenArea.Size);
            }
        }

        /// <summary>
        /// Fills each rectangle with the colour at the same index, blended over what the bitmap
        /// holds; nothing is drawn outside bounds.
        /// </summary>
        public static void BlendRects(OffScreenBitmap bitmap, Rectangle bounds, Rectangle[] rects, Color[] colors)
        {
            using (Graphics graphics = Graphics.FromImage(bitmap.Image))
            {
                graphics.SetClip(bounds);
                for (int i = 0; i < rects.Length; i++)
                {
                    using (Brush brush = new SolidBrush(colors[i]))
                    {
                        graphics.FillRectangle(brush, rects[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Copies rect's size from (x, y) of src to rect in dest through GDI (Windows CE only).
        /// </summary>
        public static void BitBlt(Graphics dest, Rectangle rect, Graphics src, int x, int y)
        {
            IntPtr hdcDest = dest.GetHdc();
            IntPtr hdcSrc = src.GetHdc();
            try
            {
                BitBlt_CE(hdcDest, rect.X, rect.Y, rect.Width, rect.Height, hdcSrc, x, y, SRCCOPY);
            }
            finally
            {
                src.ReleaseHdc(hdcSrc);
                dest.ReleaseHdc(hdcDest);
            }
        }
    }
}
