/*
 * Paints a DataGridEx into a back buffer sized to the grid, then copies that buffer to the target
 * graphics. Render runs the steps in order: clear, the grid's background handler, cells, column
 * headers, the scroll bar corner and borders, so later steps cover what earlier ones drew beyond
 * their area. Cells and column headers shift left by the horizontal scroll value, while row
 * headers and the header corner stay fixed. The grid's layout fields are read but never changed
 * here.
 */
namespace Solvelio.Windows.Controls
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using Solvelio.Windows;
	using Solvelio.Windows.Drawing;

	/// <summary>
	/// Renders the headers and cells of a DataGridEx.
	/// </summary>
	public class GridExRender
	{
		protected DataGridEx _dataGrid;

		protected static StringFormat HeaderFormat;

		public DataGridEx DataGrid
		{
			get { return this._dataGrid; }
			set { this._dataGrid = value; }
		}
		/// <summary>
		/// Runs once for all renderers: row numbers use HeaderFormat (left aligned, vertically
		/// centered), and the highlight image is shared by every renderer.
		/// </summary>
		static GridExRender()
		{
			HeaderFormat = new StringFormat();
			HeaderFormat.Alignment = StringAlignment.Near;
			HeaderFormat.LineAlignment = StringAlignment.Center;
			_selectedRowBackgroundImage = DrawingElement.GetResourceObject( "highlightnoborder" ) as Image;

		}

		public GridExRender(DataGridEx dataGrid)
		{
			this.DataGrid = dataGrid;
		}

		// Bitmap used as backbuffer.
		protected internal Bitmap _bitmap;

		protected internal Graphics _gxBitmap;

		/// <summary>
		/// Renders this instance.
		/// </summary>
		protected internal void Render(Graphics g)
		{
			// The buffer is rebuilt only when the grid's size changes, and its Graphics is
			// disposed before the bitmap it draws on.
			if (_bitmap == null ||  _bitmap.Width != this._dataGrid.Width || this._bitmap.Height != this._dataGrid.Height)
			{
				if (this._gxBitmap != null)
				{
					this._gxBitmap.Dispose();
				}
				if ( this._bitmap != null)
				{
					this._bitmap.Dispose();
				}
				this._bitmap = new Bitmap(_dataGrid.Width, this._dataGrid.Height);
				this._gxBitmap = Graphics.FromImage(this._bitmap);
			}

			this._gxBitmap.Clear(this._dataGrid.BackColor);

			if (this._dataGrid.BackgroundPaintHandler != null)
			{
				this._dataGrid.BackgroundPaintHandler(this._dataGrid, new PaintEventArgs(this._gxBitmap, this._dataGrid.ClientRectangle));
			}

			if ( this._dataGrid.DataSource != null )
			{
				this.RenderCells( this._gxBitmap );
			}

			this.RenderColumnHeader(this._gxBitmap);

			this.FillScrollBarSpace(this._gxBitmap);

			this.DrawBorders(this._gxBitmap);
			
			// flip the backbuffer to the front
			if (g != null && g != this._gxBitmap)
			{
				// When g is null or is the buffer's own Graphics, only the buffer is updated.
				g.DrawImage( this._bitmap, this._dataGrid.ClientRectangle.X, this._dataGrid.ClientRectangle.Y );
			}
		}

		protected internal virtual void DrawBorders(Graphics g)
		{
			if( this._dataGrid.BorderStyle == ControlBorderStyle.Fixed3D)
			{
				ControlPaintEx.DrawBorder(g, this._dataGrid.ClientRectangle, true);
			}
			else
			{
				ControlPaintEx.DrawBorder(g, this._dataGrid.ClientRectangle, this._dataGrid.BorderWidth, this._dataGrid.BorderColor );
			}
		}

		protected internal void FillScrollBarSpace(Graphics g)
		{
			// Fills the square where both scroll bars meet. With border 1, a 300-wide horizontal
			// bar, a 200-high vertical bar and both bars 17 thick, the fill is (301, 201, 17, 17).
			if( this._dataGrid._sbHorz.Visible && this._dataGrid.VertScrollBarVisible)
			{
				// Using the grid's backcolor is a design decision
				// It may be worth exposing as a separate property later but
				// the grid's backcolor scheme makes things look simplified with
				// a heavily styled skin.
				Rectangle fillRect = new 
					Rectangle(this._dataGrid._sbHorz.Width+this._dataGrid.BorderWidth, 
					this._dataGrid._sbVert.Height+this._dataGrid.BorderWidth,
					this._dataGrid._sbVert.Width, 
					this._dataGrid._sbHorz.Height);
				g.FillRectangle(DrawingElement.GetSolidBrush(this._dataGrid.BackColor), fillRect);
			}
		}

		protected internal virtual void RenderColumnHeader(Graphics g)
		{
			if (!this._dataGrid.ColumnHeadersVisible)
			{
				return;
			}

			// We first need to correct the x origin for the first rendered column.
			int x = this._dataGrid.BorderWidth 
				+ this._dataGrid.GetRowHeaderWidth() 
				- this._dataGrid._sbHorz.Value;
			Rectangle rect = Rectangle.Empty;
			// With border 1, row headers 40 wide and a scroll value of 25, the first header starts
			// at x = 16, and each drawn header moves x right by its width.
			foreach (DataGridExColumnStyle cs in this._dataGrid.ColumnStyles)
			{
				// Only the columns of the first line get a header; columns on later lines are
				// skipped here.
				if (cs._lineNum == 0)
				{
					rect = new Rectangle(x, this._dataGrid.BorderWidth, cs.Width, this._dataGrid.ColumnHeadersHeight);
					this.RenderColumnHeader(g, rect, cs);
					x += rect.Width;
				}
			}

			// The top-left corner is painted after the column headers, so headers scrolled left
			// under the row header column are covered.
			Rectangle rowheaders = new Rectangle(this._dataGrid.BorderWidth , 
				this._dataGrid.BorderWidth, 
				this._dataGrid.GetRowHeaderWidth() , 
				this._dataGrid.GetColumnHeaderHeight() );
			g.FillRectangle( DrawingElement.GetSolidBrush( this._dataGrid.ColumnHeadersBackColor ), rowheaders );
			DrawGridLine( g, rowheaders, this._dataGrid.GridLineColor, DataGridExCellBorderStyle.Both );
		}

		/// <summary>
		/// Draws one header: the fill, then the text inset by CellPadding using the column's string
		/// format, then grid lines for the grid's CellBorderStyle.
		/// </summary>
		protected virtual void RenderColumnHeader(Graphics g, 
			Rectangle rect, DataGridExColumnStyle column)
		{
			g.FillRectangle( DrawingElement.GetSolidBrush( this._dataGrid.ColumnHeadersBackColor ), rect );
			this.DrawCellText(g, column.HeaderText,
				this._dataGrid.ColumnHeadersFont, 
				this._dataGrid.ColumnHeadersForeColor, 
				rect, column._stringFormat);
			DrawGridLine( g, rect, this._dataGrid.GridLineColor, this._dataGrid.CellBorderStyle );
		}

		protected internal virtual void RenderCells( Graphics g )
		{
			// Rows start below the column headers and the border. left moves with the scroll value
			// just as the header x does, which keeps cells aligned with their headers.
			int top = this._dataGrid.GetColumnHeaderHeight() + this._dataGrid.BorderWidth;
			int left = this._dataGrid.GetRowHeaderWidth() + this._dataGrid.BorderWidth -
				this._dataGrid._sbHorz.Value;
			int ypos = top;
			// maxY is the last y at which a new row may start. A row that starts at or above it is
			// still drawn in full and can extend below it.
			int maxY = this._dataGrid.Height - 2 * this._dataGrid.BorderWidth;
			if ( this._dataGrid._sbHorz.Visible )
				maxY -= this._dataGrid._sbHorz.Height;

			// Each pass moves ypos down by one row height, grouped rows included. With top 21 and
			// row height 20, rows start at 21, 41, 61 and so on until ypos exceeds maxY.
			for ( int index = this._dataGrid._rowVisibleFirst;
				index < this._dataGrid.Rows.Count; index++)
			{
				if ( ypos > maxY )
					break;
				Rectangle rect;

				DataGridExRow gridRow = this._dataGrid.Rows[index];
				int row;
				string text;

				if ( gridRow.IsGrouped )
				{
					// A grouped row gets one line across the full column width. Only columns with
					// an aggregate are then painted, each at its offset within the row.
					rect = new Rectangle( left, ypos, this._dataGrid._totalColumnWidth, 
						this._dataGrid._rowHeight );
					DrawGridLine( g, rect, this._dataGrid.GridLineColor, this._dataGrid.CellBorderStyle );
					foreach (DataGridExColumnStyle cs in this._dataGrid.ColumnStyles)
					{
						if (cs.Aggregate != AggregateEnum.None)
						{
							rect = new Rectangle(cs._boundsInRow.X + left, 
								cs._boundsInRow.Y + ypos, cs.Width, cs.Height);
							cs.PaintGroupedRow(g, rect, gridRow as DataGridExGroupedRow);
							DrawGridLine( g, rect, this._dataGrid.GridLineColor, this._dataGrid.CellBorderStyle );
						}
					}
				}
				else
				{
					// row is the data index of this row; it feeds the selection test, each
					// column's Paint call and the one-based row number.
					row = gridRow.Index;

					// The selection background is drawn before the cells, so the cells paint over
					// it.
					if( this._dataGrid.IsRowSelected( row ) )
					{
						rect = new Rectangle(left, ypos, this._dataGrid._totalColumnWidth, 
							this._dataGrid._rowHeight );
						this.DrawSelectedRowBackground(g, rect );
					}

					foreach (DataGridExColumnStyle cs in this._dataGrid.ColumnStyles)
					{
						rect = new Rectangle(cs._boundsInRow.X + left, 
							cs._boundsInRow.Y + ypos, cs.Width, cs.Height);
						
						cs.Paint(g, rect, this._dataGrid._cm, row);
						
						DrawGridLine(g, rect, this._dataGrid.GridLineColor, this._dataGrid.CellBorderStyle );
					}

					// Row headers sit at a fixed x and are drawn after the cells, covering any
					// cells scrolled left into that column.
					if (this._dataGrid.RowHeadersVisible)
					{
						rect = new Rectangle(this._dataGrid.BorderWidth, 
							ypos, this._dataGrid.GetRowHeaderWidth(), this._dataGrid._rowHeight);
						g.FillRectangle( DrawingElement.GetSolidBrush( this._dataGrid.RowHeadersBackColor ), rect );

						if ( this._dataGrid.ShowRowNumberOnHeader )
						{
							text = ( row + 1 ).ToString();
							DrawCellText( g, text, this._dataGrid.RowHeadersFont,
								this._dataGrid.RowHeadersForeColor, rect, GridExRender.HeaderFormat );
						}

						DrawGridLine( g, rect, this._dataGrid.GridLineColor, DataGridExCellBorderStyle.Both );
					}
				}
				ypos += this._dataGrid._rowHeight;
			}
		}

		// Bitmap used as selected the rows's backgrounds image.
		static protected internal Image _selectedRowBackgroundImage;
		protected virtual void DrawSelectedRowBackground( 
			Graphics g, Rectangle rect )
		{
			// With HighlightSelected off, nothing is drawn. Otherwise an explicit
			// SelectionBackColor is used; when it is empty, the Win2000 style fills the row with
			// gold and any other style stretches the shared image over the row.
			if ( this._dataGrid.HighlightSelected == false )
				return;

			if ( this._dataGrid.SelectionBackColor.IsEmpty )
			{
				if ( VisualStyleManager.VisualStyle == VisualStyle.Win2000 )
					g.FillRectangle( DrawingElement.GetSolidBrush( Color.Gold ), rect ); 
				else
				{
					g.DrawImage( _selectedRowBackgroundImage, rect, 
						new Rectangle( 0, 0, 
						_selectedRowBackgroundImage.Width, _selectedRowBackgroundImage.Height ), 
						GraphicsUnit.Pixel ); 
				}
			}
			else
				g.FillRectangle( DrawingElement.GetSolidBrush( this._dataGrid.SelectionBackColor ), rect );
		}

		public virtual void DrawCellText(Graphics g, string text, Font font, 
			Color foreColor, Rectangle rect, StringFormat format)
		{
			// Insets rect by CellPadding on each side. A 100 by 20 cell at (0, 0) with padding 2
			// on every side gives a text box of (2, 2, 96, 16).
			Rectangle textrect = new Rectangle(rect.Left + 
				this._dataGrid.CellPadding.Left,
				rect.Top + this._dataGrid.CellPadding.Top, 
				rect.Width - 
				this._dataGrid.CellPadding.Left - 
				this._dataGrid.CellPadding.Right, 
				rect.Height - 
				this._dataGrid.CellPadding.Top - 
				this._dataGrid.CellPadding.Bottom);
			g.DrawString(text, font, 
				DrawingElement.GetSolidBrush( foreColor ),
				textrect, format);
		}

		protected internal static void DrawGridLine(Graphics g, 
			Rectangle rect, Color color, 
			DataGridExCellBorderStyle style)
		{
			Pen pen = DrawingElement.GetPen( color );
			// Width and Height drop by one so that Right and Bottom name the last pixel inside the
			// cell. rect is a struct copy, so the caller's value is unchanged.
			rect.Width -= 1;
			rect.Height -= 1;
			// Only the right and bottom edges are drawn; a cell's left and top lines come from its
			// neighbours. Single and Both draw the same two lines.
			switch (style)
			{
				case DataGridExCellBorderStyle.None:
					break;
				case DataGridExCellBorderStyle.Vertical:
					g.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom);
					break;
				case DataGridExCellBorderStyle.Horizontal:
					g.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
					break;
				case DataGridExCellBorderStyle.Single:
				case DataGridExCellBorderStyle.Both:
					g.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
					g.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom);
					break;
			}
		}
	}
}
