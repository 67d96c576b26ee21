/*
 * Draws a radio button entirely by itself. The static constructor decodes four state images from
 * base64 resource strings into shared dictionaries keyed by the state constants. OnPaint picks one
 * image from Checked and Enabled, lays out the image and the text according to RadioPosition, and
 * draws both. A mouse press checks the control through the Checked setter, which raises
 * OnCheckedChanged. That unchecks every other RadioButtonEx with the same parent before
 * CheckedChanged fires, so siblings act as one exclusive group.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using Solvelio.Windows.Drawing;
using System.Runtime.CompilerServices;
using Solvelio.Design.Serialization;

namespace Solvelio.Windows.Controls
{
    public class RadioButtonEx : Control
    {
        bool _checked = false;
        /// <summary>
        /// Off-screen bitmap and its Graphics are created together in OnPaint and replaced whenever
        /// the control size changes; Dispose relies on both being set together.
        /// </summary>
        Bitmap gxBitmap = null;
        Graphics gxGraphics = null;
        public event EventHandler CheckedChanged;
        /// <summary>
        /// Static field initializers run before this body, so both dictionaries already exist here;
        /// each of the four state keys gets its raw bytes and a decoded image from the same
        /// resource string.
        /// </summary>
        static RadioButtonEx()
        {
            _radioBuffers.Add(OFF, Convert.FromBase64String(Solvelio.Windows.Controls.Properties.Resources.png_btn_radio_off));
            _radioBuffers.Add(OFF_DISABLE, Convert.FromBase64String(Solvelio.Windows.Controls.Properties.Resources.png_btn_radio_off_disable));
            _radioBuffers.Add(ON, Convert.FromBase64String(Solvelio.Windows.Controls.Properties.Resources.png_btn_radio_on));
            _radioBuffers.Add(ON_DISABLE, Convert.FromBase64String(Solvelio.Windows.Controls.Properties.Resources.png_btn_radio_on_disable));

            _radioImages.Add(OFF, DesignSerializeHelper.StringToImage(Solvelio.Windows.Controls.Properties.Resources.png_btn_radio_off));
            _radioImages.Add(OFF_DISABLE, DesignSerializeHelper.StringToImage(Solvelio.Windows.Controls.Properties.Resources.png_btn_radio_off_disable));
            _radioImages.Add(ON, DesignSerializeHelper.StringToImage(Solvelio.Windows.Controls.Properties.Resources.png_btn_radio_on));
            _radioImages.Add(ON_DISABLE, DesignSerializeHelper.StringToImage(Solvelio.Windows.Controls.Properties.Resources.png_btn_radio_on_disable));
        }

        public const string OFF = "off";
        public const string OFF_DISABLE = "off_disable";
        public const string ON = "on";
        public const string ON_DISABLE = "on_disable";
        /// <summary>
        /// Size of one radio image frame; OnPaint lays out the image and text around it, and
        /// DrawRadio copies this region of the source image.
        /// </summary>
        private static Size RADIO_SIZE = new Size(29, 36);
        private static Dictionary<string, byte[]> _radioBuffers = new Dictionary<string, byte[]>();
        private static Dictionary<string, Image> _radioImages = new Dictionary<string, Image>();

        public RadioButtonEx()
        {
        }

        public bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                // Returning on an unchanged value keeps repeat assignments, such as clicking an
                // already checked button, from raising CheckedChanged again or repainting.
                if (_checked == value)
                {
                    return;
                }
                _checked = value;
                OnCheckedChanged(EventArgs.Empty);
                Invalidate();
            }
        }

        private ImagePosition _radioPosition = ImagePosition.Left;

        public ImagePosition RadioPosition
        {
            get { return _radioPosition; }
            // A new position shows only at the next paint, since this setter does not invalidate.
            set { _radioPosition = value; }
        }

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            // Checking this control clears every other RadioButtonEx with the same parent. Each
            // sibling that was checked raises its own CheckedChanged before this one does;
            // unchecked siblings stop at the setter's early return, so the cascade goes no
            // further.
            if (Checked && Parent != null)
            {
                foreach (Control control in Parent.Controls)
                {
                    if (control is RadioButtonEx && control != this)
                    {
                        ((RadioButtonEx)control).Checked = false;
                    }
                }
            }
            if (CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
        }

        /// <summary>
        /// Left empty because OnPaint clears the whole surface with BackColor itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Rebuild the buffer only when it is missing or its size differs from the control,
            // disposing the old pair first.
            if (gxBitmap == null || gxBitmap.Width != Width || gxBitmap.Height != Height)
            {
                if (gxBitmap != null)
                {
                    gxBitmap.Dispose();
                }
                if (gxGraphics != null)
                {
                    gxGraphics.Dispose();
                }
                gxBitmap = new Bitmap(Width, Height);
                gxGraphics = Graphics.FromImage(gxBitmap);
            }

            Graphics g = e.Graphics;
            // Disabled controls draw their text in gray whatever ForeColor is.
            Color foreColor = Enabled ? ForeColor : Color.Gray;

            Rectangle imageRect, textRect;

            int margin = 6;

            StringFormat sf = null;
            // With the default Left position and a 100 by 40 control, the image sits at (0, 2)
            // sized 29 by 36, and the text box starts at x 35 with width 65. Top centers the image
            // horizontally at x 35 and starts the text 6 pixels below its bottom, at y 42.
            switch (RadioPosition)
            {
                case ImagePosition.Top:
                    imageRect = new Rectangle((Width - RADIO_SIZE.Width) / 2, 0, RADIO_SIZE.Width, RADIO_SIZE.Height);
                    textRect = new Rectangle(0, imageRect.Bottom + margin, Width, Height - imageRect.Bottom - margin);
                    sf = DrawingElement.MiddleCenterStringFormat;
                    break;
                case ImagePosition.Bottom:
                    imageRect = new Rectangle((Width - RADIO_SIZE.Width) / 2, Height - RADIO_SIZE.Height, RADIO_SIZE.Width, RADIO_SIZE.Height);
                    textRect = new Rectangle(0, 0, Width, Height - imageRect.Height - margin);
                    sf = DrawingElement.TopCenterStringFormat;
                    break;
                case ImagePosition.Right:
                    imageRect = new Rectangle(Width - RADIO_SIZE.Width, (Height - RADIO_SIZE.Height) / 2, RADIO_SIZE.Width, RADIO_SIZE.Height);
                    textRect = new Rectangle(0, 0, Width - imageRect.Width - margin, Height);
                    sf = DrawingElement.MiddleLeftStringFormat;
                    break;
                default:
                    imageRect = new Rectangle(0, (Height - RADIO_SIZE.Height) / 2, RADIO_SIZE.Width, RADIO_SIZE.Height);
                    textRect = new Rectangle(imageRect.Right + margin, 0, Width - imageRect.Right - margin, Height);
                    sf = DrawingElement.MiddleLeftStringFormat;
                    break;
            }

            // Each branch overwrites the initial OFF, so the four combinations of Checked and
            // Enabled map one-to-one onto the image keys.
            string state = OFF;
            if (Checked)
            {
                if (Enabled)
                {
                    state = ON;
                }
                else
                {
                    state = ON_DISABLE;
                }
            }
            else
            {
                if (Enabled)
                {
                    state = OFF;
                }
                else
                {
                    state = OFF_DISABLE;
                }
            }
            // Clearing here stands in for the suppressed background paint.
            g.Clear(BackColor);
            DrawRadio(g, state, imageRect);
            ControlPaintEx.DrawText(g, Text, Font, foreColor, sf, textRect);
            base.OnPaint(e);
        }

        private void DrawRadio(Graphics graphics, string state, Rectangle radioRect)
        {
            bool notUseBuffer = false;
            // The 29 by 36 source region is drawn into radioRect, which OnPaint always sizes to
            // RADIO_SIZE, so that region is copied without scaling.
            Rectangle sourceRect = new Rectangle(0, 0, RADIO_SIZE.Width, RADIO_SIZE.Height);
            if (!notUseBuffer)
            {
                // The indexer throws for a key the static constructor did not add; OnPaint passes
                // only the four state constants.
                Image image = _radioImages[state];
                graphics.DrawImage(image, radioRect, sourceRect, GraphicsUnit.Pixel);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Mouse down only ever checks. A checked button can be cleared by a sibling or by
            // code, not by clicking it.
            Checked = true;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Repaint because the chosen image and the text color both depend on Enabled.
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // gxGraphics is not checked separately because OnPaint assigns it whenever it assigns
            // gxBitmap.
            if (disposing && gxBitmap != null)
            {
                gxGraphics.Dispose();
                gxBitmap.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
