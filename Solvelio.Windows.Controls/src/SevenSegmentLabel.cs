/*
 * Renders its Text as a row of seven-segment characters drawn as filled polygons. Setting Text
 * turns each character into one bitmask in customPatterns. RecalculatePoints builds seven
 * six-point polygons for a single character cell from CharSize and ElementWidth, and it must run
 * again whenever either of those or the control height changes. DrawControl paints the characters
 * left to right into an off-screen bitmap, then copies the used strip onto the control at the
 * place chosen by TextAlignment, fills the rest with BackColor and draws the border. GetProperties
 * and SetProperties save and restore the appearance settings as a PropertyList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Solvelio.Design.Serialization;
using Solvelio.Windows.Drawing;

namespace Solvelio.Windows.Controls
{
	/// <summary>
	/// SevenSegmentLabel
	/// </summary>
	public class SevenSegmentLabel : Control, IProperty, IDesignType, IDrawToImage
	{
		#region ValuePattern enum==============================================
		/// <summary>
		/// Value Pattern
		/// </summary>
		public enum ValuePattern
		{
			/// <summary>
			/// None
			/// </summary>
			None        = 0x00,
			/// <summary>
			/// Dot
			/// </summary>
			Dot         = 0x01,
			/// <summary>
			/// 0
			/// </summary>
			Zero        = 0x77,
			/// <summary>
			/// 1
			/// </summary>
			One         = 0x24,
			/// <summary>
			/// 2
			/// </summary>
			Two         = 0x5d,
			/// <summary>
			/// 3
			/// </summary>
			Three       = 0x6d,
			/// <summary>
			/// 4
			/// </summary>
			Four        = 0x2e,
			/// <summary>
			/// 5
			/// </summary>
			Five        = 0x6b,
			/// <summary>
			/// 6
			/// </summary>
			Six         = 0x7b,
			/// <summary>
			/// 7
			/// </summary>
			Seven       = 0x25,
			/// <summary>
			/// 8
			/// </summary>
			Eight       = 0x7f,
			/// <summary>
			/// 9
			/// </summary>
			Nine        = 0x6f,
			/// <summary>
			/// A
			/// </summary>
			A           = 0x3f,
			/// <summary>
			/// b
			/// </summary>
			B           = 0x7a,
			/// <summary>
			/// C
			/// </summary>
			C           = 0x53,
			/// <summary>
			/// d
			/// </summary>
			D           = 0x7c,
			/// <summary>
			/// E
			/// </summary>
			E           = 0x5b,
			/// <summary>
			/// F
			/// </summary>
			F           = 0x1b,
			/// <summary>
			/// g
			/// </summary>
			G           = 0x73,
			/// <summary>
			/// H
			/// </summary>
			H           = 0x3e,
			/// <summary>
			/// J
			/// </summary>
			J           = 0x74,
			/// <summary>
			/// L
			/// </summary>
			L           = 0x52,
			/// <summary>
			/// n
			/// </summary>
			N           = 0x38,
			/// <summary>
			/// o
			/// </summary>
			O           = 0x78,
			/// <summary>
			/// P
			/// </summary>
			P           = 0x1f,
			/// <summary>
			/// q
			/// </summary>
			Q           = 0x2f,
			/// <summary>
			/// r
			/// </summary>
			R           = 0x18,
			/// <summary>
			/// t
			/// </summary>
			T           = 0x5a,
			/// <summary>
			/// U
			/// </summary>
			U           = 0x76,
			/// <summary>
			/// y
			/// </summary>
			Y           = 0x6e,
			/// <summary>
			/// -
			/// </summary>
			Dash        = 0x08,
			/// <summary>
			/// =
			/// </summary>
			Equals      = 0x48
		}
		#endregion

		#region Fields=========================================================

		/// <summary>
		/// Border thickness handed to ControlPaintEx.DrawBorder; 0 until set.
		/// </summary>
		private int borderWidth;
		/// <summary>
		/// Seven polygons of six points each, in coordinates relative to one character cell's
		/// top-left corner; for any pattern other than 1, index k is lit when bit 1 &lt;&lt; k is
		/// set.
		/// </summary>
		private Point[][] segPoints;
		/// <summary>
		/// 0 means unset, in which case ElementWidth reports 10.
		/// </summary>
		private int elementWidth;

		#endregion

		#region Public Properties==============================================
		#region UseThemeStyle Property
		/// <summary>
		/// true, use theme style; otherwise, false.
		/// </summary>
		[Category("Appearance")]
		[Description("true, use theme style; otherwise, false.")]
		public bool UseThemeStyle
		{
			get { return useThemeStyle; }
			set { useThemeStyle = value; }
		}
		#endregion

		#region UseParentBackColor Property
		/// <summary>
		/// true, use parent style(always backcolor); otherwise, false.
		/// </summary>
		[Category("Appearance")]
		[Description("true, use parent style(always backcolor); otherwise, false.")]
		public bool UseParentBackColor
		{
			get { return useParentBackColor; }
			set { useParentBackColor = value; }
		}

		#endregion

		#region Padding Property================================================
		/// <summary>
		/// padding of control.
		/// </summary>
		[Category("Appearance")]
		[Description("padding of control.")]
		public new Padding Padding
		{
			get { return base.Padding; }
			set { base.Padding = value; }
		}
		#endregion

		#region BorderWidth Property
		/// <summary>
		/// 
		/// </summary>
		[Category("Appearance")]
		public int BorderWidth
		{
			get { return borderWidth; }
			set
			{
				// An unchanged value returns early so no repaint is requested.
				if (value == borderWidth)
				{
					return;
				}
				borderWidth = value;
				Invalidate();
			}
		}
		#endregion

		#region BorderColor Property
		/// <summary>
		/// 
		/// </summary>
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
		#endregion

		#region TextAlignment Property
		/// <summary>
		/// Far by default, so DrawControl right-aligns the characters unless told otherwise.
		/// </summary>
		private StringAlignment textAlignment = StringAlignment.Far;

		/// <summary>
		/// 
		/// </summary>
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
		#endregion

		#region CharSize Property
		/// <summary>
		/// 
		/// </summary>
		[Category("Appearance")]
		public Size CharSize
		{
			get
			{
				// An empty or zero-sized value means automatic sizing, with height equal to the
				// control height minus vertical padding and width 60% of that; e.g. Height 50 with
				// padding 5 top and bottom gives 24 by 40.
				if (charSize.IsEmpty || charSize.Width == 0 || charSize.Height == 0)
				{
					int height = Height - Padding.Top - Padding.Bottom;
					int width = height * 6 / 10;
					return new Size(width, height);
				}
				return charSize;
			}
			set
			{
				// Stored as given, including Size.Empty, which switches back to automatic sizing;
				// the polygons are rebuilt because every point depends on it.
				charSize = value;
				RecalculatePoints();
				Invalidate();
			}
		}
		#endregion

		#region ElementWidth Property
		/// <summary>
		/// 
		/// </summary>
		[Category("Appearance")]
		public int ElementWidth
		{
			// Segment thickness, also used as the gap between characters and as the dot's
			// diameter.
			get { return (elementWidth == 0) ? 10 : elementWidth; }
			set
			{
				// Setting 0 brings back the default of 10.
				elementWidth = value;
				RecalculatePoints();
				Invalidate();
			}
		}
		#endregion

		#region Text Property
		/// <summary>
		/// 
		/// </summary>
		[Category("Appearance")]
		public override string Text
		{
			get { return base.Text; }
			set
			{
				//1>
				customPatterns.Clear();

				// A null text leaves customPatterns empty, so no characters are drawn.
				if (value != null)
				{
					char[] chars = value.ToCharArray();

					// Each character adds exactly one entry, so the pattern count equals the text
					// length.
					foreach (char c in chars)
					{
						int selected = 0;

						bool finished = false;

						try
						{
							// A digit parses and selects its pattern; any other character makes
							// Convert throw, which leaves finished false so the letter table below
							// is tried.
							int num = Convert.ToInt32(c.ToString());

							if (num > 9)
							{
								num = 9;
							}

							if (num < 0)
							{
								num = 0;
							}

							switch (num)
							{
								case 0:
									selected = (int)ValuePattern.Zero;
									break;
								case 1:
									selected = (int)ValuePattern.One;
									break;
								case 2:
									selected = (int)ValuePattern.Two;
									break;
								case 3:
									selected = (int)ValuePattern.Three;
									break;
								case 4:
									selected = (int)ValuePattern.Four;
									break;
								case 5:
									selected = (int)ValuePattern.Five;
									break;
								case 6:
									selected = (int)ValuePattern.Six;
									break;
								case 7:
									selected = (int)ValuePattern.Seven;
									break;
								case 8:
									selected = (int)ValuePattern.Eight;
									break;
								case 9:
									selected = (int)ValuePattern.Nine;
									break;
							}
							finished = true;
						}
						catch
						{
						}

						if (!finished)
						{
							try
							{
								// Only the listed lowercase letters and '-', '=' and '.' are
								// recognised; anything else, uppercase letters included, keeps
								// selected at 0 and becomes a character cell with every segment
								// unlit.
								switch (c)
								{
									case 'a':
										selected = (int)ValuePattern.A;
										break;
									case 'b':
										selected = (int)ValuePattern.B;
										break;
									case 'c':
										selected = (int)ValuePattern.C;
										break;
									case 'd':
										selected = (int)ValuePattern.D;
										break;
									case 'e':
										selected = (int)ValuePattern.E;
										break;
									case 'f':
										selected = (int)ValuePattern.F;
										break;
									case 'g':
										selected = (int)ValuePattern.G;
										break;
									case 'h':
										selected = (int)ValuePattern.H;
										break;
									case 'j':
										selected = (int)ValuePattern.J;
										break;
									case 'l':
										selected = (int)ValuePattern.L;
										break;
									case 'n':
										selected = (int)ValuePattern.N;
										break;
									case 'o':
										selected = (int)ValuePattern.O;
										break;
									case 'p':
										selected = (int)ValuePattern.P;
										break;
									case 'q':
										selected = (int)ValuePattern.Q;
										break;
									case 'r':
										selected = (int)ValuePattern.R;
										break;
									case 't':
										selected = (int)ValuePattern.T;
										break;
									case 'u':
										selected = (int)ValuePattern.U;
										break;
									case 'y':
										selected = (int)ValuePattern.Y;
										break;
									case '-':
										selected = (int)ValuePattern.Dash;
										break;
									case '=':
										selected = (int)ValuePattern.Equals;
										break;
									case '.':
										selected = (int)ValuePattern.Dot;
										break;
								}
							}
							catch
							{
							}
						}
						customPatterns.Add(selected);
					}
				}
				//2>
				base.Text = value;
				Invalidate();
			}
		}
		#endregion

		#endregion

		#region Private Properties=============================================
		#region Border Color
		private Color borderColor = SystemColors.ActiveBorder;

		#endregion

		#region Public Padding
		private Padding padding = new Padding(0);

		#endregion

		private bool useParentBackColor = true;
		private bool useThemeStyle = true;
		#region Char Size
		/// <summary>
		/// Empty means CharSize is derived from the control height.
		/// </summary>
		private Size charSize = Size.Empty;

		#endregion

		#region Custom Patterns List
		/// <summary>
		/// Custom Display
		/// </summary>
		private List<int> customPatterns = new List<int>();

		#endregion

		#endregion

		#region Constructors===================================================

		/// <summary>
		/// 
		/// </summary>
		public SevenSegmentLabel()
		{
			//1>
			segPoints = new Point[7][];
			// The point arrays are allocated once; RecalculatePoints only overwrites their
			// coordinates, and every later redraw reuses them.
			for (int i = 0; i < 7; i++)
			{
				segPoints[i] = new Point[6];
			}

			//2>
			RecalculatePoints();
		}
		#endregion

		#region Private methods
		/// <summary>
		/// By index, the segments are top, upper left, upper right, middle, lower left, lower right
		/// and bottom; horizontal ones are hexagons pointed at both ends. With a 30 by 50 cell and
		/// ElementWidth 10, the top one runs through (11,0), (19,0), (24,5), (19,10), (11,10) and
		/// (6,5).
		/// </summary>
		private void RecalculatePoints()
		{
			//1>a1 a2 a3 a4 a5 a6
			int width, height, halfHeight;
			int halfElementWidth;
			int i = 0;

			width = CharSize.Width;
			height = CharSize.Height;
			halfHeight = height / 2;
			// Half thickness sets the bevel at each segment end, e.g. ElementWidth 10 gives
			// halfElementWidth 5.
			halfElementWidth = ElementWidth / 2;
			i = 0;

			segPoints[i][0].X = ElementWidth + 1;
			segPoints[i][0].Y = 0;
			segPoints[i][1].X = width - ElementWidth - 1;
			segPoints[i][1].Y = 0;
			segPoints[i][2].X = width - halfElementWidth - 1;
			segPoints[i][2].Y = halfElementWidth;
			segPoints[i][3].X = width - ElementWidth - 1;
			segPoints[i][3].Y = ElementWidth;
			segPoints[i][4].X = ElementWidth + 1;
			segPoints[i][4].Y = ElementWidth;
			segPoints[i][5].X = halfElementWidth + 1;
			segPoints[i][5].Y = halfElementWidth;


			//2>b1 b2 b3 b4 b5 b6
			i++;
			// Upper left spans x 0 to ElementWidth and y from ElementWidth + 1 down to just above
			// halfHeight.
			segPoints[i][0].X = 0;
			segPoints[i][0].Y = ElementWidth + 1;
			segPoints[i][1].X = halfElementWidth;
			segPoints[i][1].Y = halfElementWidth + 1;
			segPoints[i][2].X = ElementWidth;
			segPoints[i][2].Y = ElementWidth + 1;
			segPoints[i][3].X = ElementWidth;
			segPoints[i][3].Y = halfHeight - halfElementWidth - 1;
			segPoints[i][4].X = 4;
			segPoints[i][4].Y = halfHeight - 1;
			segPoints[i][5].X = 0;
			segPoints[i][5].Y = halfHeight - 1;

			//3>c1 c2 c3 c4 c5 c6
			i++;
			// Upper right mirrors the upper left against the cell width.
			segPoints[i][0].X = width - ElementWidth;
			segPoints[i][0].Y = ElementWidth + 1;
			segPoints[i][1].X = width - halfElementWidth;
			segPoints[i][1].Y = halfElementWidth + 1;
			segPoints[i][2].X = width;
			segPoints[i][2].Y = ElementWidth + 1;
			segPoints[i][3].X = width;
			segPoints[i][3].Y = halfHeight - 1;
			segPoints[i][4].X = width - 4;
			segPoints[i][4].Y = halfHeight - 1;
			segPoints[i][5].X = width - ElementWidth;
			segPoints[i][5].Y = halfHeight - halfElementWidth - 1;

			//4>d1 d2 d3 d4 d5 d6
			i++;
			// The middle segment is centred on halfHeight and is ElementWidth thick, e.g. y 20 to
			// 30 for a 50-high cell with ElementWidth 10.
			segPoints[i][0].X = ElementWidth + 1;
			segPoints[i][0].Y = halfHeight - halfElementWidth;
			segPoints[i][1].X = width - ElementWidth - 1;
			segPoints[i][1].Y = halfHeight - halfElementWidth;
			segPoints[i][2].X = width - 5;
			segPoints[i][2].Y = halfHeight;
			segPoints[i][3].X = width - ElementWidth - 1;
			segPoints[i][3].Y = halfHeight + halfElementWidth;
			segPoints[i][4].X = ElementWidth + 1;
			segPoints[i][4].Y = halfHeight + halfElementWidth;
			segPoints[i][5].X = 5;
			segPoints[i][5].Y = halfHeight;


			//5>e1 e2 e3 e4 e5 e6
			i++;
			// Lower left runs from just below halfHeight down to height - ElementWidth - 1.
			segPoints[i][0].X = 0;
			segPoints[i][0].Y = halfHeight + 1;
			segPoints[i][1].X = 4;
			segPoints[i][1].Y = halfHeight + 1;
			segPoints[i][2].X = ElementWidth;
			segPoints[i][2].Y = halfHeight + halfElementWidth + 1;
			segPoints[i][3].X = ElementWidth;
			segPoints[i][3].Y = height - ElementWidth - 1;
			segPoints[i][4].X = halfElementWidth;
			segPoints[i][4].Y = height - halfElementWidth - 1;
			segPoints[i][5].X = 0;
			segPoints[i][5].Y = height - ElementWidth - 1;

			//6>g1 g2 g3 g4 g5 g6
			i++;
			// Lower right mirrors the lower left; its point 3, at (width, height - ElementWidth -
			// 1), is also the anchor DrawSevenSegmentChar uses for the dot.
			segPoints[i][0].X = width - ElementWidth;
			segPoints[i][0].Y = halfHeight + halfElementWidth + 1;
			segPoints[i][1].X = width - 4;
			segPoints[i][1].Y = halfHeight + 1;
			segPoints[i][2].X = width;
			segPoints[i][2].Y = halfHeight + 1;
			segPoints[i][3].X = width;
			segPoints[i][3].Y = height - ElementWidth - 1;
			segPoints[i][4].X = width - halfElementWidth;
			segPoints[i][4].Y = height - halfElementWidth - 1;
			segPoints[i][5].X = width - ElementWidth;
			segPoints[i][5].Y = height - ElementWidth - 1;

			//7>
			i++;
			// The bottom segment is the top one moved down so that it ends at y = height.
			segPoints[i][0].X = ElementWidth + 1;
			segPoints[i][0].Y = height - ElementWidth;
			segPoints[i][1].X = width - ElementWidth - 1;
			segPoints[i][1].Y = height - ElementWidth;
			segPoints[i][2].X = width - halfElementWidth - 1;
			segPoints[i][2].Y = height - halfElementWidth;
			segPoints[i][3].X = width - ElementWidth - 1;
			segPoints[i][3].Y = height;
			segPoints[i][4].X = ElementWidth + 1;
			segPoints[i][4].Y = height;
			segPoints[i][5].X = halfElementWidth + 1;
			segPoints[i][5].Y = height - halfElementWidth;
		}
		#endregion

		#region Override methods===============================================
		/// <summary>
		/// Raises the Resize event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnResize(EventArgs e)
		{
			// The automatic CharSize follows Height, so the polygons are rebuilt before the
			// repaint.
			RecalculatePoints();
			Invalidate();
			base.OnResize(e);
		}

		/// <summary>
		/// Raises the PaintBackground event.
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains the event data.</param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Raises the Paint event.
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// DrawControl covers every pixel of the control itself, with the bitmap strip and two
			// BackColor fills, which is why OnPaintBackground paints nothing.
			DrawControl(e.Graphics);
		}
		#endregion

		#region Drawing control image==========================================
		/// <summary>
		/// Off-screen image the size of the control; DrawControl creates and replaces it, and
		/// Dispose frees it.
		/// </summary>
		private Bitmap gxBitmap;

		private Graphics gxGraphics;
		/// <summary>
		/// 
		/// </summary>
		public Image DrawingBoardImage
		{
			// Null until DrawControl has run once.
			get { return gxBitmap; }
		}

		/// <summary>
		/// 
		/// </summary>
		public Graphics DrawingBoardGraphics
		{
			get { return gxGraphics; }
		}

		/// <summary>
		/// 
		/// </summary>
		public void DrawControl()
		{
			// With no target graphics, only the off-screen bitmap is rendered, readable afterwards
			// through DrawingBoardImage.
			DrawControl(null);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="graphics"></param>
		public void DrawControl(Graphics graphics)
		{
			// The bitmap is rebuilt whenever the control size changes, disposing the old graphics
			// before the bitmap it draws on.
			if (gxBitmap == null || gxBitmap.Size != this.Size)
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

			Point offset;
			Rectangle rect0, rect1, rect2;

			//1>
			Padding padding = Padding;
			// Characters start at the padding's top-left corner; DrawSevenSegment moves offset.X
			// to the right edge of the used strip.
			offset = new Point(padding.Left, Padding.Top);
			// Clearing first removes the characters left from the previous text.
			gxGraphics.Clear(BackColor);
			DrawSevenSegment(gxGraphics, ref offset);

			// rect0 is the used strip, from x 0 to offset.X at full height.
			rect0 = new Rectangle(0, 0, offset.X, Height);
			rect1 = Rectangle.Empty;
			// Near puts the strip at the left, Center in the middle, and anything else, Far
			// included, at the right; e.g. Width 200 and a strip 92 wide give x 54 for Center and
			// 108 for Far.
			switch (TextAlignment)
			{
				case StringAlignment.Near:
					rect1 = rect0;
					break;
				case StringAlignment.Center:
					rect1 = new Rectangle((Width - rect0.Width) / 2, 0, rect0.Width, rect0.Height);
					break;
				default:
					rect1 = new Rectangle(Width - rect0.Width, 0, rect0.Width, rect0.Height);
					break;
			}
			//2>
			if (graphics == null || graphics == DrawingBoardGraphics)
			{
				// Drawing into nothing, or into the bitmap's own graphics, stops once the bitmap
				// is rendered.
				return;
			}

			// Copies only the strip, pixel for pixel, to its aligned position.
			graphics.DrawImage(gxBitmap, rect1, rect0, GraphicsUnit.Pixel);

			//3>
			rect2 = new Rectangle(0, 0, rect1.Left, Height);
			// The areas left and right of the strip get BackColor, since no background is painted
			// anywhere else.
			graphics.FillRectangle(DrawingElement.GetSolidBrush(BackColor), rect2);
			rect2 = new Rectangle(rect1.Right, 0, Width - rect1.Right, Height);
			graphics.FillRectangle(DrawingElement.GetSolidBrush(BackColor), rect2);

			//4>
			ControlPaintEx.DrawBorder(graphics, ClientRectangle, BorderWidth, BorderColor);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the Control and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The off-screen graphics and bitmap are released only when managed resources are
			// being disposed.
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

		private void DrawSevenSegment(Graphics graphics, ref Point offset)
		{
			Size charSize = CharSize;
			Color onColor = ForeColor;
			Color offColor = BackColor;

			// Unlit segments are filled with BackColor, so they blend into the background.
			var brushLight = new SolidBrush(onColor);
			var brushDark = new SolidBrush(offColor);

			// Characters are drawn until the next one would cross the right padding; e.g. Width
			// 100, no padding, CharSize 24 wide and ElementWidth 10 move offset.X through 0, 34,
			// 68 and 102, and since 102 + 24 exceeds 100, drawing stops after three characters.
			foreach (int charData in customPatterns)
			{
				DrawSevenSegmentChar(graphics, charData, brushLight, brushDark, ref offset);
				if (offset.X + charSize.Width > Width - Padding.Right)
				{
					break;
				}
			}
			// Removes the trailing ElementWidth gap after the last character and adds the right
			// padding, e.g. 102 becomes 92 with no padding.
			offset.Offset(-ElementWidth + Padding.Right, 0);
			// The brushes are made for each draw and released here.
			brushLight.Dispose();
			brushDark.Dispose();
		}

		private void DrawSevenSegmentChar(Graphics graphics, int useValue, Brush brushLight, Brush brushDark, ref Point offset)
		{
			// The value 1 draws a dot instead of segments. The anchor sits at offset.X + width,
			// and subtracting CharSize.Width and ElementWidth places the circle in the
			// ElementWidth gap just left of the current cell, near the bottom. After the dot,
			// offset advances by only ElementWidth.
			if (useValue == 1)
			{
				Point[] points = GetOffsetPoint(segPoints[5], offset);
				Point p = points[3];

				graphics.FillEllipse(brushLight, p.X - CharSize.Width - ElementWidth, p.Y, ElementWidth, ElementWidth);

				offset.Offset(ElementWidth, 0);
			}
			else
			{
				// Bit 1 << k chooses the lit or unlit brush for segPoints[k]; a value of 0 draws
				// all seven segments unlit.
				graphics.FillPolygon(((useValue & 0x01) == 0x01) ? brushLight : brushDark, GetOffsetPoint(segPoints[0], offset));
				graphics.FillPolygon(((useValue & 0x02) == 0x02) ? brushLight : brushDark, GetOffsetPoint(segPoints[1], offset));
				graphics.FillPolygon(((useValue & 0x04) == 0x04) ? brushLight : brushDark, GetOffsetPoint(segPoints[2], offset));
				graphics.FillPolygon(((useValue & 0x08) == 0x08) ? brushLight : brushDark, GetOffsetPoint(segPoints[3], offset));
				graphics.FillPolygon(((useValue & 0x10) == 0x10) ? brushLight : brushDark, GetOffsetPoint(segPoints[4], offset));
				graphics.FillPolygon(((useValue & 0x20) == 0x20) ? brushLight : brushDark, GetOffsetPoint(segPoints[5], offset));
				graphics.FillPolygon(((useValue & 0x40) == 0x40) ? brushLight : brushDark, GetOffsetPoint(segPoints[6], offset));

				// Each character advances by its width plus an ElementWidth gap.
				offset.Offset(CharSize.Width + ElementWidth, 0);
			}
		}

		private Point[] GetOffsetPoint(Point[] src, Point offset)
		{
			// Returns a new array moved by offset, leaving segPoints untouched so the same
			// polygons serve every character.
			var dest = new Point[src.Length];
			for (int i = 0; i < src.Length; i++)
			{
				dest[i] = new Point(src[i].X + offset.X, src[i].Y + offset.Y);
			}
			return dest;
		}
		#endregion

		#region IPropertySetter成员============================================

		#region IProperty 成员=================================================

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public PropertyList GetProperties()
		{
			// Colours and the font are wrapped in serializer types; BackColor and Text are not
			// saved.
			PropertyList properties = new PropertyList();

			properties.Add(new Property("BorderWidth", BorderWidth));

			properties.Add(new Property("BorderColor", new SerializerColor(BorderColor)));

			properties.Add(new Property("Padding", Padding));

			properties.Add(new Property("ForeColor", new SerializerColor(ForeColor)));

			properties.Add(new Property("Font", new SerializerFont(Font)));

			properties.Add(new Property("TextAlignment", TextAlignment));

			properties.Add(new Property("UseParentBackColor", UseParentBackColor));

			properties.Add(new Property("UseThemeStyle", UseThemeStyle));

			properties.Add(new Property("CharSize", charSize));

			properties.Add(new Property("ElementWidth", ElementWidth));

			return properties;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="properties"></param>
		public void SetProperties(PropertyList properties)
		{
			SerializerColor color;
			SerializerFont sf;

			// Every lookup falls back to the current value, so a missing entry leaves that setting
			// as it is.
			color = (SerializerColor)properties.GetValue("BorderColor", new SerializerColor(BorderColor));
			BorderColor = color.ToColor();

			BorderWidth = (int)properties.GetValue("BorderWidth", BorderWidth);

			Padding = (Padding)properties.GetValue("Padding", Padding);

			color = (SerializerColor)properties.GetValue("ForeColor", new SerializerColor(ForeColor));
			ForeColor = color.ToColor();

			sf = (SerializerFont)properties.GetValue("Font", new SerializerFont(Font));
			Font = sf.ToFont();

			TextAlignment = (StringAlignment)properties.GetValue("TextAlignment", TextAlignment);

			UseParentBackColor = (bool)properties.GetValue("UseParentBackColor", UseParentBackColor);

			UseThemeStyle = (bool)properties.GetValue("UseThemeStyle", UseThemeStyle);

			// An unset size is stored empty, so the loaded label derives it from its height again.
			CharSize = (Size)properties.GetValue("CharSize", charSize);

			ElementWidth = (int)properties.GetValue("ElementWidth", ElementWidth);

			// Reassigning Text runs its setter again, which rebuilds customPatterns and requests a
			// repaint with the new settings.
			Text = Text;
		}
		#endregion

		#region IDesignType 成员===============================================
		private string typeGroup;
		private string typeId;
		private string typeName;

		/// <summary>
		/// 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TypeGroup
		{
			get { return typeGroup; }
			set { typeGroup = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TypeId
		{
			get { return typeId; }
			set { typeId = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TypeName
		{
			get { return typeName; }
			set { typeName = value; }
		}

		private bool designing;

		/// <summary>
		/// 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Designing
		{
			get { return designing; }
			set { designing = value; }
		}
		#endregion
		#endregion
	}
}
