/*
 * Full-screen overlay form that shows a captured image of the screen beneath it, darkened by its
 * translucent back color, with a thin shaded frame around the client area and whatever a subclass
 * draws in Render on top. Load and Activated drive a two-step cycle through m_initState. A call
 * that sees state 0 runs PreInit after the base handler; PreInit sizes the form to the primary
 * screen, captures that area and, on Pocket PC, hides the task bar. The next call sees state 1 and
 * runs PostInit first, which restores the task bar and reapplies the bounds. Both bitmaps are
 * static, so all instances share them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Solvelio.Windows.Controls
{
    public class OverlayForm : Form
    {
        private static OffScreenBitmap m_backgroundBitmap;
        private System.Drawing.Rectangle m_backgroundBounds;
        private int m_initState;
        private static OffScreenBitmap m_offScreenBitmap;
        private System.Drawing.Rectangle m_taskBarRect = System.Drawing.Rectangle.Empty;

        public OverlayForm()
        {
            if (!Platform.IsPocketPC)
            {
                // Inside this branch IsPocketPC is false, so the conditionals pick no border and
                // Normal.
                this.FormBorderStyle = Platform.IsPocketPC ? System.Windows.Forms.FormBorderStyle.FixedDialog : System.Windows.Forms.FormBorderStyle.None;

                this.MinimizeBox = false;
                this.MaximizeBox = false;
                this.ControlBox = false;

                this.WindowState = Platform.IsPocketPC ? System.Windows.Forms.FormWindowState.Maximized : System.Windows.Forms.FormWindowState.Normal;
            }

            // Allow a translucent back color
            if (System.Environment.OSVersion.Platform != System.PlatformID.WinCE)
            {
                Type type = this.GetType();
                if (type != null)
                {
                    // SetStyle is protected on Control, hence the NonPublic flag in the lookup.
                    System.Reflection.MethodInfo method = type.GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                    if (method != null)
                    {
                        // Sets the style through reflection, as the comment above says, so that a
                        // translucent back color is accepted.
                        method.Invoke(this, new System.Object[] { ControlStyles.SupportsTransparentBackColor, true });
                    }
                }
            }

            // Semi-transparent black with alpha 0xA0, which OnPaint blends over the whole captured
            // screen.
            this.BackColor = Color.FromArgb(unchecked((int)0xA0000000));
            ClipClientRect = false;
        }

        private void PreInit()
        {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;

            // Adjust height so that middle of form is visible      
            if (Platform.IsPocketPC && this.Menu != null)
                bounds.Height -= SystemInformation.MenuHeight;

            // The overlay covers the screen area it captures.
            this.Bounds = bounds;
            // The capture reads the form's bounds and size, so it must come after they are set.
            // The task bar is hidden only after the capture, and its rectangle is kept for
            // ShowTaskBar.
            PrepareBackground();

            if (Platform.IsPocketPC)
                m_taskBarRect = Platform.HideTaskBar();

            m_initState = 1;
        }

        private void PostInit()
        {
            if (Platform.IsPocketPC)
                Platform.SendBackTaskBar();

            Rectangle bounds = Screen.PrimaryScreen.Bounds;

            // Adjust height so that middle of form is visible      
            if (Platform.IsPocketPC && this.Menu != null)
                bounds.Height -= SystemInformation.MenuHeight;

            // PreInit already sized the form to these bounds before the background capture; they
            // are applied once more through the platform call.
            Platform.SetBounds(this.Handle, bounds);

            if (Platform.IsPocketPC)
            {
                if (!TaskBarRect.IsEmpty)
                    Platform.ShowTaskBar(m_taskBarRect);
            }

            m_initState = 0;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        protected virtual Rectangle CalcClientRect()
        {
            return ClientRectangle;
        }

        internal static OffScreenBitmap GetBackgroundBitmap()
        {
            if (m_backgroundBitmap == null)
            {
                // The bitmap is square with the longer screen side, so a 240 by 320 screen gives
                // 320 by 320 and either orientation fits.
                int backgroundBitmapSize = Math.Max(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);

                // Stores screenshot of desktop
                m_backgroundBitmap = new OffScreenBitmap(backgroundBitmapSize, backgroundBitmapSize);
            }
            return m_backgroundBitmap;
        }

        internal static OffScreenBitmap GetOffScreenBitmap()
        {
            if (m_offScreenBitmap == null)
            {
                int backgroundBitmapSize = Math.Max(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);

                // Stores background while transition is happening
                m_offScreenBitmap = new OffScreenBitmap(backgroundBitmapSize, backgroundBitmapSize);
            }
            return m_offScreenBitmap;
        }

        /// <summary>
        /// Adds eight rectangles around orig: four strips d thick along its sides and four corner
        /// squares of side d / 2. For orig (10, 10, 100, 50) and d = 2, the left strip is (8, 10,
        /// 2, 50), the bottom strip is (10, 60, 100, 2) and the top-left square is (9, 9, 1, 1).
        /// </summary>
        private void GetRects(List<Rectangle> r, Rectangle orig, int d)
        {
            r.Add(new Rectangle(orig.X - d, orig.Y, d, orig.Height));
            r.Add(new Rectangle(orig.Right, orig.Y, d, orig.Height));
            r.Add(new Rectangle(orig.X, orig.Y - d, orig.Width, d));
            r.Add(new Rectangle(orig.X, orig.Bottom, orig.Width, d));

            int cs = d / 2;

            r.Add(new Rectangle(orig.X - cs, orig.Y - cs, cs, cs));
            r.Add(new Rectangle(orig.Right, orig.Y - cs, cs, cs));
            r.Add(new Rectangle(orig.X - cs, orig.Bottom, cs, cs));
            r.Add(new Rectangle(orig.Right, orig.Bottom, cs, cs));
        }

        protected override void OnActivated(EventArgs e)
        {
            // The state is read once, before either step, so PreInit setting it to 1 cannot also
            // run PostInit in the same call. Load followed by Activated therefore runs PreInit and
            // then PostInit, and later activations keep alternating.
            int initState = m_initState;

            if (initState == 1)
                PostInit();

            base.OnActivated(e);

            if (initState == 0)
                PreInit();
        }


        protected override void OnDeactivate(EventArgs e)
        {
            // If a task bar rectangle was recorded, the task bar is shown again whenever the
            // overlay loses activation.
            if (Platform.IsPocketPC)
            {
                if (!TaskBarRect.IsEmpty)
                    Platform.ShowTaskBar(m_taskBarRect);
            }

            base.OnDeactivate(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            int initState = m_initState;

            if (initState == 1)
                PostInit();

            base.OnLoad(e);

            if (initState == 0)
                PreInit();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            OffScreenBitmap offscreen = GetOffScreenBitmap();
            OffScreenBitmap backgroundBitmap = GetBackgroundBitmap();

            // Cache the client rect
            Rectangle bounds = this.Bounds;
            Rectangle cr = CalcClientRect();

            using (OffScreenGraphics graphics = OffScreenGraphics.FromVirtualImage(offscreen))
            {
                // The background and frame are redrawn unless ClipClientRect is set and the
                // invalid area lies wholly inside the client rectangle.
                if (!ClipClientRect || !cr.Contains(e.ClipRectangle))
                {
                    OffScreenGraphics.DrawImage(graphics.Graphics, backgroundBitmap, this.Bounds, m_backgroundBounds);

                    // This ends as 2 times the truncated DpiY / 96: 96 dpi gives 2, 192 dpi gives
                    // 4, and 144 dpi still gives 2.
                    int inflateVal = 2;
                    // OK, remember this is pixel size not logical size so we may need to resize depending 
                    // on screen resolution. This code makes the 2 pixel look decent on all resolutions
                    inflateVal *= (int)(e.Graphics.DpiY / 96);

                    // The first rectangle is the whole form, and the eight from GetRects form the
                    // frame. colors matches them index for index, so the screen gets BackColor and
                    // the frame a less opaque black.
                    List<Rectangle> rectangles = new List<Rectangle>(new Rectangle[] { Bounds });
                    GetRects(rectangles, cr, inflateVal);

                    Color[] colors = new Color[] {
						this.BackColor,
						Color.FromArgb(0x50000000),
						Color.FromArgb(0x50000000),
						Color.FromArgb(0x50000000),
						Color.FromArgb(0x50000000),
						Color.FromArgb(0x50000000),
						Color.FromArgb(0x50000000),
						Color.FromArgb(0x50000000),
						Color.FromArgb(0x50000000)
					};

                    ExtendDraw.BlendRects(offscreen, this.Bounds, rectangles.ToArray(), colors);
                }

                // Render through virtual image
                Render(graphics.Graphics, new Point(0, 0));

                // On Windows CE the buffer is copied with BitBlt. Elsewhere, the form-sized
                // top-left part of the off-screen image is drawn at the form's position.
                if (Environment.OSVersion.Platform == System.PlatformID.WinCE)
                {
                    ExtendDraw.BitBlt(e.Graphics, new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height), graphics.Graphics, 0, 0);
                }
                else
                {
                    e.Graphics.DrawImage(offscreen.Image, bounds.X, bounds.Y, new Rectangle(0, 0, bounds.Width, bounds.Height), GraphicsUnit.Pixel);
                }
            }
        }

        /// <summary>
        /// Left empty so nothing is erased before OnPaint, which always copies the full form from
        /// the off-screen buffer.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
           
        }

        public void PrepareBackground()
        {
            CalcClientRect();

            OffScreenBitmap backgroundBitmap = GetBackgroundBitmap();

            // OnPaint reads the capture back from this form-sized region at the bitmap's top-left.
            m_backgroundBounds = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);

            ExtendDraw.CopyScreen(backgroundBitmap, this.Bounds);
        }

        /// <summary>
        /// Hook for subclasses, called on each paint with the off-screen Graphics after the
        /// background and frame, so anything drawn here lands on top.
        /// </summary>
        protected virtual void Render(Graphics g, Point offset)
        {
        }
        /// <summary>
        /// When true, paints confined to the client rectangle reuse the background and frame
        /// already in the off-screen buffer.
        /// </summary>
        protected bool ClipClientRect
        {
            get;
            set;
        }

        private System.Drawing.Rectangle TaskBarRect
        {
            get { return m_taskBarRect; }
        }

        /// <summary>
        /// Reads and writes the topmost flag through the window handle, calling SetTopMost only
        /// when the value changes.
        /// </summary>
        public bool TopMost
        {
            get { return Platform.GetTopMost(this.Handle); }
            set
            {
                if (TopMost != value)
                    Platform.SetTopMost(this.Handle, value);
            }
        }
    }
}
