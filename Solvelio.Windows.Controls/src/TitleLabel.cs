/*
 * Draws a one-line label made of an optional title followed by the control's Text, inside a border
 * and padding. Painting goes through an off-screen bitmap. DrawControl lays out a title rectangle
 * and a text rectangle, renders both and the border into that bitmap, and copies it to the target
 * Graphics when one is given. The same image is also available through DrawingBoardImage. Most
 * appearance setters invalidate only when the value actually changes. GetProperties and
 * SetProperties convert the settings to and from a named property list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Solvelio.Design.Serialization;
using Solvelio.Windows.Drawing;

namespace Solvelio.Windows.Controls
{
	public class TitleLabel : Control, IProperty, IDesignType, IDrawToImage
	{
		#region member variable


		/// <summary>
		/// When true, the widths of the title and text areas are measured from their strings. When
		/// false, the title takes TitleWidth pixels.
		/// </summary>
		private bool autoArrange = true;
		private string title;
		/// <summary>
		/// Color.Empty here means the title follows ForeColor, and a null titleFont means it
		/// follows Font.
		/// </summary>
		private Color titleForeColor;
		private Font titleFont;
		private int titleWidth;
		private StringAlignment titleAlignment;
		private StringAlignment textAlignment;
		private int borderWidth;
		private Color borderColor = System.Drawing.SystemColors.ActiveBorder;

		private Padding padding = new Padding(0);
		private bool useParentBackColor = true;
		private bool useThemeStyle = true;

		#endregion

		#region property

		[Category("Appearance"), Description("true, use theme style; otherwise, false.")]
		public bool UseThemeStyle
		{
			get { return useThemeStyle; }
			set { useThemeStyle = value; }
		}

		[Category("Appearance"), Description("true, use parent style(always backcolor); otherwise, false.")]
		public bool UseParentBackColor
		{
			get { return useParentBackColor; }
			set { useParentBackColor = value; }
		}

		/// <summary>
		/// Adds the Appearance category. Values go straight to base.Padding.
		/// </summary>
		[Category("Appearance"), Description("padding of control.")]
		new public System.Windows.Forms.Padding Padding
		{
			get { return base.Padding; }
			set { base.Padding = value; }
		}

		[Category("Appearance")]
		public int BorderWidth
		{
			get { return borderWidth; }
			set
			{
				if (value == borderWidth)
				{
					return;
				}
				borderWidth = value;
				Invalidate();
			}
		}

		[Category("Appearance")]
		public Color BorderColor
		{
			get { return borderColor; }
			set
			{
				if (value == borderColor)
				{
					return;
				}
				borderColor = value;
				Invalidate();
			}
		}

		[Category("Appearance")]
		public StringAlignment TextAlignment
		{
			get { return textAlignment; }
			set
			{
				if (value == textAlignment)
				{
					return;
				}
				textAlignment = value;
				Invalidate();
			}
		}

		[Category("Appearance")]
		public StringAlignment TitleAlignment
		{
			get { return titleAlignment; }
			set
			{
				if (value == titleAlignment)
				{
					return;
				}
				titleAlignment = value;
				Invalidate();
			}
		}

		public int TitleWidth
		{
			get { return titleWidth; }
			set
			{
				if (value == titleWidth)
				{
					return;
				}
				titleWidth = value;
				Invalidate();
			}
		}

		public bool AutoArrange
		{
			get { return autoArrange; }
			set
			{
				if (value == autoArrange)
				{
					return;
				}
				autoArrange = value;
				Invalidate();
			}
		}

		[Category("Appearance")]
		public String Title
		{
			get { return title; }
			set
			{
				if (value == title)
				{
					return;
				}
				title = value;
				Invalidate();
			}
		}

		[Category("Appearance")]
		public Color TitleForeColor
		{
			get
			{
				// While no title colour is set, this falls back to ForeColor, so assigning
				// Color.Empty restores that fallback.
				if (titleForeColor == Color.Empty)
				{
					return ForeColor;
				}
				return titleForeColor;
			}
			set
			{
				if (value == titleForeColor)
				{
					return;
				}
				titleForeColor = value;
				Invalidate();
			}
		}

		[Category("Appearance")]
		public Font TitleFont
		{
			get
			{
				if (titleFont == null)
				{
					return Font;
				}
				return titleFont;
			}
			set
			{
				// Fonts are not compared, so every assignment invalidates. Assigning null returns
				// the title to the control Font.
				titleFont = value;
				Invalidate();
			}
		}

		#endregion

		public TitleLabel()
		{
		}

		protected override void OnTextChanged(EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e);
		}

		/// <summary>
		/// The background is cleared inside DrawControl on the off-screen bitmap, so base
		/// background painting is skipped.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			return;
		}

		protected override void OnResize(EventArgs e)
		{
			Invalidate();
			base.OnResize(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Renders through the off-screen bitmap and copies it onto the paint surface. In
			// design mode a designing border is then drawn on top.
			DrawControl(e.Graphics);
			base.OnPaint(e);
			if (Designing)
			{
				ControlPaintEx.DrawDesigningBorder(e.Graphics, new Rectangle(0, 0, Width, Height), BackColor, ForeColor);
			}
		}

		#region IDrawToImage

		private Bitmap gxBitmap;
		private Graphics gxGraphics;

		public System.Drawing.Image DrawingBoardImage
		{
			get { return gxBitmap; }
		}

		public Graphics DrawingBoardGraphics
		{
			get { return gxGraphics; }
		}

		public void DrawControl()
		{
			DrawControl(null);
		}

		public void DrawControl(Graphics g)
		{
			// The off-screen bitmap and its Graphics are kept between paints and rebuilt only when
			// the control size changes. The old pair is disposed first.
			if (gxBitmap == null || gxBitmap.Size != Size)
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
			Graphics graphics = gxGraphics;
			graphics.Clear(BackColor);

			// r is the inner area inside the border and padding. For example, a 200x30 control
			// with BorderWidth 1 and Padding 2 on every side gives r = (3, 3, 194, 24).
			Rectangle r = new Rectangle(borderWidth + Padding.Left, borderWidth + Padding.Top,
				Width - 2 * borderWidth - Padding.Left - Padding.Right,
				Height - 2 * borderWidth - Padding.Top - Padding.Bottom);

			Rectangle r1 = Rectangle.Empty;
			Rectangle r2 = Rectangle.Empty;


			// draw title
			StringFormat sf1 = new StringFormat();
			sf1.LineAlignment = StringAlignment.Center;
			sf1.Alignment = TitleAlignment;

			StringFormat sf2 = new StringFormat();
			sf2.LineAlignment = StringAlignment.Center;
			sf2.Alignment = TextAlignment;

			if (AutoArrange)
			{
				if (String.IsNullOrEmpty(Title))
				{
					// With no title, the text takes the whole inner area and r1 stays empty, so no
					// title is drawn.
					r2 = r;
				}
				else
				{
					// When both are right-aligned, the text is measured and pinned to the right
					// edge, and the title gets what is left. For example, r.Width 194 and text
					// 60.4 wide give r2 a width of 61 and r1 a width of 133.
					if (TitleAlignment == StringAlignment.Far && TextAlignment == StringAlignment.Far)
					{
						SizeF textsize = graphics.MeasureString(Text, Font);
						r2 = new Rectangle(r.Right - (int)textsize.Width, r.Top, (int)textsize.Width + 1, r.Height);
						r1 = new Rectangle(r.Left, r.Top, r.Width - r2.Width, r.Height);
					}
					else
					{
						// Otherwise the title is measured and placed at the left, one pixel wider
						// than its truncated width, and the text fills the rest.
						SizeF titleSize = graphics.MeasureString(Title, TitleFont);
						r1 = new Rectangle(r.Left, r.Top, (int)titleSize.Width + 1, r.Height);
						r2 = new Rectangle(r1.Right, r.Top, r.Width - r1.Width, r.Height);
					}
				}
			}
			else
			{
				// In the fixed layout the title always takes TitleWidth pixels, even when Title is
				// empty.
				r1 = new Rectangle(r.Left, r.Top, TitleWidth, r.Height);
				r2 = new Rectangle(r1.Right, r.Top, r.Width - r1.Width, r.Height);
			}

			// A zero-width title rectangle skips the title. This happens with an empty Title under
			// AutoArrange, or with TitleWidth 0.
			if (r1.Width != 0)
			{
				using (Brush textBrush = new SolidBrush(TitleForeColor))
				{
					ControlPaintEx.DrawText(graphics, Title, TitleFont, TitleForeColor, sf1, r1);
				}
			}

			using (Brush textBrush = new SolidBrush(ForeColor))
			{
				// 自动收缩显示(textwidth>r2.Width)
				int textwidth = (int)(graphics.MeasureString(Text, Font).Width);
				// If a title is present and the text is wider than its area, r2 is widened to the
				// left by the full text width, so the text can run over the title area. For
				// example, r2 at X 100 with width 50 and text 80 wide becomes X 20 with width 130.
				if (!String.IsNullOrEmpty(Title) && r2.Width < textwidth)
				{
					r2 = new Rectangle(r2.X - textwidth, r2.Y, r2.Width + textwidth, r2.Height);
				}
				ControlPaintEx.DrawText(graphics, Text, Font, ForeColor, sf2, r2);
			}

            // The border is drawn last, over the whole client rectangle, so it sits on top of the
            // title and text.
            ControlPaintEx.DrawBorder(graphics, ClientRectangle, BorderWidth, BorderColor);
			sf1.Dispose();
			sf2.Dispose();

			// draw image to g
			if (g == null || g == graphics)
			{
				return;
			}
			g.DrawImage(gxBitmap, 0, 0);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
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
			base.Dispose(disposing);
		}

		#region IProperty

		/// <summary>
		/// TitleForeColor and TitleFont are read through their getters, so a fallback to ForeColor
		/// or Font is saved as an explicit value. After a SetProperties round trip they no longer
		/// follow ForeColor or Font.
		/// </summary>
		public Solvelio.Design.Serialization.PropertyList GetProperties()
		{
			Solvelio.Design.Serialization.PropertyList propertyList = new Solvelio.Design.Serialization.PropertyList();
			propertyList.Add(new Property("AutoArrange", AutoArrange));
			propertyList.Add(new Property("TitleWidth", TitleWidth));
			propertyList.Add(new Property("BorderWidth", BorderWidth));
			propertyList.Add(new Property("BorderColor", new SerializerColor(BorderColor)));
			propertyList.Add(new Property("ForeColor", new SerializerColor(ForeColor)));
			propertyList.Add(new Property("Font", new SerializerFont(Font)));
			propertyList.Add(new Property("TextAlignment", (int)TextAlignment));
			propertyList.Add(new Property("Title", Title));
			propertyList.Add(new Property("TitleForeColor", new SerializerColor(TitleForeColor)));
			propertyList.Add(new Property("TitleFont", new SerializerFont(TitleFont)));
			propertyList.Add(new Property("TitleAlignment", (int)TitleAlignment));
			propertyList.Add(new Property("UseParentBackColor", UseParentBackColor));
			propertyList.Add(new Property("UseThemeStyle", UseThemeStyle));
			return propertyList;
		}

		public void SetProperties(Solvelio.Design.Serialization.PropertyList properties)
		{
			// Each missing entry falls back to the current value. Every assignment goes through
			// the public setters, so their change checks and invalidation apply.
			AutoArrange = (bool)properties.GetValue("AutoArrange", AutoArrange);
			TitleWidth = (int)properties.GetValue("TitleWidth", TitleWidth);
			SerializerColor sc = (SerializerColor)properties.GetValue("BorderColor", new SerializerColor(BorderColor));
			BorderColor = sc.ToColor();
			BorderWidth = (int)properties.GetValue("BorderWidth", BorderWidth);
			sc = (SerializerColor)properties.GetValue("ForeColor", new SerializerColor(ForeColor));
			ForeColor = sc.ToColor();
			SerializerFont sf = (SerializerFont)properties.GetValue("Font", new SerializerFont(Font));
			Font = sf.ToFont();
			// Alignments are saved as int and cast back to StringAlignment here.
			TextAlignment = (StringAlignment)properties.GetValue("TextAlignment", TextAlignment);
			Title = (string)properties.GetValue("Title", Title);
			sc = (SerializerColor)properties.GetValue("TitleForeColor", new SerializerColor(TitleForeColor));
			TitleForeColor = sc.ToColor();
			sf = (SerializerFont)properties.GetValue("TitleFont", new SerializerFont(TitleFont));
            TitleFont = sf.ToFont();
			TitleAlignment = (StringAlignment)properties.GetValue("TitleAlignment", TitleAlignment);
			UseParentBackColor = (bool)properties.GetValue("UseParentBackColor", UseParentBackColor);
			UseThemeStyle = (bool)properties.GetValue("UseThemeStyle", UseThemeStyle);
		}

		#endregion

		#region IDesignType

		string typeGroup;
		[Browsable(false)]
		public string TypeGroup
		{
			get { return typeGroup; }
			set { typeGroup = value; }
		}

		string typeId;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TypeId
		{
			get { return typeId; }
			set { typeId = value; }
		}

		string typeName;
		[Browsable(false)]
		public string TypeName
		{
			get { return typeName; }
			set { typeName = value; }
		}

		bool designing;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Designing
		{
			get { return designing; }
			set
			{
				if (designing == value)
				{
					return;
				}
				// Toggling design mode repaints, so the designing border drawn in OnPaint appears
				// or disappears.
				designing = value;
				Invalidate();
			}
		}
		#endregion
	}
}
