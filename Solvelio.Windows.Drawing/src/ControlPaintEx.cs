/*
 * Static painting helpers for WinForms owner-drawn controls: check boxes, dialog and tab-style
 * frames, buttons in several states, bevelled borders, collapse boxes, wrapped and rotated text,
 * centred images, and a recursive capture of controls into bitmaps. Shaded colours come from the
 * Dark and Light family, which passes a factor to HLSColor. Several routines switch to flat fills
 * when VisualStyleManager reports the Metro style. PaintButton is the main entry point: it picks a
 * background routine from the item's state, draws the text on top, and can add a red cross. The
 * public ColorTable field and the lazily built grayscale check image are static state shared by
 * all callers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Text;

namespace Solvelio.Windows.Drawing
{
	/// <summary>
	/// Every member shown is static, so callers use the class without creating an instance.
	/// </summary>
	public class ControlPaintEx
	{
		/// <summary>
		/// Public and mutable: replacing it or changing its colours affects every later
		/// DrawButtonSelected, DrawButtonImageSelected and mouse-down DrawBorder call in the
		/// process.
		/// </summary>
		public static RenderColorTable ColorTable = new RenderColorTable();

		/// <summary>
		/// Check-mark image loaded from the project resources when the class is first used.
		/// DrawCheckBox draws the mark with lines instead when no image is available.
		/// </summary>
		private static Image checkedImage = Solvelio.Windows.Drawing.Properties.Resources.checkbox;
		/// <summary>
		/// Grayscale copy of checkedImage, built on the first disabled DrawCheckBox call and reused
		/// afterwards. It stays null when checkedImage is not a Bitmap, because the cast then
		/// yields null and GetUnenableImage returns null.
		/// </summary>
		private static Image checkedImageUnenabled = null;

		/// <summary>
		/// Draws the box in its enabled look.
		/// </summary>
		public static void DrawCheckBox(Graphics g, Pen pen, Rectangle rect, bool chked)
		{
			DrawCheckBox(g, pen, rect, chked, true);
		}

		/// <summary>
		/// Builds a new bitmap of the same size with each pixel replaced by its gray average,
		/// leaving the source unchanged; a null source gives null. It reads and writes one pixel at
		/// a time, so its cost grows with width times height.
		/// </summary>
		public static Bitmap GetUnenableImage(Bitmap image)
		{
			if (image == null)
			{
				return null;
			}
			// A bitmap created from a width and height uses 32-bit ARGB, so the source alpha
			// copied below is preserved.
			Bitmap map = new Bitmap(image.Width, image.Height);
			for (int i = 0; i < image.Width; i++)
			{
				for (int j = 0; j < image.Height; j++)
				{
					Color pixel = image.GetPixel(i, j);
					// Grayscale value is the plain average of R, G and B, with the pixel's alpha
					// kept. Example: (90, 120, 150) becomes (120, 120, 120).
					int gray = (pixel.R + pixel.G) + pixel.B;
					// Integer division truncates: a sum of 361 gives 120.
					gray = gray / 3;
					map.SetPixel(i, j, Color.FromArgb(pixel.A, gray, gray, gray));
				}
			}
			// The returned bitmap is new, and the caller is responsible for disposing it.
			return map;
		}

		// Draws a check box
		public static void DrawCheckBox(Graphics g, Pen pen, Rectangle rect, bool chked, bool enabled)
		{
			// Rectangle is a value type, so this copy keeps the full box while rect is inset
			// below.
			Rectangle borderRect = rect;
			if (chked)
			{
				// The inset shrinks only the area the check mark is drawn in. The border below
				// still uses the original rectangle saved in borderRect.
				rect.Inflate(-2, -2);
				// Starts from the colour image and switches to the grayscale copy only for a
				// disabled box.
				Image image = checkedImage;
				if (!enabled)
				{
					// Built once and cached in the static field, so later disabled calls reuse it.
					if (checkedImageUnenabled == null)
					{
						checkedImageUnenabled = GetUnenableImage(checkedImage as Bitmap);
					}
					image = checkedImageUnenabled;
				}
				if (image != null)
				{
					// The source covers the whole image, which DrawImage scales into the inset
					// rect.
					Rectangle sourceRect = new Rectangle(0, 0, image.Width, image.Height);
					using (ImageAttributes attributes = new ImageAttributes())
					{
						// An empty ImageAttributes applies no colour change. The image is
						// stretched to fill rect.
						g.DrawImage(image, rect, 0, 0, sourceRect.Width, sourceRect.Height, GraphicsUnit.Pixel, attributes);
					}
				}
				else
				{
					// Fallback when no image is available. The mark starts 4 pixels inside the
					// inset rect, which is 6 pixels inside the original box.
					Point point = new Point(rect.Left + 4, rect.Top + 4);
					// Relative to point, three parallel lines form the short down-stroke from
					// (0,2)-(3,5) to (0,4)-(3,7). The next three form the long up-stroke from
					// (4,4)-(8,0) to (4,6)-(8,2). Together they make a check about 9 by 8 pixels
					// with strokes 3 pixels thick.
					g.DrawLine(pen, point.X, point.Y + 2, point.X + 3, point.Y + 5);
					g.DrawLine(pen, point.X, point.Y + 3, point.X + 3, point.Y + 6);
					g.DrawLine(pen, point.X, point.Y + 4, point.X + 3, point.Y + 7);
					g.DrawLine(pen, point.X + 4, point.Y + 4, point.X + 8, point.Y);
					g.DrawLine(pen, point.X + 4, point.Y + 5, point.X + 8, point.Y + 1);
					g.DrawLine(pen, point.X + 4, point.Y + 6, point.X + 8, point.Y + 2);
				}
			}
			// The border is drawn after the mark, so it sits on top, and it uses the original
			// rectangle.
			if (enabled)
			{
				// Enabled boxes get the sunken bevel. Disabled boxes get a plain 2-pixel gray
				// frame.
				DrawBorder(g, borderRect, true);
			}
			else
			{
				DrawBorder(g, borderRect, 2, Color.Gray);
			}
		}

		// Draws a dialog border
		public static void DrawDialogBorder(Graphics g, Color headerColor, Color backColor, Rectangle bounds)
		{
			// Create pen.
			Pen pen = DrawingElement.GetPen(DarkDark(backColor));			
			// DrawRectangle's right and bottom lines fall one pixel past the width and height.
			g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		}

		/// <summary>
		/// Sum of the three colour channels, from 0 for black to 765 for white. Alpha is ignored.
		/// </summary>
		public static int RGBSum(Color color)
		{
			return color.R + color.G + color.B;
		}


		/// <summary>
		/// Draws the frame and places the caption at (10, 10) in graphics coordinates.
		/// </summary>
		public static void DrawDialogBorder(Graphics g, string text, Color backColor,
			Color foreColor, System.Drawing.Font font, Rectangle bounds)
		{
			ControlPaintEx.DrawDialogBorder(g, text, backColor, foreColor, font, bounds, 10, 10);
		}

		/// <summary>
		/// Draws a 1-pixel frame whose colour contrasts with the background, then the caption at
		/// (x, y). The caption position is in graphics coordinates, not relative to bounds.
		/// </summary>
		public static void DrawDialogBorder(Graphics g, string text, Color backColor,
			Color foreColor, System.Drawing.Font font, Rectangle bounds, int x, int y)
		{
			Color borderColor = Color.Empty;
			// The threshold is 480 (240 * 6 / 3). Brighter backgrounds get a darker frame and
			// others a lighter one. Example: white sums to 765 and uses Dark, while RGB (100, 100,
			// 100) sums to 300 and uses Light.
			if (ControlPaintEx.RGBSum(backColor) > 240 * 6 / 3)
			{
				borderColor = ControlPaintEx.Dark(backColor);
			}
			else
			{
				borderColor = ControlPaintEx.Light(backColor);
			}
			ControlPaintEx.DrawBorder(g, bounds, 1, borderColor);
			// No layout rectangle is given, so the caption is neither wrapped nor clipped to
			// bounds.
			g.DrawString(text, font, DrawingElement.GetSolidBrush(foreColor), x, y);
		}

		/// <summary>
		/// A colour from channels that are each held within 0 to 255.
		/// </summary>
		private static Color ClampColor(int r, int g, int b)
		{
			// Example: ClampColor(270, -5, 128) gives (255, 0, 128). The result is always fully
			// opaque.
			return Color.FromArgb(Math.Min(255, Math.Max(0, r)), Math.Min(255, Math.Max(0, g)), Math.Min(255, Math.Max(0, b)));
		}

		// Draws a dialog border with expire style
		public static void DrawDialogBorderExpire(Graphics g, Color headerColor, Color backColor, Rectangle bounds)
		{
			// One header row per entry of the step arrays, plus eight frame colours.
			Color[] headerColors = new Color[24];
			Color[] frameColors = new Color[8];
			
			// Width in pixels reserved at the right end of the header for the tab drawn at the end
			// of the method.
			int tabWidth = 110;
			// Per-row offsets applied cumulatively to headerColor. Each array must be no longer
			// than headerColors (24 entries), and the green and blue arrays must be at least as
			// long as the red one.
			int[] redSteps = new int[]{46, 9, -13, -7, 13, 8, -27, -10, -5, -4, -3, -2, -1, -1, 1, -2, 0, 
                                           -1, -1, 0, 0, 0, 0, 0};
			int[] greenSteps = new int[]{52, 12, -14, -10, 8, 5, -22, -9, -6, -5, -4, -1, -2, 0, 0, -2, 0, 
                                           -1, -1, 0, 0, 0, 0, 0};
			int[] blueSteps = new int[]{36, 16, -7, -8, 0, 1, -12, -7, -5, -4, -4, -2, -1, -1, 1, -2, 1, 
                                           -2, 0, 0, 0, 0, 0, 0};
			// Example: a header colour of (100, 100, 100) gives (146, 152, 136) for the first row
			// and (155, 164, 152) for the second.
			Color color = headerColor;
			for (int i = 0; i < redSteps.Length; i++)
			{
				// Each row's colour is the previous row's colour plus an offset, so the offsets
				// build up down the header; each channel stays within 0 to 255.
				color = ClampColor(color.R + redSteps[i], color.G + greenSteps[i], color.B + blueSteps[i]);
				headerColors[i] = color;
			}
			//border color from dark to deep again
			color = headerColor;
			// The first four frame colours are chained from headerColor, each built on the one
			// before, so a clamp in one step carries into the next. Example: (100, 100, 100) gives
			// (74, 83, 73), then (112, 113, 101), (123, 125, 114) and (74, 81, 73).
			color = ClampColor(color.R - 26, color.G - 17, color.B - 27);
			frameColors[0] = color;
			color = ClampColor(color.R + 38, color.G + 30, color.B + 28);
			frameColors[1] = color;
			color = ClampColor(color.R + 11, color.G + 12, color.B + 13);
			frameColors[2] = color;
			color = ClampColor(color.R - 49, color.G - 44, color.B - 41);
			frameColors[3] = color;
			// The last four frame colours are separate offsets of backColor, not chained. Entries
			// 5 and 6 are identical.
			frameColors[4] = ClampColor(backColor.R + 8, backColor.G - 2, backColor.B + 1);
			frameColors[5] = ClampColor(backColor.R - 3, backColor.G - 11, backColor.B + 1);
			frameColors[6] = ClampColor(backColor.R - 3, backColor.G - 11, backColor.B + 1);
			frameColors[7] = ClampColor(backColor.R + 6, backColor.G + 13, backColor.B + 12);
			
			// Row j is a horizontal line at y = j, from bounds.Left to x = bounds.Width. The
			// header therefore fills the top 24 pixels of the surface whatever bounds.Top is.
			for (int j = 0; j < headerColors.Length; j++)
			{
				Pen pen = DrawingElement.GetPen(headerColors[j]);
				g.DrawLine(pen, bounds.Left, j, bounds.Width, j);
			}
			for (int k = 0; k < frameColors.Length; k++)
			{				
				// Inset shortens the inner frames so they meet inside the outer ones. It is 0 for
				// k of 0 and 1, 3 for k of 3, and 4 for k of 2 and 4 to 6.
				int inset = 0;
				if (k > 1)
				{
					inset = 4;
				}
				if (k == 3)
				{
					inset = 3;
				}
				Pen pen = DrawingElement.GetPen(frameColors[k]);
				// The last frame colour uses its own fixed insets. The other entries draw nested
				// frame lines inset by their index.
				if (k != (frameColors.Length - 1))
				{
					// Frames from k = 2 on also get a top line at y = 20 + k. It stops tabWidth
					// pixels short of the right edge, which leaves room for the tab.
					if (k > 1)
					{
						g.DrawLine(pen, 4, 20 + k, (bounds.Width - tabWidth) - 1, 20 + k);
					}
					// Right edge at x = Width - 1 - k. The first three frames start at the top,
					// and the later ones start at y = 3.
					if (k < 3)
					{
						g.DrawLine(pen, (bounds.Width - 1) - k, 0, (bounds.Width - 1) - k, (bounds.Height - inset) - 1);
					}
					else
					{
						g.DrawLine(pen, (bounds.Width - 1) - k, 3, (bounds.Width - 1) - k, (bounds.Height - inset) - 1);
					}
					// Bottom edge at y = Height - 1 - k, shortened at both ends by inset.
					g.DrawLine(pen, inset + 1, (bounds.Height - 1) - k, (bounds.Width - 1) - inset, (bounds.Height - 1) - k);
					// Left edge at x = k. Frames 4 to 6 start below the header at 20 + inset,
					// frame 3 starts at 2 + inset, and frames 0 to 2 start at inset.
					if (k > 3)
					{
						g.DrawLine(pen, k, 20 + inset, k, (bounds.Height - 1) - inset);
					}
					else if (k != 3)
					{
						g.DrawLine(pen, k, inset, k, (bounds.Height - 1) - inset);
					}
					else
					{
						g.DrawLine(pen, k, 2 + inset, k, (bounds.Height - 1) - inset);
					}
				}
				else
				{
					// The last colour (k = 7) uses fixed lines: a top line at y = 27, a right line
					// at x = Width - 8, a bottom line at y = Height - 8, and a left line from (7,
					// 28) down to (7, Height - 9).
					g.DrawLine(pen, 8, 20 + k, (bounds.Width - tabWidth) - 1, 20 + k);
					g.DrawLine(pen, (bounds.Width - 1) - k, 3, (bounds.Width - 1) - k, (bounds.Height - 8) - 1);
					g.DrawLine(pen, 9, (bounds.Height - 1) - k, bounds.Width - 8, (bounds.Height - 1) - k);
					g.DrawLine(pen, 7, 28, k, (bounds.Height - 1) - 8);
				}
			}
			
			//get back color
			color = backColor;
			// Each channel closes its gap to 255 in 25 equal integer steps. Example: a channel of
			// 205 gives a step of 2. The loop below takes only 22 steps, so a channel never passes
			// 255.
			int stepR = (0xff - color.R) / 25;
			int stepG = (0xff - color.G) / 25;
			int stepB = (0xff - color.B) / 25;
			//paint header
			for (int i = 0; i < 22; i++)
			{
				color = Color.FromArgb(color.R + stepR, color.G + stepG, color.B + stepB);
				Pen pen = DrawingElement.GetPen(color);
				// Row i is drawn at y = 24 - i and starts i pixels further right. The rows stack
				// upward into a slanted tab that lightens toward the top.
				g.DrawLine(pen, (bounds.Width - tabWidth) + i, 24 - i, bounds.Width - 9, 24 - i);
			}
			// Outlines the tab with frame colours 4 to 7. Each one draws a slanted left edge
			// rising from y = 24 and a top edge at y = 3 + i that ends 8 pixels short of the
			// right.
			for (int i = 0; i < 4; i++)
			{
				Pen pen = DrawingElement.GetPen(frameColors[i + 4]);
				// The last slanted line is shorter and ends at y = 6 instead of y = 3.
				if (i == 3)
				{
					g.DrawLine(pen, (bounds.Width - tabWidth) + i, 24, ((bounds.Width - tabWidth) + i) + 18, 6);
				}
				else
				{
					g.DrawLine(pen, (bounds.Width - tabWidth) + i, 24, ((bounds.Width - tabWidth) + i) + 21, 3);
				}
				g.DrawLine(pen, ((bounds.Width - tabWidth) + 24) - i, 3 + i, bounds.Width - 8, 3 + i);
			}
		}


		/// <summary>
		/// Passes no parent, so in the Metro style the item's own back colour is used in place of
		/// the parent's.
		/// </summary>
		public static void PaintButton(Graphics graphics, IButtonItem item)
		{
			PaintButton(graphics, item, null);
		}

		/// <summary>
		/// Paints in three layers. First a background chosen by state: disabled, Metro, gradient,
		/// or background image. Then the text, and then a red cross when item.Stoped is set. Fills
		/// use item.Bounds directly, while the frame lines and the cross are placed from (0, 0)
		/// using only its size.
		/// </summary>
		public static void PaintButton(Graphics graphics, IButtonItem item, Control parent)
		{
			// Is the button disabled
			if (!item.Enabled)
			{
				// Disabled background: a vertical gradient from a darker shade of the back colour
				// at the top to white at the bottom.
				LinearGradientBrush gradientBrush = new LinearGradientBrush(item.Bounds, ControlPaintEx.Dark(item.BackColor), Color.White, 90f);
				graphics.FillRectangle(gradientBrush, item.Bounds);
				gradientBrush.Dispose();

				// A gray outer frame, a white inner edge on the top and left, and a light gray
				// inner edge on the bottom and right together form a raised bevel.
				Color color = Color.FromArgb(128, 128, 128);
				Pen pen = new Pen(color);
				graphics.DrawRectangle(pen, 0, 0, item.Bounds.Width - 1, item.Bounds.Height - 1);
				pen.Dispose();

				// Draw light line
				pen = new Pen(Color.White);
				graphics.DrawLine(pen, 1, 1, 1, item.Bounds.Height - 2);
				graphics.DrawLine(pen, 1, 1, item.Bounds.Width - 2, 1);
				pen.Dispose();

				// Draw dark line
				pen = new Pen(Color.FromArgb(210, 210, 210));
				graphics.DrawLine(pen, 1, item.Bounds.Height - 2, item.Bounds.Width - 2, item.Bounds.Height - 2);
				graphics.DrawLine(pen, item.Bounds.Width - 2, 1, item.Bounds.Width - 2, item.Bounds.Height - 2);
				pen.Dispose();
				// Adds a rounded black outline over the bevel.
				PaintTitleBar(graphics, item.Bounds);
			}
			else if (VisualStyleManager.VisualStyle == VisualStyle.Metro)
			{
				// Metro: a flat fill, plus a border whose colour depends on how close the back
				// colour is to the parent's.
				graphics.FillRectangle(DrawingElement.GetSolidBrush(item.BackColor), item.Bounds);
				// Holds the parent's back colour, or the item's own when there is no parent. In
				// that case IsNearColor is true, so the border takes the fore colour.
				Color parentForeColor = parent == null ? item.BackColor : parent.BackColor;
				DrawBorder(graphics, item.Bounds, 1, item.IsMouseDown, item.BackColor, item.ForeColor, parentForeColor);
			}
			else if (item.BackgroundImage == null)
			{
				float gradientAngle;
				// A pressed button flips the gradient so the light end is at the bottom.
				if (item.IsMouseDown)
				{
					gradientAngle = 270f;
				}
				else
				{
					gradientAngle = 90f;
				}
				// Focused or pressed buttons use the glossy selected look. Outside Metro, that
				// look takes all its colours from ColorTable.
				if (item.Focused || item.IsMouseDown)
				{
					ControlPaintEx.DrawButtonSelected(graphics, item.Bounds, RoundStyle.All, item.BackColor);
				}
				else
				{
					// A light-to-dark gradient of the back colour fills a rounded path with radius
					// 2. The path is one pixel smaller than the bounds so the black outline stays
					// inside.
					LinearGradientBrush brush = new LinearGradientBrush(item.Bounds, ControlPaintEx.Light(item.BackColor), ControlPaintEx.Dark(item.BackColor), gradientAngle);					
					int radius = 2;

					Rectangle rect = new Rectangle(item.Bounds.Location, new Size(item.Bounds.Width - 1, item.Bounds.Height - 1));
					GraphicsPath graphicsPath = GraphicsPathHelper.CreatePath(rect, radius, RoundStyle.All, true);
					try
					{							
						// The smoothing mode is saved and restored, so the caller's setting
						// survives the anti-aliased fill.
						SmoothingMode smoothingMode = graphics.SmoothingMode;
						graphics.SmoothingMode = SmoothingMode.HighQuality;
						graphics.FillPath(brush, graphicsPath);
						graphics.DrawPath(Pens.Black, graphicsPath);
						graphics.SmoothingMode = smoothingMode;
					}
					finally
					{							
						if (graphicsPath != null)
						{
							graphicsPath.Dispose();
						}
					}
				}
			}
			else
			{
				// The image is scaled into a rectangle inset 2 pixels on every side.
				Rectangle imageRect = new Rectangle(item.Bounds.Left + 2, item.Bounds.Top + 2, item.Bounds.Width - 4, item.Bounds.Height - 4);
				ImageAttributes imageAttr = new ImageAttributes();

				// Reads item.Parent.BackColor, so this branch needs item.Parent to be set. The
				// parent colour fills the margin around the image.
				graphics.FillRectangle(new SolidBrush(item.Parent.BackColor), item.Bounds);
				graphics.DrawImage(item.BackgroundImage, imageRect, 0, 0, item.BackgroundImage.Width, item.BackgroundImage.Height, GraphicsUnit.Pixel, imageAttr);
				imageAttr.Dispose();
			
				if (item.Focused || item.IsMouseDown)
				{
					// The selected overlay is semi-transparent, so the image shows through.
					ControlPaintEx.DrawButtonImageSelected(graphics, item.Bounds, RoundStyle.All);
				}
				else
				{
					PaintTitleBar(graphics, item.Bounds);
				}
			}

			string text = item.Text;
			// Puts a newline after the first space-separated word so that word sits on its own
			// line. The remaining words keep their spaces.
			if (item.IsFirstWordOnFirstLine)
			{
				char[] separators = new char[1]
					{
						' '
					};
				string[] words = item.Text.Split(separators);
				if (words.Length > 1)
				{
					text = "";
					for (int i = 0; i < words.Length; i++)
					{
						// Example: "Save all files" splits into three words and becomes "Save\nall
						// files". No space is added before the second word, because the newline
						// already separates it. Consecutive spaces produce empty words, which keep
						// their extra spaces.
						text = text + (i > 1 ? " " : "") + words[i];
						if (i == 0)
						{
							text = text + "\n";
						}
					}
				}
			}
			
			// Centred both ways. FormatFlags of 0 leaves word wrapping on.
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = 0;
		
	        if (!item.Enabled)
			{
				// Disabled text is drawn twice: once in the fore colour over the full bounds, then
				// in the inverted colour shifted one pixel up and left. Both draws use item.Text,
				// so the first-word line break does not apply here.
				Rectangle bounds = item.Bounds;
				Point location = bounds.Location;
				Rectangle shadowRect = new Rectangle(location.X - 1, item.Bounds.Location.Y - 1, item.Bounds.Width, item.Bounds.Height);
				graphics.DrawString(item.Text, item.Font, new SolidBrush(item.ForeColor), item.Bounds, format);
				graphics.DrawString(item.Text, item.Font, new SolidBrush(ControlPaintEx.Invert(item.ForeColor)), shadowRect, format);				
	        }
			else
			{
				SolidBrush solidBrush = new SolidBrush(item.ForeColor);
				Rectangle rect;
				// Enabled text goes in a rectangle inset 4 pixels at the top-left, or 5 when
				// pressed, so the label shifts one pixel down and right on press. The size is 7
				// pixels smaller either way.
				if (item.IsMouseDown)
				{
					Rectangle bounds = item.Bounds;
					rect = new Rectangle(bounds.Left + 5, item.Bounds.Top + 5, item.Bounds.Width - 7, item.Bounds.Height - 7);
				}
				else
				{
					Rectangle bounds = item.Bounds;
					rect = new Rectangle(bounds.Left + 4, item.Bounds.Top + 4, item.Bounds.Width - 7, item.Bounds.Height - 7);
					solidBrush = new SolidBrush(item.ForeColor);
				}
				// Focus overrides the fore colour with black.
				if (item.Focused)
				{
					solidBrush = new SolidBrush(Color.Black);
				}
				Pen pen = new Pen(solidBrush);
			
				graphics.DrawString(text, item.Font, solidBrush, rect, format);
			}

			// A stopped item gets a semi-transparent red X drawn with a 5-pixel pen from corner to
			// corner, 2 to 4 pixels in from the edges.
			if (item.Stoped)
			{
				Point beginPoint = new Point(2, 3);
				Point endPoint = new Point(item.Bounds.Width - 3, item.Bounds.Height - 4);
				Point crossBeginPoint = new Point(item.Bounds.Width - 3, 3);
				Point crossEndPoint = new Point(2, item.Bounds.Height - 4);
				Pen stopPen = new Pen(Color.FromArgb(175, 255, 0, 0), 5);
				stopPen.Alignment = PenAlignment.Inset;
				graphics.CompositingQuality = CompositingQuality.HighQuality;
				graphics.DrawLine(stopPen, beginPoint, endPoint);
				graphics.DrawLine(stopPen, crossBeginPoint, crossEndPoint);
			}
} 

		/// <summary>
		/// Draws a 1-pixel black rounded outline just inside bounds with anti-aliasing, then
		/// restores the caller's smoothing mode.
		/// </summary>
		private static void PaintTitleBar(Graphics graphics, Rectangle bounds)
		{
			int radius = 2;
			Rectangle rect = new Rectangle(bounds.Location, new Size(bounds.Width - 1, bounds.Height - 1));
			using (GraphicsPath path = GraphicsPathHelper.CreatePath(bounds, radius, RoundStyle.All, true))
			{
				using (GraphicsPath path2 = GraphicsPathHelper.CreatePath(rect, radius, RoundStyle.All, true))
				{
					using (Region region = new Region(path))
					{							
						SmoothingMode smoothingMode = graphics.SmoothingMode;
						graphics.SmoothingMode = SmoothingMode.HighQuality;
						using (Pen pen = new Pen(Color.Black, 1f))
						{
							graphics.DrawPath(pen, path2);
						}
						graphics.SmoothingMode = smoothingMode;
					}
				}
			}
		}

		/// <summary>
		/// draw button selected state.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="bounds"></param>
		/// <param name="corners"></param>
		public static void DrawButtonSelected(Graphics g, Rectangle bounds, RoundStyle corners)
		{
			// Gold is passed as the back colour, which only the Metro branch uses.
			DrawButtonSelected(g, bounds, corners, Color.Gold);
		}

		/// <summary>
		/// Draws the glossy selected state inside bounds in layers: a rounded fill, a radial glow
		/// rising from the bottom centre, a dark outer and light inner border, then a gloss over
		/// the top part. In the Metro style it only fills bounds with backColor.
		/// </summary>
		public static void DrawButtonSelected(Graphics g, Rectangle bounds, RoundStyle corners, Color backColor)
		{

			if (VisualStyleManager.VisualStyle == VisualStyle.Metro)
			{
				g.FillRectangle(DrawingElement.GetSolidBrush(backColor), bounds);
				return;
			}
			// Right - 1 and Bottom - 1 keep the outline pen inside bounds. outLine sits one pixel
			// further in for the inner border.
			Rectangle borderRect = Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
			Rectangle outLine = Rectangle.FromLTRB(bounds.Left + 1, bounds.Top + 1, bounds.Right - 2, bounds.Bottom - 2);
			// The gloss band ends at 36 percent of the height, rounded to the nearest pixel.
			// Example: a height of 25 gives 9, so the band runs from Top + 1 to Top + 9.
			Rectangle glossRect = Rectangle.FromLTRB(bounds.Left + 1, bounds.Top + 1, bounds.Right - 2, bounds.Top + Convert.ToInt32(bounds.Height * 0.36));
            using (GraphicsPath path = GraphicsPathHelper.CreatePath(borderRect, 2, RoundStyle.All, true))
			{
				using (SolidBrush brush = new SolidBrush(ColorTable.ButtonFocusFill))
				{
					g.FillPath(brush, path);
				}
				using (GraphicsPath path2 = new GraphicsPath())
				{
					// The ellipse is twice the button's height, so only its top half can overlap
					// the button. The glow centre is placed at the bottom middle of bounds.
					path2.AddEllipse(new Rectangle(bounds.Left, bounds.Top, bounds.Width, bounds.Height*2));
					path2.CloseFigure();
					using (PathGradientBrush brush2 = new PathGradientBrush(path2))
					{
						brush2.WrapMode = WrapMode.Clamp;
						brush2.CenterPoint = new PointF(Convert.ToSingle((bounds.Left + (bounds.Width / 2))), Convert.ToSingle(bounds.Bottom));
						brush2.CenterColor = ColorTable.ButtonFocusCenter;
						brush2.SurroundColors = new Color[] { ColorTable.ButtonFocusSurround };
						// The clip is narrowed to the bounding box of the fill path, intersected
						// with the caller's clip, so the glow stays over the button. The saved
						// clip is restored afterwards.
						Region clip = g.Clip;
						Region region2 = new Region(path);
						region2.Intersect(clip);
						g.SetClip(region2.GetBounds(g));
						g.FillPath(brush2, path2);
						g.Clip = clip;
						region2.Dispose();
						clip.Dispose();
					}
				}
				using (Pen pen = new Pen(ColorTable.ButtonFocusBorder))
				{
					g.DrawPath(pen, path);
				}
				// The inner border follows the corners argument, while the fill and outer border
				// always round every corner.
				using (GraphicsPath path3 = GraphicsPathHelper.CreatePath(outLine, 2, corners, true))
				{
					using (Pen pen2 = new Pen(ColorTable.ButtonFocusInnerBorder))
					{
						g.DrawPath(pen2, path3);
					}
				}
				using (GraphicsPath path4 = GraphicsPathHelper.CreatePath(glossRect, 2, RoundStyle.Top, true))
				{
					using (LinearGradientBrush brush3 = new LinearGradientBrush(glossRect, ColorTable.ButtonFocusGlossyTop, ColorTable.ButtonFocusGlossyBottom, 90f))
					{
						brush3.WrapMode = WrapMode.TileFlipXY;
						g.FillPath(brush3, path4);
					}
				}
			}
		}

		/// <summary>
		/// draw buttonImage selected state.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="bounds"></param>
		/// <param name="corners"></param>
		public static void DrawButtonImageSelected(Graphics g, Rectangle bounds, RoundStyle corners)
		{
			// In the Metro style no overlay is drawn for image buttons.
			if (VisualStyleManager.VisualStyle == VisualStyle.Metro)
			{
				return;
			}
			// An alpha of 125 out of 255 is applied to the fill and the gloss so the image
			// underneath stays visible. The borders are drawn opaque.
			int alphaValue = 125;
			Rectangle borderRect = Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
			Rectangle outLine = Rectangle.FromLTRB(bounds.Left + 1, bounds.Top + 1, bounds.Right - 2, bounds.Bottom - 2);
			Rectangle glossRect = Rectangle.FromLTRB(bounds.Left + 1, bounds.Top + 1, bounds.Right - 2, bounds.Top + Convert.ToInt32(bounds.Height * 0.36));
			// Here the fill and both borders follow the corners argument, and there is no radial
			// glow.
			using (GraphicsPath path = GraphicsPathHelper.CreatePath(borderRect, 2, corners, true))
			{
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(alphaValue, ColorTable.ButtonFocusFill)))
				{
					g.FillPath(brush, path);
				}
				using (Pen pen = new Pen(ColorTable.ButtonFocusBorder))
				{
					g.DrawPath(pen, path);
				}
				using (GraphicsPath path2 = GraphicsPathHelper.CreatePath(outLine, 2, corners, true))
				{
					using (Pen pen2 = new Pen(ColorTable.ButtonFocusInnerBorder))
					{
						g.DrawPath(pen2, path2);
					}
				}
				using (GraphicsPath path3 = GraphicsPathHelper.CreatePath(glossRect, 2, RoundStyle.Top, true))
				{
					using (LinearGradientBrush brush2 = new LinearGradientBrush(glossRect, Color.FromArgb(alphaValue, ColorTable.ButtonFocusGlossyTop), Color.FromArgb(alphaValue, ColorTable.ButtonFocusGlossyBottom), 90f))
					{
						brush2.WrapMode = WrapMode.TileFlipXY;
						g.FillPath(brush2, path3);
					}
				}
			}
		}

	    /// <summary>
		/// Hightlight ,when mouse hover click it
		/// </summary>
		/// <param name="g"></param>
		/// <param name="bounds"></param>
		/// <param name="corners"></param>
		/// <param name="backColor"></param>
		public static void DrawButton(Graphics g,Rectangle bounds, RoundStyle corners, Color backColor)
		{
			// Metro: a flat fill. Otherwise a light-to-dark vertical gradient of backColor fills a
			// rounded path of radius 2 covering the full bounds, with no outline.
			if (VisualStyleManager.VisualStyle == VisualStyle.Metro)
			{
				g.FillRectangle(DrawingElement.GetSolidBrush(backColor), bounds);
				return;
			}
			int radius = 2;

			Color color1 = ControlPaintEx.Light(backColor);
			Color color2 = ControlPaintEx.Dark(backColor);
			using (Brush brush = new LinearGradientBrush(bounds, color1, color2, 90f))
			{
					using (GraphicsPath path2 = GraphicsPathHelper.CreatePath(bounds, radius, RoundStyle.All, true))
					{
						g.FillPath(brush, path2);
					}
			}
		}

		/// <summary>
		/// Outlines the client area as an anti-aliased rounded path of radius 2. The outline is
		/// black, or ColorTable.ButtonFocusBorder while the mouse is down. It is placed from (0,
		/// 0), so the graphics must use the control's client coordinates for it to line up.
		/// </summary>
		public static void DrawBorder(Graphics g, RoundStyle corners, bool isMouseDown, Control control)
		{
			Rectangle cliRect = control.ClientRectangle;
			int radius = 2;

			Rectangle clientBounds = new Rectangle(Point.Empty, cliRect.Size);
			Rectangle rect = new Rectangle(Point.Empty, new Size(clientBounds.Width-1, clientBounds.Height-1));
			
			Color color = Color.Black;
			if(isMouseDown)
			{
				color = ColorTable.ButtonFocusBorder;
			}
			using (GraphicsPath pathClient = GraphicsPathHelper.CreatePath(clientBounds, radius, RoundStyle.All, true))
			{
				using (GraphicsPath pathContent = GraphicsPathHelper.CreatePath(rect, radius, RoundStyle.All, true))
				{
					using(Region region = new Region(pathClient))
					{							
						SmoothingMode smoothingMode = g.SmoothingMode;
						g.SmoothingMode = SmoothingMode.HighQuality;
						using (Pen pen = new Pen(color, 1))
						{
							g.DrawPath(pen, pathClient);
						}
						g.SmoothingMode = smoothingMode;
					}
				}
			}
		}

		/// <summary>
		/// Draws text with the given horizontal alignment; null or empty text draws nothing.
		/// Centred text that fits, or has no space, is also centred vertically. Otherwise the
		/// estimated block of wrapped lines is centred by hand.
		/// </summary>
		public static void DrawText(Graphics g, string text, System.Drawing.Font font, Color foreColor, System.Drawing.StringAlignment textAlign, Rectangle rectangle)
		{
			if (!string.IsNullOrEmpty(text))
			{
				StringFormat format = new StringFormat();
				format.Alignment = textAlign;
				if (textAlign == System.Drawing.StringAlignment.Center)
				{
					SizeF textSize = g.MeasureString(text, font);
					if ((textSize.Width < rectangle.Width) || (text.IndexOf(' ') == -1))
					{
						format.LineAlignment = StringAlignment.Center;
					}
					else
					{
						// Example: text 250 pixels wide in a 100-wide rectangle gives ceil(2.51) =
						// 3 lines. With a line height of 15 and a rectangle 75 high, the offset is
						// (75 - 45) / 2 = 15.
						int lines = (int) System.Math.Ceiling((double)((textSize.Width + 1f) / rectangle.Width));
						int offset = (int) ((rectangle.Height - ((float) (lines * textSize.Height))) / 2f);
						if (offset < 0)
						{
							offset = 0;
						}
						// The rectangle moves down by offset and loses offset at both top and
						// bottom, plus one pixel of width and height. LineAlignment stays at its
						// default of Near.
						rectangle = new Rectangle(rectangle.X, rectangle.Y + offset, rectangle.Width - 1, (rectangle.Height - 1) - (2 * offset));
					}
				}
				g.DrawString(text, font, DrawingElement.GetSolidBrush(foreColor), rectangle, format);
				format.Dispose();
			}
		}

		/// <summary>
		/// get invert color
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		public static Color Invert(Color color)
		{
			// Each channel is reflected around 255, and the result is opaque. Example: (30, 200,
			// 255) gives (225, 55, 0).
			int r = 255 - color.R;
			int g = 255 - color.G;
			int b = 255 - color.B;

			return Color.FromArgb(r, g, b); 
		}

		/// <summary>
		/// Darkens with a factor of 0.5 through HLSColor.Darker. DarkDark uses a factor of 1.
		/// </summary>
		public static Color Dark(Color baseColor)
		{
			HLSColor hlsColor = new HLSColor(baseColor);
			float percOfDarkDark = 0.5f;
			return hlsColor.Darker(percOfDarkDark);
		}

		/// <summary>
		/// Passes the caller's factor straight to HLSColor.Darker.
		/// </summary>
		public static Color Dark(Color baseColor, float percOfDarkDark)
		{
			HLSColor hlsColor = new HLSColor(baseColor);
			return hlsColor.Darker(percOfDarkDark);
		}

		public static Color DarkDark(Color baseColor)
		{
			HLSColor hlsColor = new HLSColor(baseColor);
			float percOfDarkDark = 1f;
			return hlsColor.Darker(percOfDarkDark);
		}

		/// <summary>
		/// Lightens with a factor of 0.5 through HLSColor.Lighter. LightLight uses a factor of 1.
		/// </summary>
		public static Color Light(Color baseColor)
		{
			HLSColor hlsColor = new HLSColor(baseColor);
			float percOfLightLight = 0.5f;
			return hlsColor.Lighter(percOfLightLight);
		}

		public static Color Light(Color baseColor, float percOfLightLight)
		{
			HLSColor hlsColor = new HLSColor(baseColor);
			return hlsColor.Lighter(percOfLightLight);
		}

		public static Color LightLight(Color baseColor)
		{
			HLSColor hlsColor = new HLSColor(baseColor);
			float percOfLightLight = 1f;
			return hlsColor.Lighter(percOfLightLight);
		}

		/// <summary>
		/// Draws a frame of the given pen width fully inside bounds; a width of 0 draws nothing.
		/// The pen is centred on the line, so the rectangle is moved in by half the width and
		/// shrunk by the full width. Example: width 2 in (0, 0, 20, 20) draws (1, 1, 18, 18).
		/// </summary>
		public static void DrawBorder(Graphics graphics, Rectangle bounds, int borderWidth, Color borderColor)
		{
			if (borderWidth != 0)
			{
				using (Pen borderPen = new Pen(borderColor, borderWidth))
				{
					// Integer half: a width of 3 gives 1.
					int halfWidth = borderWidth / 2;
					graphics.DrawRectangle(borderPen, new Rectangle(bounds.Left + halfWidth, bounds.Top + halfWidth, bounds.Width - borderWidth, bounds.Height - borderWidth));
				}
			}
		}
			
		/// <summary>
		/// Picks the border colour in three steps. It starts from a lighter shade of the back
		/// colour, uses the fore colour instead when the back colour is near the parent's, and
		/// darkens the result while the mouse is down.
		/// </summary>
		public static void DrawBorder(Graphics graphics, Rectangle bounds, int borderWidth, bool isMouseDown, Color backColor, Color foreColor, Color parentBackColor)
		{
			Color borderColor = ControlPaintEx.Light(backColor, VisualStyleManager.BORDER_LIGTH_PERC);

			if (IsNearColor(backColor, parentBackColor))
			{
				borderColor = foreColor;
			}
			
			if (isMouseDown)
			{
				borderColor = ControlPaintEx.Dark(borderColor, VisualStyleManager.BORDER_DRAK_PERC);
			}
			DrawBorder(graphics, bounds, borderWidth, borderColor);
		}

		private static bool IsNearColor(Color color1, Color color2)
		{
			int diffR = Math.Abs(color1.R - color2.R);
			int diffG = Math.Abs(color1.G - color2.G);
			int diffB = Math.Abs(color1.B - color2.B);
			// Colours count as near when each channel differs by at most 20; alpha is ignored.
			// Example: (100, 100, 100) and (115, 90, 120) are near, while (100, 100, 100) and
			// (121, 100, 100) are not.
			return (((diffR <= 20) && (diffG <= 20)) && !(diffB > 20));
		}

		/// <summary>
		/// Draws a 2-pixel bevel inside bounds. Sunken: gray outer and near-black inner rectangles,
		/// then light and mid-gray lines over the right and bottom edges. Raised: black outer and
		/// light inner rectangles, then a gray rectangle that overwrites the black top and left
		/// edges and the light inner right and bottom edges.
		/// </summary>
		public static void DrawBorder(Graphics graphics, Rectangle bounds, bool isSunken)
		{
			Pen pen;

			if (isSunken)
			{
				pen =DrawingElement.GetPen(Color.FromArgb(128, 128, 128));
				graphics.DrawRectangle(pen, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1);

				pen = DrawingElement.GetPen(Color.FromArgb(25, 25, 25));
				graphics.DrawRectangle(pen, bounds.Left + 1, bounds.Top + 1, bounds.Width - 3, bounds.Height - 3);

				pen = DrawingElement.GetPen(Color.FromArgb(223, 223, 223));
				graphics.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
				graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);

				pen =DrawingElement.GetPen(Color.FromArgb(175, 175, 175));
				graphics.DrawLine(pen, bounds.Right - 2, bounds.Top + 1, bounds.Right - 2, bounds.Bottom - 2);
				graphics.DrawLine(pen, bounds.Left + 1, bounds.Bottom - 2, bounds.Right - 2, bounds.Bottom - 2);
			}
			else
			{
				pen = DrawingElement.GetPen(Color.Black);
				graphics.DrawRectangle(pen, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1);
			
				pen = DrawingElement.GetPen(Color.FromArgb(223, 223, 223));
				graphics.DrawRectangle(pen, bounds.Left + 1, bounds.Top + 1, bounds.Width - 3, bounds.Height - 3);

				pen = DrawingElement.GetPen(Color.FromArgb(128, 128, 128));
				graphics.DrawRectangle(pen, bounds.Left, bounds.Top, bounds.Width - 2, bounds.Height - 2);
			}
		}

		/// <summary>
		/// draw collpase/expand square picture box.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="bounds"></param>
		/// <param name="color"></param>
		public static void DrawCollpase(Graphics g, Rectangle bounds, Color color, int borderSize, bool collpased)
		{
			// Draws a square outline with a horizontal bar, plus a vertical bar when collpased is
			// true, giving a plus or a minus. The bars stop 2 pixels short of each edge.
			using (Pen pen = new Pen(color, borderSize))
			{
				g.DrawRectangle(pen, bounds);
				if (collpased)
				{
					g.DrawLine(pen, bounds.Left + (bounds.Width / 2), bounds.Top + 2, bounds.Left + (bounds.Width / 2), (bounds.Top + bounds.Height) - 2);
				}
				g.DrawLine(pen, bounds.Left + 2, bounds.Top + (bounds.Height / 2), (bounds.Left + bounds.Width) - 2, bounds.Top + (bounds.Height / 2));
			}
		}

		/// <summary>
		/// Same layout as the next DrawText overload, with two differences. Characters per line
		/// come from the average measured character width, not the first character's width. The
		/// vertical offset uses the width-based line estimate rather than a count of inserted
		/// breaks.
		/// </summary>
		public static void DrawText1(Graphics g, string text, Font font,Color foreColor, StringFormat format, Rectangle rectangle)
		{				
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			// Works on a clone, so the caller's format keeps its alignment when LineAlignment is
			// switched to Near below.
			StringFormat lineFormat = format.Clone() as StringFormat;
			SizeF textSize = g.MeasureString(text, font);
			int lines;
			int offset;
			string firstChar;
			int charsPerLine;
			int breakAt;

			try
			{
				// Adjustments apply only when the rectangle is at least 50 pixels wide and the
				// text overflows it or contains a newline. Otherwise the text is drawn with the
				// caller's format unchanged.
				if (rectangle.Width >= 50)
				{
					if ((textSize.Width >= rectangle.Width) || text.IndexOf('\n') != -1)
					{
						lines = (int) System.Math.Ceiling((double)((textSize.Width + 1f) / rectangle.Width));
						offset = 0;
						// The manual wrapping runs only for text with no space and no newline,
						// because the formatter cannot break such a run by itself. A line break is
						// inserted every charsPerLine characters.
						if ((text.IndexOf(' ') == -1) && (text.IndexOf('\n') == -1))
						{
							firstChar = text.Substring(0, 1);
							SizeF charSize = g.MeasureString(firstChar, font);
							// Example: 20 characters measuring 200 pixels average 10 pixels each,
							// so a 120-wide rectangle fits 12 and the first break comes after the
							// 12th character.
							charsPerLine = (int) (rectangle.Width / (textSize.Width / text.Length));
							breakAt = charsPerLine;
							while (text.Length > breakAt)
							{
								text = text.Insert(breakAt, "\n");
								// The extra 1 skips past the newline just inserted, so each later
								// break lands charsPerLine real characters after the previous one.
								breakAt += charsPerLine + 1;
							}
						}
						switch (lineFormat.LineAlignment)
						{
							case System.Drawing.StringAlignment.Near:
							{
								break;
							}
							case System.Drawing.StringAlignment.Far:
							{
								// Far alignment moves the top down by the whole gap, so the last
								// line sits at the bottom, then drawing uses Near.
								offset = (int) ((rectangle.Height - ((float) (lines * textSize.Height))) / 1f);
								if (offset < 0)
								{
									offset = 0;
								}
								rectangle = new Rectangle(rectangle.X, rectangle.Y + offset, rectangle.Width - 1, ((rectangle.Height - 1) - offset));
								lineFormat.LineAlignment = System.Drawing.StringAlignment.Near;				
								break;
							}
							case System.Drawing.StringAlignment.Center:
							{
								offset = (int) ((rectangle.Height - ((float) (lines * textSize.Height))) / 2f);
								if (offset < 0)
								{
									offset = 0;
								}
								rectangle = new Rectangle(rectangle.X, rectangle.Y + offset, rectangle.Width - 1, (rectangle.Height - 1) - (2 * offset));
								lineFormat.LineAlignment = System.Drawing.StringAlignment.Near;			
								break;
							}
						}
					}
				}
			}
			catch (Exception)
			{

				throw;
			}
			using (Brush brush = new SolidBrush(foreColor))
			{
				g.DrawString(text, font, brush, rectangle, lineFormat);
			}
		}

		/// <summary>
		/// Draws text in the rectangle with the caller's StringFormat; null or empty text draws
		/// nothing. Long runs without spaces are wrapped by hand, and Far and Center alignment are
		/// placed vertically by hand. Near alignment leaves the rectangle as given.
		/// </summary>
		public static void DrawText(Graphics g, string text, Font font,Color foreColor, StringFormat format, Rectangle rectangle)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			StringFormat lineFormat = format.Clone() as StringFormat;
			SizeF textSize = g.MeasureString(text, font);
			int lines, offset;
			string firstChar;
			SizeF charSize;
			int charsPerLine, breakAt;
			try
			{
				if (rectangle.Width >= 50)
				{
					if ((textSize.Width >= rectangle.Width) || text.IndexOf('\n') != -1)
					{
						// Width-based line estimate, kept for text that contains spaces or
						// newlines. Example: 250 pixels of text in a 100-wide rectangle gives
						// ceil(2.51) = 3.
						lines = (int) System.Math.Ceiling((double)((textSize.Width + 1f) / rectangle.Width));
						offset = 0;
						if ((text.IndexOf(' ') == -1) && (text.IndexOf('\n') == -1))
						{
							firstChar = text.Substring(0, 1);
							charSize = g.MeasureString(firstChar, font);
							// Example: an 8-pixel first character in a 100-wide rectangle gives
							// 12.5, which Convert.ToInt32 rounds to even, 12. A 30-character run
							// then gets breaks after 12 and 24 real characters, giving 3 lines.
							charsPerLine = Convert.ToInt32(rectangle.Width / charSize.Width);
							breakAt = charsPerLine;
							// The line count restarts at 1 and grows with each inserted
							// break, so the vertical offset below uses the real line count rather
							// than the width estimate.
							lines = 1;
							while (text.Length > breakAt)
							{
								text = text.Insert(breakAt, "\n");
								breakAt = breakAt + charsPerLine + 1;
								lines++;
							}
						}
						switch (lineFormat.LineAlignment)
						{
							case System.Drawing.StringAlignment.Near:
							{
								break;
							}
							case System.Drawing.StringAlignment.Far:
							{
								// Example: 3 lines of height 15 in a 100-high rectangle give an
								// offset of 55, so the rectangle starts 55 lower and is 44 high.
								offset = (int) ((rectangle.Height - ((float) (lines * textSize.Height))) / 1f);
								if (offset < 0)
								{
									offset = 0;
								}
								rectangle = new Rectangle(rectangle.X, rectangle.Y + offset, rectangle.Width - 1, ((rectangle.Height - 1) - offset));
																lineFormat.LineAlignment = System.Drawing.StringAlignment.Near;
								break;
							}
							case System.Drawing.StringAlignment.Center:
							{
								// Centers the block of lines by hand, then switches to Near
								// alignment so the formatter does not center it a second time. The
								// offset is clamped at 0 when the text is taller than the
								// rectangle.
								offset = (int) ((rectangle.Height - ((float) (lines * textSize.Height))) / 2f);
								if (offset < 0)
								{
									offset = 0;
								}
								rectangle = new Rectangle(rectangle.X, rectangle.Y + offset, rectangle.Width - 1, (rectangle.Height - 1) - (2 * offset));
								lineFormat.LineAlignment = System.Drawing.StringAlignment.Near;
								break;
							}
						}
					}
				}
			}
			catch (Exception)
			{

				throw;
			}

			using (Brush brush = new SolidBrush(foreColor))
			{
				g.DrawString(text, font, brush, rectangle, lineFormat);
			}
		}

		/// <summary>
		/// 绘制文本
		/// </summary>
		public static void DrawText(Graphics g, string text,Font font, Color foreColor,Color backColor, StringFormat format, Rectangle rectangle,int rotateAngle)
		{
			// Only 90 and 270 swap width and height. Other angles render into an image of the
			// original size before rotation. A negative angle is taken as its positive turn, so
			// -90 is 270.
			int realRotateAngle = ((rotateAngle % 360) + 360) % 360;
			// An angle that normalises to 0, such as 360 or -360, draws directly with no bitmap.
			if (realRotateAngle == 0)
			{
				DrawText(g, text, font, foreColor, format, rectangle);
			}
			else
			{
				int imgWidth = 0;
				int imgHeight = 0;
				if (realRotateAngle == 90 || realRotateAngle == 270)
				{
					imgWidth = rectangle.Height;
					imgHeight = rectangle.Width;
				}
				else
				{
					imgWidth = rectangle.Width;
					imgHeight = rectangle.Height;
				}
				// The text is drawn upright into an off-screen bitmap cleared to backColor, then
				// rotated. The result is drawn at the rectangle's top-left at its own size, so the
				// background under the text is backColor.
				using (Bitmap img = new Bitmap(imgWidth, imgHeight))
				{
					using (Graphics gImg = Graphics.FromImage(img))
					{
						gImg.Clear(backColor);
						// The inner call uses the swapped size, so at 90 and 270 degrees the text
						// wraps to the rectangle's height.
						DrawText(gImg, text, font, foreColor, format, new Rectangle(0, 0, imgWidth, imgHeight));
					}
					using (Image image = Rotator.RotateImage(realRotateAngle, img))
					{
						g.DrawImage(image, rectangle.Left, rectangle.Top);
					}
				}
			}
		}

		/// <summary>
		/// Centres the image at its natural size when bounds are larger in both directions;
		/// otherwise stretches it to fill bounds, which can change its aspect ratio. Example: a
		/// 16x16 image in (0, 0, 40, 30) is drawn at (12, 7, 16, 16).
		/// </summary>
		public static void DrawImage(Graphics g, Image image, Rectangle bounds)
		{
			Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);
			Rectangle destRect;
			if(bounds.Width > image.Width && bounds.Height > image.Height)
			{
				destRect = new Rectangle(
					bounds.Left + (bounds.Width - image.Width) / 2,
					bounds.Top + (bounds.Height - image.Height) / 2,
					image.Width, image.Height);
			}
			else
			{
				destRect = bounds;
			}
			g.DrawImage(image, destRect, rect, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Reads the low three bytes as red, green and blue, from the lowest byte up, and returns
		/// an opaque colour. A top byte of 0x01 or 0xFF gives Transparent, and any other top byte
		/// is ignored. Example: 0x00FF8040 gives red 64, green 128 and blue 255.
		/// </summary>
		public static Color DelphiColorToColor(uint delphiColor)
		{
			#region uint | byte   构成
			uint clSystemMask = delphiColor >>24&0xFF;
			if (clSystemMask == 0x01 || clSystemMask == 0xFF)
				return Color.Transparent;
			int r = (int)(delphiColor & 0xFF);
			int g = (int)(delphiColor >> 8 & 0xFF);
			int b = (int)(delphiColor >> 16 & 0xFF);
			#endregion
			return Color.FromArgb(r, g, b);
		}

		/// <summary>
		/// Renders a control into a new bitmap of its size, then recurses into its IDrawToImage
		/// children. Returns null when the control's Tag text is HIDDEN or when the control does
		/// not implement IDrawToImage. The caller owns the returned bitmap.
		/// </summary>
		public static Bitmap ControlToBitmap(Control control)
		{
			// Tag is compared through ToString, so any Tag whose text is HIDDEN leaves out the
			// control and all of its children.
			if (control.Tag != null && control.Tag.ToString() == "HIDDEN")
			{
				return null;
			}
			if (control is IDrawToImage)
			{
				Bitmap bitmap = new Bitmap(control.Width, control.Height);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					((IDrawToImage) control).DrawControl(graphics);
					// Each child image is drawn at the child's Left and Top and disposed once
					// copied. Children are drawn in Controls order, so later ones paint over
					// earlier ones where they overlap.
					foreach (Control subcontrol in control.Controls)
					{
						if (subcontrol is IDrawToImage)
						{
							using (Bitmap subControlBitmap = ControlToBitmap(subcontrol))
							{
								if (subControlBitmap != null)
									graphics.DrawImage(subControlBitmap, subcontrol.Left, subcontrol.Top);
							}
						}
					}
				}
				return bitmap;
			}
			return null;
		}

	
		/// <summary>
		/// Always draws a 2-pixel red frame inside bounds; backColor and foreColor do not change
		/// it.
		/// </summary>
		public static void DrawDesigningBorder(Graphics graphics, Rectangle bounds, Color backColor, Color foreColor)
		{
			Color borderColor = Color.Red;
			DrawBorder(graphics, bounds, 2, borderColor);
		}



	}
}
