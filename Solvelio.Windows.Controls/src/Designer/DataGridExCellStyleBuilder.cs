using System.Windows.Forms;

namespace Solvelio.Windows.Controls.Designer
{
	/// <summary>
	/// The dialog that DataGridExCellStyleEditor keeps for editing a cell style at design time.
	/// </summary>
	internal class DataGridExCellStyleBuilder : Form
	{
	}
}
