/*
 * Builds a bill as one bitmap by stacking a header, a body and a footer image from top to bottom.
 * Document settings are pushed down to the three parts as they change: Width and Padding set each
 * part's width, and FontName, ForeColor and BackColor set each part's style. Update asks each part
 * to rebuild its own Content. Paint then sizes a new bitmap to fit the three images plus top and
 * bottom padding, and draws them in order. The result is exposed through Content until the next
 * Update replaces it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Solvelio.Design.Serialization;
using Solvelio.Windows.Controls.Printing;

namespace Solvelio.Windows.Controls.Printing
{
	// <summary>
	// ** 每张单子有包含头、内容和尾。
	// ** 生成一张单子,主要需要初始三个部分:头、内容和尾.创建成功并生将自动生成图片.
	// </summary>
	public class BillDocument : Component
	{
		// <summary>打印文档固定宽度(目前的热敏打印机为384).</summary>
		public const int DOC_WIDTH = 384;

		// <summary>文档最大高度.</summary>
		public const int MAX_DOC_HEIGHT = 4096;


		// <summary>字体名称.</summary>
		public static readonly string DEFAULT_FONTNAME = "Arial";

		public const int MIN_FONTSIZE = 12;

		public const int CONTENT_FONTSIZE = 14;

		private System.Drawing.Image _content;

		private System.ComponentModel.IContainer components;

		// <summary>文档头.</summary>
		private BillHeaderFooter _header = new BillHeaderFooter();

		// <summary>文档内容.</summary>
		private BillBody _body = new BillBody();

		// <summary>文档尾.</summary>
		private BillHeaderFooter _footer = new BillHeaderFooter();

		// <summary>文档宽度.</summary>
		private int _width = DOC_WIDTH;

		// <summary>文档最大高度.</summary>
		private int _maxHeight = MAX_DOC_HEIGHT;

		// <summary>文档背景.</summary>
		private Color _backColor = Color.White;

		// <summary>文档颜色.</summary>
		private Color _foreColor = Color.Black;

		// <summary>打印使用字体.</summary>
		private string _fontName = DEFAULT_FONTNAME;

		// <summary>文档边距.</summary>
		private Padding _padding = new Padding(0);

		/// <summary>文档目标打印字体.</summary>
		public string FontName
		{
			get { return _fontName; }
			set
			{
				_fontName = value;
				// The new font family reaches the three parts at once. A part assigned later
				// through Header, Body or Footer does not get it until the next style change.
				SetComponentsStyle();
			}
		}

		/// <summary>文档边距.不可以使用负值.</summary>
		public Padding Padding
		{
			get
			{
				return _padding;
			}
			set
			{
				_padding = value;
				// Left and Right change the width left for the parts, so the part widths are
				// recomputed here. Top and Bottom take effect only in Paint.
				SetComponentsHeight();
			}
		}

		public Color ForeColor
		{
			get { return _foreColor; }
			set
			{
				_foreColor = value;
				SetComponentsStyle();
			}
		}

		public Color BackColor
		{
			get { return _backColor; }
			set
			{
				_backColor = value;
				SetComponentsStyle();
			}
		}

		public int Width
		{
			get { return _width; }
			set
			{
				_width = value;
				// Width is shared out the same way. For example, Width 384 with left and right
				// padding of 10 gives each part a width of 364.
				SetComponentsHeight();
			}
		}

		public int MaxHeight
		{
			get { return _maxHeight; }
			set { _maxHeight = value; }
		}

		/// <summary>文档头. 头尾是一种格式,可根据需要设定.</summary>
		public BillHeaderFooter Header
		{
			get { return _header; }
			set { _header = value; }
		}

		/// <summary>文档尾.</summary>
		public BillHeaderFooter Footer
		{
			get { return _footer; }
			set { _footer = value; }
		}

		/// <summary>文档内容Body.</summary>
		public BillBody Body
		{
			get { return _body; }
			set { _body = value; }
		}

		/// <summary>获取文档的图片.</summary>
		public System.Drawing.Image Content
		{
			get { return _content; }
			set { _content = value; }
		}

		protected Bitmap gxBitmap;
		protected System.Drawing.Graphics gxGraphics;

		public BillDocument()
		{
			InitializeComponent();
			InitProperties();
		}

		public BillDocument(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			InitializeComponent();

			InitProperties();
		}

		public void InitProperties()
		{
			// The header's top padding is forced to 0 and its other sides are kept. The footer
			// gets a bottom padding of 65. Width is then reset to DOC_WIDTH, which also resizes
			// the three parts.
			Header.Padding = new Padding(Header.Padding.Left, 0, Header.Padding.Right, Header.Padding.Bottom);
			Footer.Padding = new Padding(Footer.Padding.Left, Footer.Padding.Top, Footer.Padding.Right, 65); // (50+15=65)
			Width = DOC_WIDTH;
		}

		/// <summary>
		/// Only widths are set here. Each part gets the document width minus the left and right
		/// padding.
		/// </summary>
		public void SetComponentsHeight()
		{
			// 横向计算
			_header.Width = Width - Padding.Left - Padding.Right;
			_body.Width = Width - Padding.Left - Padding.Right;
			_footer.Width = Width - Padding.Left - Padding.Right;
		}

		// The document's font and colours reach the header, body and footer when set; a part may
		// change its own afterwards.
		private void SetComponentsStyle()
		{
			foreach (BillHeaderFooter part in new BillHeaderFooter[] { _header, _footer })
			{
				part.FontName = FontName;
				part.ForeColor = ForeColor;
				part.BackColor = BackColor;
			}
			_body.Font = new Font(FontName, _body.Font.Size, _body.Font.Style);
			_body.ForeColor = ForeColor;
			_body.BackColor = BackColor;
		}

		// 生成文件报告(失败时,会抛出异常).
		public void Update()
		{
			if (gxGraphics != null)
			{
				gxGraphics.Dispose();
			}
			if (gxBitmap != null)
			{
				gxBitmap.Dispose();
			}
			// Each part must rebuild its Content before Paint, because Paint reads their heights
			// and images.
			Header.Update();
			Body.Update();
			Footer.Update();

			Paint(gxGraphics);
		}

		protected virtual void Paint(Graphics graphics)
		{
			// calculate height
			int height = Header.Content.Height + Body.Content.Height + Footer.Content.Height + Padding.Top + Padding.Bottom;
			// The output is sized exactly to the content. For example, parts of height 100, 300
			// and 80 with top and bottom padding of 10 give a bitmap of Width by 500. The previous
			// Content image is disposed, so an image read from Content before an Update must not
			// be used after it.
			if (_content != null)
			{
				_content.Dispose();
			}
			_content = new Bitmap(Width, height);
			Graphics g = Graphics.FromImage(_content);
			try
			{
				// The bitmap is filled with BackColor first, so the padding and any width not
				// covered by a part show the document background.
				g.Clear(BackColor);

				// Padding不可以使用负值.
				int top = Padding.Top;
				int left = Padding.Left;

				// 画头.
				g.DrawImage(Header.Content, left, top);
				// top moves down by each part's height, so the next part starts directly below it.
				top += Header.Content.Height;

				// 画体.
				g.DrawImage(Body.Content, left, top);
				top += Body.Content.Height;

				// 画尾.
				g.DrawImage(Footer.Content, left, top);
				top += Footer.Content.Height;
			}
			finally
			{
				// The Graphics is released even if drawing throws, while the new Content bitmap
				// stays assigned.
				if (g != null)
				{
					g.Dispose();
				}
			}
		}

		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			// The last generated Content image, the designer container, the header and the footer
			// are released only on explicit disposal.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (_content != null)
				{
					_content.Dispose();
				}
				_header.Dispose();
				_footer.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer Support Code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
