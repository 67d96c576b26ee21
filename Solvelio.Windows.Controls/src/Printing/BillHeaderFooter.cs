/*
 * Renders a bill's header or footer to an image. Paint lays out an optional image and the texts
 * from top to bottom on a tall scratch bitmap, then copies only the height used into Content.
 * Update rebuilds the scratch bitmap and repaints, and Content calls it the first time it is read.
 * Property setters do not repaint, so Update or ResumePaint is needed before Content shows
 * changes. SuspendPaint stops repaints while Content exists, and ResumePaint repaints once.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace Solvelio.Windows.Controls.Printing
{
	public class BillHeaderFooter : IDisposable
	{
		public const int MAX_HEADER_FOOTER_HEIGHT = 1024;
		private int _width = 384;
        private int _maxHeight = MAX_HEADER_FOOTER_HEIGHT;
		private Color _backColor = Color.White;
		private Color _foreColor = Color.Black;
		private Padding _padding = new Padding(0);
		private string _fontName = BillDocument.DEFAULT_FONTNAME;
		private BillTextCollection texts = new BillTextCollection();
		private Image image;
		protected Bitmap gxBitmap;
		protected Graphics gxGraphics;
		private bool _suspendPaint = false;
		private ImagePosition _imagePosition;
		private Image _content;
		private bool _centerText = false;

		public bool CenterText
		{
			get { return _centerText; }
			set { _centerText = value; }
		}
        
		public Image Content
		{
			get 
			{
				if (_content == null)
				{
					Update();
				}
				return _content; 
			}
		} 
		
		public string FontName
		{
			get { return _fontName; }
			set { _fontName = value; }
		} 
		
		public Padding Padding
		{
			get
			{
				return _padding;
			}
			set
			{
				_padding = value;
			}
		} 

		public Color ForeColor
		{
			get
			{
				return _foreColor;
			}
			set
			{
				_foreColor = value;
			}
		} 
		
		public Color BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				_backColor = value;
			}
		}

		public ImagePosition ImagePosition
		{
			get { return _imagePosition; }
			set { _imagePosition = value; }
		}

		public int Width
		{
			get { return _width; }
			set { _width = value; }
		}
		
		#region Image

		public Image Image
		{
			get { return image; }
			set { image = value; }
		}

		/// <summary>
		/// footer items
		/// </summary>
		public BillTextCollection Texts
		{
			get { return texts; }
			set { texts = value; }
		}

		#endregion

		#region Methods

		#region SuspendPaint

		/// <summary>
		/// Has no effect until Content exists: Update still paints the first time.
		/// </summary>
		public void SuspendPaint()
		{
			_suspendPaint = true;
		}

		public void ResumePaint()
		{
			_suspendPaint = false;
			Update();
		} 
		#endregion
		public void Update()
		{
			// While painting is suspended, a part that has content keeps it.
			if (_suspendPaint && _content != null)
			{
				return;
			}
			if (gxGraphics != null)
			{
				gxGraphics.Dispose();
			}
			if (gxBitmap != null)
			{
				gxBitmap.Dispose();
			}
            // The scratch bitmap is always the maximum height, so anything drawn below
            // MAX_HEADER_FOOTER_HEIGHT is lost even though y keeps counting.
            gxBitmap = new Bitmap(Width, MAX_HEADER_FOOTER_HEIGHT);
			gxGraphics = Graphics.FromImage(gxBitmap);
			Paint(gxGraphics);
		}
		
		public string GetCommand()
		{
			StringBuilder sb = new StringBuilder();
			foreach (BillText t in texts)
			{

			}
			return sb.ToString();
		}

		/// <summary>
		/// Example: top and bottom padding 5, a Top image 40 high and two texts 20 high each give y
		/// = 5 + 40 + 40 + 5 = 90, so Content is 384x90.
		/// </summary>
		protected virtual void Paint(Graphics graphics)
		{
			graphics.Clear(BackColor);
			int clientWidth = this.Width - Padding.Left - Padding.Right;
			int y = Padding.Top;
			int imageBottom = 0;
			// Positions other than Bottom draw the image first, at the top padding. Only Top
			// pushes the texts below it; the others let the texts start at the same y beside the
			// image.
			if (image != null && this.ImagePosition != ImagePosition.Bottom)
			{
				imageBottom = y + DrawImage(graphics, this.ImagePosition, y, clientWidth);
				if (this.ImagePosition == ImagePosition.Top)
				{
					y = imageBottom;
				}
			}

			if (this.texts != null)
			{
				foreach (BillText txt in texts)
				{
					y += DrawText(graphics, y, clientWidth, txt);
				}
			}
			if (image != null)
			{
				if (this.ImagePosition == ImagePosition.Bottom)
				{
					y += DrawImage(graphics, this.ImagePosition, y, clientWidth);
				}
				else if (this.ImagePosition != ImagePosition.Top)
				{
					// If the texts end above the bottom of a side or centred image, y moves to the
					// image bottom so the image is not cut off.
					if (y < imageBottom)
					{
						y = imageBottom;
					}
				}
			}
			y += Padding.Bottom;
			// With no image, no texts and no padding this still gives a 1-pixel-high image,
			// because a Bitmap needs a positive height.
			if (y == 0)
				y++;

			if (_content != null)
			{
				// Any image read earlier from Content is disposed here and must not be used after
				// a repaint.
				_content.Dispose();
			}
			_content = new Bitmap(this.Width, y);
			Graphics g = Graphics.FromImage(_content);
			g.DrawImage(gxBitmap, 0, 0);
			g.Dispose();

		}

		protected int DrawText(Graphics graphics, int y, int clientWidth, BillText text)
		{
			int textHeight = 0;
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Near;
			Font font = new Font(FontName, BillText.GetFontSize(text.Size), FontStyle.Regular);
			SizeF textSize = graphics.MeasureString(text.Text, font);
			textHeight = (int)textSize.Height;
			if (textSize.Width > clientWidth)
			{
				format.LineAlignment = StringAlignment.Near;
				// Estimates the wrapped height from the single-line width. Text 900 pixels wide in
				// a 370-pixel area gives 2 with a remainder, so 3 lines and three times the
				// single-line height.
				int lines = (int)textSize.Width / clientWidth;
				if ((textSize.Width % clientWidth) > 0)
				{
					lines++;
				}
				textHeight *= lines;
			}
			// CenterText takes priority. Without it, a Left image right-aligns the text away from
			// the image; otherwise the text stays left-aligned.
			if (CenterText)
			{
				format.Alignment = StringAlignment.Center;
			}
			else if (Image != null && this.ImagePosition == ImagePosition.Left)
			{
				format.Alignment = StringAlignment.Far;
			}

			Rectangle textRect = new Rectangle(Padding.Left, y, clientWidth, textHeight);
            graphics.DrawString(text.Text, font, Solvelio.Windows.Drawing.DrawingElement.GetSolidBrush(this.ForeColor), textRect, format);
			font.Dispose();
			format.Dispose();
			return textHeight;
		}

		private int DrawImage(Graphics graphics, ImagePosition position, int y, int clientWidth)
		{
			int height = Image.Height;
			int width = Image.Width;
			// Wider images are scaled down keeping their aspect ratio: 600x200 in a 370-pixel area
			// becomes 370x123.
			if (width > clientWidth)
			{
				width = clientWidth;
				height = (int)((double)clientWidth / Image.Width * Image.Height);
			}
			Rectangle rect = Rectangle.Empty;
			switch (position)
			{
				case ImagePosition.Left:
					rect = new Rectangle(Padding.Left, y, width, height);
					break;
				case ImagePosition.Right:
					rect = new Rectangle(Padding.Left + clientWidth - width, y, width, height);
					break;
				case ImagePosition.MiddleCenter:
					rect = new Rectangle(Padding.Left + (clientWidth - width)/2, y, width, height);
					break;
				case ImagePosition.FillStretch:
					// Stretched to the client width, keeping the aspect ratio.
					height = clientWidth * Image.Height / Image.Width;
					// Integer arithmetic; a 200x100 image in 370 pixels becomes 370x185, so narrow
					// images are enlarged too.
					rect = new Rectangle(Padding.Left, y, clientWidth, height);
					break;
				default:
					// Covers Top and Bottom, which are centred horizontally like MiddleCenter.
					rect = new Rectangle(Padding.Left + (clientWidth - width)/2, y, width, height);
					break;
			}
			Rectangle sourceRect = new Rectangle(0, 0, Image.Width, Image.Height);
			graphics.DrawImage(Image, rect, sourceRect, GraphicsUnit.Pixel);
			// Paint uses the drawn height to advance y.
			return height;
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The scratch bitmap and its Graphics are created together in Update. Image and Texts
			// belong to the caller and are not disposed here.
			if (disposing)
			{
				if (gxBitmap != null)
				{
					gxGraphics.Dispose();
					gxBitmap.Dispose();
				}
				if (_content != null)
				{
					_content.Dispose();
				}
    		}
		}

		#endregion
	}
}
