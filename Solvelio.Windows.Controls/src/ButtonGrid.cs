namespace Solvelio.Windows.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Solvelio.Windows.Drawing;
	using Solvelio.Windows.EventHandling;


	//--------------------------------------------------------------------------------------------------//


	using System.ComponentModel.Design;

	using Solvelio.Design.Serialization;

	/// <summary>
	/// Provides data for a mouse event on an item of a button grid.
	/// </summary>
	public class ButtonGridEventArgs : MouseEventArgs
	{
		private ButtonGrid.ButtonGridItem hitItem;

		public ButtonGrid.ButtonGridItem HitItem
		{
			get { return this.hitItem; }
			set { this.hitItem = value; }
		}

		/// <summary>
		/// Only the button and position are kept; the click count is always 1 and the wheel delta
		/// 0, so handlers cannot read a double click or wheel movement from these args.
		/// </summary>
		public ButtonGridEventArgs( MouseEventArgs args, ButtonGrid.ButtonGridItem item)
			: base(args.Button, 1, args.X, args.Y, 0)
		{
			this.hitItem = item;
		}
	}

	/// <summary>
	/// A BorderPanel that lays its items out in equal cells, Columns to a row, inside its border
	/// and Padding, and raises ItemClick when an item is pressed.
	/// </summary>
	public class ButtonGrid : BorderPanel
	{
		/// <summary>
		/// A button of the grid, painted by ControlElement.
		/// </summary>
		public class ButtonGridItem : ControlElement
		{
		}

		private List<ButtonGridItem> items = new List<ButtonGridItem>();
		private int columns = 3;
		private readonly int itemSpace = 2;

		public List<ButtonGridItem> Items
		{
			get { return this.items; }
		}

		[Category("Layout")]
		public int Columns
		{
			get { return this.columns; }
			set { this.columns = value; this.CalcButtonAutoSize(true); }
		}

		/// <summary>
		/// Raised when the mouse goes down on an enabled, visible item.
		/// </summary>
		public event ButtonGridEventHandler ItemClick;

		/// <summary>
		/// Gives every item an equal cell, filled row by row; call it after changing Items.
		/// </summary>
		public void CalcButtonAutoSize(bool invalidate)
		{
			Rectangle area = this.ClientRectangle;
			area.Inflate(-this.BorderWidth, -this.BorderWidth);
			area = new Rectangle(area.Left + this.Padding.Left, area.Top + this.Padding.Top,
				area.Width - this.Padding.Horizontal, area.Height - this.Padding.Vertical);
			int rows = (this.items.Count + this.columns - 1) / this.columns;
			if (rows > 0)
			{
				int width = (area.Width - (this.columns - 1) * this.itemSpace) / this.columns;
				int height = (area.Height - (rows - 1) * this.itemSpace) / rows;
				for (int i = 0; i < this.items.Count; i++)
				{
					this.items[i].Bounds = new Rectangle(area.Left + (i % this.columns) * (width + this.itemSpace),
						area.Top + (i / this.columns) * (height + this.itemSpace), width, height);
				}
			}
			if (invalidate)
			{
				this.Invalidate();
			}
		}

		/// <summary>
		/// Redraws the border, title and image into the back buffer after a resize.
		/// </summary>
		public void CacheControlBackground()
		{
			this.DrawControl();
			this.Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.CalcButtonAutoSize(false);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			foreach (ButtonGridItem item in this.items)
			{
				item.Paint(e.Graphics);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			ButtonGridItem hit = this.items.Find(item => item.Visible && item.Enabled && item.Bounds.Contains(e.Location));
			if (hit == null)
			{
				return;
			}
			hit.IsMouseDown = true;
			this.Invalidate(hit.Bounds);
			if (this.ItemClick != null)
			{
				this.ItemClick(this, new ButtonGridEventArgs(e, hit));
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			foreach (ButtonGridItem item in this.items)
			{
				item.IsMouseDown = false;
			}
			this.Invalidate();
		}
	}

	/// <summary>
	/// Panel with a titled border and a stretched background image, painted through a private back
	/// buffer bitmap that is recreated whenever the control size changes.
	/// </summary>
	public class BorderPanel : Panel, IDesignType, IProperty, IDrawToImage
	{
		private int borderWidth;
		private Color borderColor = SystemColors.ControlDark;

		[Description("the image of form")]
		[Category("Appearance")]
		public Image Image
		{
			get { return this.image; }
			set { this.image = value; }
		}

		[Category("Appearance")]
		public Font TitleFont
		{
			get { return this.titleFont; }
			set { this.titleFont = value; }
		}

		[Category("Appearance")]
		public Color TitleForeColor
		{
			get { return this.titleForeColor; }
			set { this.titleForeColor = value; }
		}

		public string Title
		{
			get { return this.title; }
			set { this.title = value; }
		}

		[Description("true, use theme style; otherwise, false.")]
		[Category("Appearance")]
		public bool UseThemeStyle
		{
			get { return this.useThemeStyle; }
			set { this.useThemeStyle = value; }
		}

		[Category("Appearance")]
		public int BorderWidth
		{
			get { return this.borderWidth; }
			set 
			{ 
				// Repaints at once so a width change shows without waiting for a resize.
				this.borderWidth = value;
				this.Invalidate();
			}
		}


		[Category("Appearance")]
		public Color BorderColor
		{
			get { return this.borderColor; }
			set 
			{
				this.borderColor = value;
				this.Invalidate();
			}
		}

		private bool useThemeStyle = true;


		private Font titleFont = new Font( "Arial", 10, FontStyle.Regular );
		private Color titleForeColor = Color.Black;

		public BorderPanel()
		{
			// Goes through the property so the default of 2 also invalidates the new control.
			this.BorderWidth = 2;
		}

		protected override void OnResize(EventArgs e)
		{
			// The whole border and title depend on the size, so every resize repaints the full
			// surface instead of only the uncovered strip.
			this.Invalidate();
			base.OnResize(e);
		}

		/// <summary>
		/// Left empty because the back buffer clears and fills every pixel itself; painting the
		/// background here as well would cause flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The face goes first, so that Paint handlers draw on top of it.
			DrawControl( e.Graphics );

			base.OnPaint (e);

			// Only use for designing.
			if ( Designing )
			{
				ControlPaintEx.DrawDesigningBorder( e.Graphics,
					new Rectangle( 0, 0, this.Width, this.Height ), this.BackColor, this.ForeColor );
			}
		}

		private Image image;
		private string title;
		private Bitmap gxBitmap;
		private Graphics gxGraphics;

		/// <summary>
		/// Gets a Image object that represents the virtual Image on which this panel paints
		/// </summary>
		public Image DrawingBoardImage
		{
			get
			{
				return this.gxBitmap; 
			}
		}

		/// <summary>
		/// Gets a Graphics object that represents the virtual graphics on which this panel paints
		/// </summary>
		public Graphics DrawingBoardGraphics
		{
			get 
			{
				return this.gxGraphics;
			}
		}

		/// <summary>
		/// Draws only into the back buffer; nothing reaches the screen because no target is given.
		/// </summary>
		public void DrawControl()
		{
			this.DrawControl(null);
		}

		public void DrawControl(Graphics graphics)
		{
			// A zero width or height would make the Bitmap constructor throw, so nothing is drawn,
			// and no buffer is created, until the panel has an area.
			if (this.Width == 0 || this.Height == 0)
			{
				return;
			}

			// The buffer is reused while the size holds; on a size change the old Graphics is
			// disposed before its Bitmap, since it draws onto that Bitmap.
			if (this.gxBitmap == null || this.gxBitmap.Size != this.Size)
			{
				if (this.gxGraphics != null)
				{
					this.gxGraphics.Dispose();
				}
				if (this.gxBitmap != null)
				{
					this.gxBitmap.Dispose();
				}
				this.gxBitmap = new Bitmap(this.Width, this.Height);
				this.gxGraphics = Graphics.FromImage(this.gxBitmap);
			}

			Graphics g = this.gxGraphics;
			g.Clear(this.BackColor);

			// Image
			if (this.image != null)
			{
				Rectangle rcDest = new Rectangle(0, 0, this.Width, this.Height);
				Rectangle rcSource = new Rectangle(0, 0, this.image.Width, this.image.Height);
				// The whole source image is stretched to the panel size, so its aspect ratio is
				// not kept.
				g.DrawImage(this.image, rcDest, rcSource, GraphicsUnit.Pixel);
			}

			if ( string.IsNullOrEmpty( this.Title ) )
			{
				ControlPaintEx.DrawBorder( g,this.ClientRectangle,this.BorderWidth,this.BorderColor);
			}
			else
			{
				// Border
				SizeF titleSize = g.MeasureString( this.Title, this.TitleFont );
				int titleHeight = Convert.ToInt32( titleSize.Height );

				// The border starts half a title height down so the title text sits across the top
				// edge, e.g. a 16 pixel tall title lowers the border by 8.
				int titleHalfHeight = titleHeight / 2;
				Rectangle rectBorder = new Rectangle( 0, titleHalfHeight, 
					this.Width, this.Height - titleHalfHeight );
				ControlPaintEx.DrawBorder( g,rectBorder,this.BorderWidth, this.BorderColor);

				//-------------------------------

				int offset = 16;
				Rectangle rectTitle = 
					new Rectangle( offset, 0, Convert.ToInt32(titleSize.Width), titleHeight);
				// Grows the title box by 4 pixels on every side so the back color patch covers the
				// border line behind the text with some margin.
				rectTitle.Inflate(4, 4);
				g.FillRectangle( DrawingElement.GetSolidBrush(this.BackColor), rectTitle );
				g.DrawString( this.Title, this.TitleFont, 
					DrawingElement.GetSolidBrush(this.TitleForeColor),
					rectTitle, DrawingElement.MiddleCenterStringFormat );
			}

			// Copies the buffer only to a foreign surface; when called with the buffer's own
			// graphics, drawing it onto itself is skipped.
			if (graphics != null && graphics != g)
			{
				// flip the backbuffer to the front
				graphics.DrawImage(this.gxBitmap, 0, 0);
			}
		}

		/// <summary>
		/// Releases the back buffer Graphics before the Bitmap it was created from.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.gxGraphics != null)
				{
					this.gxGraphics.Dispose();
				}
				if (this.gxBitmap != null)
				{
					this.gxBitmap.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		#region Implementation of IDesignType

		private string typeGroup;

		private string typeId;

		private string typeName;

		/// <summary>
		/// Gets or sets current type group, eg.system
		/// </summary>
		[Browsable(false)]
		public string TypeGroup
		{
			get { return this.typeGroup; }
			set { this.typeGroup = value; }
		}

		/// <summary>
		/// Gets or sets current type id
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TypeId
		{
			get { return this.typeId; }
			set { this.typeId = value; }
		}

		/// <summary>
		/// Gets or sets current type name
		/// </summary>
		[Browsable(false)]
		public string TypeName
		{
			get { return this.typeName; }
			set { this.typeName = value; }
		}



		private bool designing;

		/// <summary>
		/// Gets whether the Control is displayed at design mode.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Designing
		{
			get { return designing; }
			set 
			{
				// Skips the repaint when the value does not change.
				if ( designing == value )
					return;

				designing = value; 
				this.Invalidate();
			}
		}



		#endregion

		#region Implementation of IProperty

		/// <summary>
		/// Saves the design settings as named values; fonts, colors and the image are wrapped or
		/// turned into strings so they can be serialized.
		/// </summary>
		public PropertyList GetProperties( )
		{
			PropertyList properties = new PropertyList();
			properties.Add( new Property("Title", this.Title) );
			properties.Add( new Property("TitleFont", new SerializerFont(this.TitleFont)) );
			properties.Add( new Property("TitleForeColor", new SerializerColor(this.TitleForeColor)) );
			properties.Add( new Property("BorderWidth", this.BorderWidth ) );
			properties.Add( new Property("BorderColor", new SerializerColor(this.BorderColor) ) );
			properties.Add( new Property("UseThemeStyle", this.UseThemeStyle) );
			properties.Add( new Property("Image", DesignSerializeHelper.ImageToString ( this.Image )) );

			return properties;
		}

		/// <summary>
		/// Sets the property collection and its value of the current object. 
		/// </summary>
		/// <param name="properties">The property collection.</param>
		public void SetProperties( PropertyList properties )
		{
			// Each value falls back to the current setting when its name is absent, so a partial
			// list only changes the properties it holds.
			this.Title = (string)properties.GetValue("Title", this.Title);
			// Here the fallback is the panel ForeColor, not the current TitleForeColor, so a
			// missing entry resets the title color.
			this.TitleForeColor = ((SerializerColor)properties.GetValue("TitleForeColor",
				new SerializerColor(this.ForeColor))).ToColor();
			this.TitleFont = ((SerializerFont)properties.GetValue("TitleFont",
				new SerializerFont(this.TitleFont))).ToFont();
			this.BorderWidth = (int)properties.GetValue("BorderWidth", this.BorderWidth);
			this.BorderColor = ((SerializerColor)properties.GetValue("BorderColor",
				new SerializerColor(this.BorderColor))).ToColor();
			this.UseThemeStyle = (bool)properties.GetValue("UseThemeStyle", this.UseThemeStyle);
			// A missing image entry is read as an empty string and passed on as such, so the
			// stored image is replaced too.
			string imageString = (string)properties.GetValue("Image", string.Empty);
			this.Image = DesignSerializeHelper.StringToImage(imageString);
		}

		#endregion
	}
}
