using System.Drawing;
using System.Windows.Forms;

namespace Solvelio.Windows.Controls.Printing
{
	/// <summary>
	/// 
	/// </summary>
	public class BillPaintEventArgs : PaintEventArgs
	{
		private string command;
		private int y;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="clipRectangle"></param>
		/// <param name="y"></param>
		public BillPaintEventArgs(Graphics graphics, Rectangle clipRectangle, int y) : base(graphics, clipRectangle)
		{
			// Vertical position for the handler; the clip rectangle goes to the base.
			Y = y;
		}

		/// <summary>
		/// 
		/// </summary>
		public string Command
		{
			get { return command; }
			set { command = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public int Y
		{
			get { return y; }
			set { y = value; }
		}
	}

	/// <summary>
	/// Draws at e.Y and returns the height it used.
	/// </summary>
	public delegate int BillPaintEventHandler(object sender, BillPaintEventArgs e);
}
