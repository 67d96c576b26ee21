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
			switch (realAngle)
			{
				case 0:
				case 90:
				case 180:
				case 270:
					result = new Bitmap(img);
					result.RotateFlip(realAngle == 90 ? RotateFlipType.Rotate90FlipNone
						: realAngle == 180 ? RotateFlipType.Rotate180FlipNone
						: realAngle == 270 ? RotateFlipType.Rotate270FlipNone
						: RotateFlipType.RotateNoneFlipNone);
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
