using System;
using System.Drawing;

namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// A Graphics that draws into an OffScreenBitmap.
    /// </summary>
    internal class OffScreenGraphics : IDisposable
    {
        private Graphics m_graphics;

        private OffScreenGraphics(Graphics graphics)
        {
            this.m_graphics = graphics;
        }

        public static OffScreenGraphics FromVirtualImage(OffScreenBitmap bitmap)
        {
            return new OffScreenGraphics(Graphics.FromImage(bitmap.Image));
        }

        /// <summary>
        /// Draws the src part of the off-screen bitmap into dest, scaled to fit.
        /// </summary>
        public static void DrawImage(Graphics graphics, OffScreenBitmap bitmap, Rectangle dest, Rectangle src)
        {
            graphics.DrawImage(bitmap.Image, dest, src, GraphicsUnit.Pixel);
        }

        public Graphics Graphics
        {
            get { return this.m_graphics; }
        }

        public void Dispose()
        {
            this.m_graphics.Dispose();
        }
    }
}
