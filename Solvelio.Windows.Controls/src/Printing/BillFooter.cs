/*
 * Declares the printing namespace's BillFooter type, which has no members.
 */
namespace Solvelio.Windows.Controls.Printing
{
	public class BillFooter
	{
	}
}
