/*
 * Paints its own background into a cached off-screen bitmap and draws its text over it. Resizing,
 * a new BackColor or setting BorderColor marks the cache stale. OnPaintBackground then rebuilds
 * the bitmap if the size changed, repaints it and copies it to the screen; otherwise it only
 * copies the cached bitmap. Under the user-control visual style the background is a flat fill with
 * a darker border. Otherwise it is a vertical gradient with layered border lines, all colours
 * offset from BackColor through GetColor.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Solvelio.Windows.Drawing;

namespace Solvelio.Windows.Controls
{
	/// <summary>
	/// Label drawn on a gradient background.
	/// </summary>
	public class GradientLabel : System.Windows.Forms.Control
	{
		private Color _bordercolor = Color.FromArgb(115, 130, 173);
		/// <summary>
		/// Once BorderColor is set this stays true, so painting no longer replaces the caller's
		/// colour with a derived one.
		/// </summary>
		private bool _bordercolorSet = false;
		/// <summary>
		/// Off-screen background and its Graphics. Both are replaced together when the size changes
		/// and disposed together.
		/// </summary>
		Bitmap gxBitmap;
		Graphics gxGraphics;
		/// <summary>
		/// The first paint still draws even though this starts false, because gxBitmap is null
		/// then.
		/// </summary>
		private bool _needRedraw = false;
		private StringAlignment _textalign = StringAlignment.Center;


		public Color BorderColor
		{
			get { return _bordercolor; }
			set
			{
				_bordercolor = value;
				_bordercolorSet = true;
				_needRedraw = true;
			}
		}

		#region TextAlign

		public StringAlignment TextAlign
		{
			get { return _textalign; }
			// Only the text, drawn fresh in OnPaint, uses this, so the background cache stays
			// valid; the change shows on the next paint.
			set { _textalign = value; }
		} 
		#endregion
        
		#region Constructor

		public GradientLabel() : base()
		{
			// The text is drawn in OnPaint rather than into the cached background, so invalidating
			// is enough and the bitmap is kept.
			this.TextChanged += new EventHandler(GradientLabel_TextChanged);
		} 
		#endregion

		#region Drawing methods

		protected override void OnResize(EventArgs e)
		{
			_needRedraw = true;
			base.OnResize (e);
		}

		/// <summary>
		/// The gradient is made from BackColor, so a new colour redraws it too.
		/// </summary>
		protected override void OnBackColorChanged(EventArgs e)
		{
			_needRedraw = true;
			base.OnBackColorChanged(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if ((gxBitmap != null && !_needRedraw))
			{
				e.Graphics.DrawImage(gxBitmap, 0, 0);
				return;
			}

			_needRedraw = false;

			// With an unchanged size, the existing bitmap is reused and painted over.
			if ((gxBitmap == null) || (this.gxBitmap.Width != this.Width || this.gxBitmap.Height != this.Height))
			{
				if (gxGraphics != null)
				{
					gxGraphics.Dispose();
				}
				if (gxBitmap != null)
				{
					gxBitmap.Dispose();
				}
				gxBitmap = new Bitmap(Width, Height);
				gxGraphics = Graphics.FromImage(gxBitmap);
			}
			Graphics g = this.gxGraphics;
			if (VisualStyleManager.VisualStyle == VisualStyle.UserControlScope)
			{

				g.Clear(this.BackColor);
		        ControlPaintEx.DrawBorder(g, ClientRectangle, 1, 
					ControlPaintEx.Dark(this.BackColor));
			}
			else
			{
				Color color = this.BackColor;
				int cR = color.R;
				int cG = color.G;
				int cB = color.B;
				int cMax = Math.Max(Math.Max(cR, cG), cB);

				Pen pen = DrawingElement.GetPen(_bordercolor);
				int oneStep = (255 - cB) / this.Width;
				if (oneStep == 0)
				{
					oneStep = 1;
				}
				Rectangle rect =  new Rectangle(3, 2, this.Width - 4, this.Height - 3);
	            // The 90-degree angle runs the gradient from top to bottom, from GetTopColor to
	            // GetBotColor.
	            LinearGradientBrush brush = new LinearGradientBrush(rect, this.GetTopColor(), this.GetBotColor(), 90.0f);
				g.FillRectangle(brush, this.ClientRectangle);
				brush.Dispose();

				// Unless the caller set BorderColor, the border is a colour derived from BackColor.
				if (!_bordercolorSet)
				{
					// Writing the field means the BorderColor getter returns the derived colour
					// after the first paint. Because the flag stays false, the colour is worked
					// out again from the current BackColor on each repaint.
					this._bordercolor = GetColor(-76, -80, -61);
				}
				// Two nested rectangles, each 2 pixels smaller than the last: the outer one uses
				// the border colour and the inner one a lighter tone. For a 100x20 label they are
				// (0,0,99,19) and (1,1,97,17).
				for (int i = 0; i < 2; i++)
				{
					if (i == 0)
					{
						pen = DrawingElement.GetPen(this._bordercolor);
					}
					else
					{
						pen = DrawingElement.GetPen(GetColor(+23, +9, -12));
					}
					rect = new Rectangle(i , i, 
						this.Width - 1 - (2 * i), this.Height - 1 - (2 * i));
					g.DrawRectangle(pen, rect);
				}

				// A darker line, then a tone close to BackColor one pixel further in, are drawn
				// along the top and left edges to give an inset look.
				pen = DrawingElement.GetPen(GetColor(-10, -20, -20));
				g.DrawLine(pen, 1, 1, this.Width - 3, 1);
				g.DrawLine(pen, 1, 1, 1, this.Height -2);

				pen = DrawingElement.GetPen(GetColor(+7, -3, -2));
				g.DrawLine(pen, 2, 2, this.Width - 3, 2);
				g.DrawLine(pen, 2, 2, 2, this.Height -2);


			}
			e.Graphics.DrawImage(this.gxBitmap, 0, 0);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			StringFormat format = new StringFormat();
			format.Alignment = this._textalign;
			format.LineAlignment = StringAlignment.Center;
			System.Drawing.SolidBrush brush = Solvelio.Windows.Drawing.DrawingElement.GetSolidBrush(this.ForeColor);
			Rectangle rect = new Rectangle(4, 4, Width - 8, Height - 8);
            // Text sits in a rectangle inset 4 pixels on each side, aligned horizontally by
            // TextAlign and centred vertically.
            Solvelio.Windows.Drawing.ControlPaintEx.DrawText(e.Graphics, Text, Font, this.ForeColor, format, rect);
			format.Dispose();
			base.OnPaint(e);
		}

		internal static Image GetCachedImage(Color color)
		{
			// When the colour has no entry, a 600x300 image of horizontal lines is drawn, getting
			// lighter row by row.
			Image image = (Image)cachedImages[color];
			if (image == null)
			{
				int width = 600;
				int height = 300;
				image = new Bitmap(width, height);
				Graphics gx = Graphics.FromImage(image);
				int cR = color.R;
				int cG = color.G;
				int cB = color.B;
				int cMax = Math.Max(Math.Max(cR, cG), cB);

				// For a 600-pixel width this is 0 for every byte value, so it becomes 1 and each
				// channel gains 1 per row, up to 255. Starting from (200,200,250), blue reaches
				// 255 after 5 rows and red and green after 55.
				int oneStep = (255 - cB) / width;
				if (oneStep == 0)
				{
					oneStep = 1;
				}
				for (int y = 3; y < height - 2; y++)
				{
					cR = Math.Min(255, cR + oneStep);
					cG = Math.Min(255, cG + oneStep);
					cB = Math.Min(255, cB + oneStep);

					color = Color.FromArgb((byte)cR, (byte)cG, (byte)cB);
					Pen pen = DrawingElement.GetPen(color);
					gx.DrawLine(pen, 3, y, width - 3, y);
				}
				gx.Dispose();

			}
			return image;
		}

		private Color GetTopColor()
		{
			return GetColor(+15, +5, +13);
		}

		private Color GetBotColor()
		{
			return GetColor(+48, +33, +21);
		}

		private Color GetColor(int R, int G, int B)
		{
			return GetColor(this.BackColor, R, G, B);
		}

		/// <summary>
		/// Adds a signed offset to each channel and clamps the result to 0..255. For example,
		/// BackColor (200,120,10) with (-76,-80,-61) gives (124,40,0). The result is opaque.
		/// </summary>
		private Color GetColor(Color color, int R, int G, int B)
		{
			int toR;
			if (R > 0)
			{
				toR = ((color.R + R) > 255? 255 : color.R + R);
			}
			else
			{
				toR =  ((color.R + R) < 0? 0 : color.R + R);
			}
			int toG;
			if (G > 0)
			{
				toG = ((color.G + G) > 255? 255 : color.G + G);
			}
			else
			{
				toG =  ((color.G + G) < 0? 0 : color.G + G);
			}
			int toB;
			if (B > 0)
			{
				toB = ((color.B + B) > 255? 255 : color.B + B);
			}
			else
			{
				toB =  ((color.B + B) < 0? 0 : color.B + B);
			}
			return Color.FromArgb(toR, toG, toB);
		}

		private static Hashtable cachedImages = new Hashtable();

		#endregion

		#region Event handlers
		private void GradientLabel_TextChanged(object sender, EventArgs e)
		{
			this.Invalidate();
		}
		#endregion

		#region Clean

		protected override void Dispose(bool disposing)
		{
			// Releases only this control's off-screen objects; the static image table is shared
			// and left as it is.
			if (disposing)
			{
				if (gxGraphics != null)
				{
					gxGraphics.Dispose();
				}
				if (gxBitmap != null)
				{
					gxBitmap.Dispose();
				}
			}
			base.Dispose (disposing);
        }
		#endregion
	}
}
