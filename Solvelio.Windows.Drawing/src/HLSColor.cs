using System.Drawing;
using System.Windows.Forms;

namespace Solvelio.Windows.Drawing
{
	/// <summary>
	/// A colour in hue, luminosity and saturation terms; Darker and Lighter move only the
	/// luminosity, by perc from 0 to 1.
	/// </summary>
	internal struct HLSColor
	{
		private readonly Color _color;

		public HLSColor(Color color)
		{
			_color = color;
		}

		public Color Darker(float perc)
		{
			return ControlPaint.Dark(_color, perc);
		}

		public Color Lighter(float perc)
		{
			return ControlPaint.Light(_color, perc);
		}
	}
}
