using System.Drawing;
using System.Drawing.Drawing2D;

namespace Solvelio.Windows.Drawing
{
	internal static class Rotator
	{
		/// <summary>
		/// Returns a new image turned clockwise by angle degrees; at 90 and 270 it is img.Height
		/// wide and img.Width high. Other angles turn about the centre within the original size.
		/// </summary>
		public static Image RotateImage(int angle, Image img)
		{
			int realAngle = ((angle % 360) + 360) % 360;
			Bitmap result;
			if (realAngle % 90 == 0)
			{
				result = new Bitmap(img);
				if (realAngle == 90)
				{
					result.RotateFlip(RotateFlipType.Rotate90FlipNone);
				}
				else if (realAngle == 180)
				{
					result.RotateFlip(RotateFlipType.Rotate180FlipNone);
				}
				else if (realAngle == 270)
				{
					result.RotateFlip(RotateFlipType.Rotate270FlipNone);
				}
				return result;
			}
			result = new Bitmap(img.Width, img.Height);
			using (Graphics g = Graphics.FromImage(result))
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.TranslateTransform(img.Width / 2f, img.Height / 2f);
				g.RotateTransform(realAngle);
				g.TranslateTransform(-img.Width / 2f, -img.Height / 2f);
				g.DrawImage(img, 0, 0, img.Width, img.Height);
			}
			return result;
		}
	}
}
