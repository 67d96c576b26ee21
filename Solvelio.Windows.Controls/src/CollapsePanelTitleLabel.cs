/*
 * Paints a collapsible panel's title strip. It clears the control to its parent's back colour,
 * then draws an inset strip in its own back colour with the text, a bottom border line and a
 * collapse glyph that follows Collapsed. Setting Collapsed, or changing BorderColor, repaints the
 * control, and the protected margins let subclasses move the strip and the text.
 */
using System.Drawing;
using System.Windows.Forms;
using Solvelio.Windows.Drawing;

namespace Solvelio.Windows.Controls
{
	public class CollapsePanelTitleLabel : Control
	{
		public bool Collapsed
		{
			get
			{
				return this._collapsed;
			}
			set
			{
				this._collapsed = value;
				this.Invalidate();
			}
		}

		public Color BorderColor
		{
			get
			{
				return this.borderColor;
			}
			set
			{
				if (value == this.borderColor)
				{
					return;
				}
				this.borderColor = value;
				this.Invalidate();
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Requires a Parent, whose BackColor fills the margins; with a height of 60 the strip
		/// spans y 15 to 60 and the 24 px glyph sits 16 px past the strip's left edge at y 30,
		/// while the text starts 42 px in so it clears the glyph.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			StringFormat stringFormat = new StringFormat();
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.Alignment = StringAlignment.Near;
			Graphics graphics = e.Graphics;
			graphics.Clear(this.Parent.BackColor);
			Rectangle stripRect = new Rectangle(this._marginX, this._marginY, base.Width - 2 * this._marginX, base.Height - this._marginY);
			graphics.FillRectangle(DrawingElement.GetSolidBrush(this.BackColor), stripRect);
			Rectangle textRect = new Rectangle(stripRect.Left + this._textMargin, stripRect.Top, stripRect.Width - this._textMargin, stripRect.Height);
			graphics.DrawString(this.Text, this.Font, DrawingElement.GetSolidBrush(this.ForeColor), textRect, stringFormat);
			graphics.DrawLine(DrawingElement.GetPen(this.BorderColor), stripRect.Left, stripRect.Bottom - 1, stripRect.Right - 1, stripRect.Bottom - 1);
			int glyphSize = 24;
			int x = 16 + stripRect.Left;
			int y = stripRect.Bottom - glyphSize - 6;
			Rectangle glyphRect = new Rectangle(x, y, glyphSize, glyphSize);
			ControlPaintEx.DrawCollpase(graphics, glyphRect, this.ForeColor, 1, this.Collapsed);
			stringFormat.Dispose();
		}

		private bool _collapsed;

		private Color borderColor = Color.Black;

		protected int _marginX = 8;

		protected int _marginY = 15;

		protected int _textMargin = 42;
	}
}
