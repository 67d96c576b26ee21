/*
 * Event data and handler type for custom painting of a grid column cell, adding the cell text, its
 * row index and a settable Handled flag.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Solvelio.Windows.Controls
{
	public class DataGridExColumnPaintEventArgs : PaintEventArgs
	{
		public DataGridExColumnPaintEventArgs(Graphics graphics, Rectangle clipRectangle, string text, int rowIndex) : base(graphics, clipRectangle)
		{
			this.Text = text;
			this.RowIndex = rowIndex;
		}

		public string Text;

		public int RowIndex;

		public bool Handled;
	}

	public delegate void DataGridExColumnPaintEventHandler(object sender, DataGridExColumnPaintEventArgs e);
}
