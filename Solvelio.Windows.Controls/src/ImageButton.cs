/*
 * Paints a clickable control in layers on each paint: the face from ControlPaintEx.PaintButton
 * under this button's own VisualStyle, then the image in half or all of the client area, the
 * annotation, a border and, while Designing, a design frame. Each setter in the Appearance
 * category, and the press, release and focus handlers, call Invalidate, so the next paint shows
 * the new state. The global VisualStyleManager.VisualStyle is replaced only around the PaintButton
 * call and then put back. The IDesignType members hold designer data, and only Designing changes
 * what is drawn.
 */
namespace Solvelio.Windows.Controls
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using Solvelio.Design.Serialization;
	using Solvelio.Windows.Drawing;

	/// <summary>
	/// A button whose face is painted by ControlPaintEx.PaintButton in its own VisualStyle, with an
	/// image placed by ImageLayout and an annotation in the top left corner.
	/// </summary>
	public class ImageButton : Control, IButtonItem, IDesignType
	{
		private string annotation;
		private Font annotationFont = new Font("Arial", 8, FontStyle.Regular);
		private Color annotationForeColor = SystemColors.ControlText;
		private int borderWidth = 1;
		private Image image;
		private ImagePosition imageLayout = ImagePosition.Top;
		/// <summary>
		/// Copied from the global style when the button is built; later changes to
		/// VisualStyleManager.VisualStyle do not reach this button, which paints with this field.
		/// </summary>
		private VisualStyle visualStyle = VisualStyleManager.VisualStyle;
		private bool isMouseDown;
		private bool isFirstWordOnFirstLine;
		private bool stoped;

		public ImageButton()
		{
			// UserPaint with AllPaintingInWmPaint lets OnPaint draw the whole face without a
			// separate background erase, and ResizeRedraw repaints on each size change so the
			// half-size image areas follow the new client size.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
		}

		[Category("Appearance")]
		public string Annotation
		{
			get { return this.annotation; }
			set { this.annotation = value; this.Invalidate(); }
		}

		[Category("Appearance")]
		public Font AnnotationFont
		{
			get { return this.annotationFont; }
			set { this.annotationFont = value; this.Invalidate(); }
		}

		[Category("Appearance")]
		public Color AnnotationForeColor
		{
			get { return this.annotationForeColor; }
			set { this.annotationForeColor = value; this.Invalidate(); }
		}

		[Category("Appearance")]
		public int BorderWidth
		{
			get { return this.borderWidth; }
			set { this.borderWidth = value; this.Invalidate(); }
		}

		[Category("Appearance")]
		public Image Image
		{
			get { return this.image; }
			set { this.image = value; this.Invalidate(); }
		}

		[Category("Appearance")]
		public ImagePosition ImageLayout
		{
			get { return this.imageLayout; }
			set { this.imageLayout = value; this.Invalidate(); }
		}

		[Category("Appearance")]
		public VisualStyle VisualStyle
		{
			get { return this.visualStyle; }
			set { this.visualStyle = value; this.Invalidate(); }
		}

		[Browsable(false)]
		public bool IsMouseDown
		{
			get { return this.isMouseDown; }
		}

		public bool IsFirstWordOnFirstLine
		{
			get { return this.isFirstWordOnFirstLine; }
			set { this.isFirstWordOnFirstLine = value; this.Invalidate(); }
		}

		public bool Stoped
		{
			get { return this.stoped; }
			set { this.stoped = value; this.Invalidate(); }
		}

		/// <summary>
		/// PaintButton draws at the item's bounds, and a control paints in its own client area.
		/// </summary>
		Rectangle IButtonItem.Bounds
		{
			get { return this.ClientRectangle; }
			set { this.Bounds = value; }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Set before Invalidate so that the repaint sees the pressed state, which stays until
			// OnMouseUp clears it.
			this.isMouseDown = true;
			this.Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.isMouseDown = false;
			this.Invalidate();
			base.OnMouseUp(e);
		}

		// A quick second press arrives as a double click; it is still a press, so it clicks too.
		protected override void OnDoubleClick(System.EventArgs e)
		{
			this.OnClick(e);
			base.OnDoubleClick(e);
		}

		// PaintButton draws the focused face.
		protected override void OnGotFocus(System.EventArgs e)
		{
			this.Invalidate();
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(System.EventArgs e)
		{
			this.Invalidate();
			base.OnLostFocus(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// PaintButton is given no style, so the button's own style is set globally just for
			// this call; the finally puts the old one back even if painting throws, so other
			// controls keep theirs.
			VisualStyle style = VisualStyleManager.VisualStyle;
			VisualStyleManager.VisualStyle = this.visualStyle;
			try
			{
				ControlPaintEx.PaintButton(e.Graphics, this, this.Parent);
			}
			finally
			{
				VisualStyleManager.VisualStyle = style;
			}

			if (this.image != null)
			{
				Rectangle r = this.ClientRectangle;
				// MiddleCenter and FillStretch match no case and keep the whole client rectangle.
				switch (this.imageLayout)
				{
					case ImagePosition.Top:
						r.Height /= 2;
						break;
					// With a 41-pixel-high client, Y becomes 20 and Height 21, so the lower area
					// also takes the odd row.
					case ImagePosition.Bottom:
						r.Y = r.Height / 2;
						r.Height -= r.Y;
						break;
					case ImagePosition.Left:
						r.Width /= 2;
						break;
					case ImagePosition.Right:
						r.X = r.Width / 2;
						r.Width -= r.X;
						break;
				}
				// Only FillStretch stretches the image over r; every other layout hands r to
				// ControlPaintEx.DrawImage.
				if (this.imageLayout == ImagePosition.FillStretch)
					e.Graphics.DrawImage(this.image, r);
				else
					ControlPaintEx.DrawImage(e.Graphics, this.image, r);
			}

			if (!string.IsNullOrEmpty(this.annotation))
			{
				// Drawn after the image, so the annotation sits on top of it at (2, 2).
				e.Graphics.DrawString(this.annotation, this.annotationFont,
					DrawingElement.GetSolidBrush(this.annotationForeColor), 2, 2);
			}
			// The border, in a darker shade of BackColor, is drawn after the image and annotation
			// and so lies over their edges.
			ControlPaintEx.DrawBorder(e.Graphics, this.ClientRectangle, this.borderWidth, ControlPaintEx.Dark(this.BackColor));

			if (this.designing)
			{
				ControlPaintEx.DrawDesigningBorder(e.Graphics, this.ClientRectangle, this.BackColor, this.ForeColor);
			}
			// Runs after all of the button's own drawing, so Paint handlers draw over the button.
			base.OnPaint(e);
		}

		#region Implementation of IDesignType

		private string typeGroup;
		private string typeId;
		private string typeName;
		private bool designing;

		[Browsable(false)]
		public string TypeGroup
		{
			get { return this.typeGroup; }
			set { this.typeGroup = value; }
		}

		/// <summary>
		/// TypeId and Designing are left out of designer-generated code.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TypeId
		{
			get { return this.typeId; }
			set { this.typeId = value; }
		}

		[Browsable(false)]
		public string TypeName
		{
			get { return this.typeName; }
			set { this.typeName = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Designing
		{
			get { return this.designing; }
			// Repaints because OnPaint adds the design frame only while this is true.
			set { this.designing = value; this.Invalidate(); }
		}

		#endregion
	}
}
