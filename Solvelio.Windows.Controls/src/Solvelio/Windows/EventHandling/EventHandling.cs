using Solvelio.Windows.Controls;

namespace Solvelio.Windows.EventHandling
{
	/// <summary>
	/// Handles a press on an item of a ButtonGrid; e.HitItem is the item pressed.
	/// </summary>
	public delegate void ButtonGridEventHandler(object sender, ButtonGridEventArgs e);
}
