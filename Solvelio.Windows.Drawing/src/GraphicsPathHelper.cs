/*
 * Builds a closed GraphicsPath for a rectangle whose chosen corners are rounded, selected by a
 * RoundStyle value. Each case adds quarter-circle arcs for the rounded corners and straight lines
 * for some square edges. GDI+ joins consecutive segments of a figure with straight lines, and
 * CloseFigure links the end back to the start, which supplies the remaining edges. The caller gets
 * a new path on every call and is responsible for disposing it.
 */
namespace Solvelio.Windows.Drawing
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public static class GraphicsPathHelper
    {
        public static System.Drawing.Drawing2D.GraphicsPath CreatePath(Rectangle rect, int radius, RoundStyle style, bool correction)
        {
            // AddArc takes the size of the ellipse's bounding box, so the corner radius is doubled
            // into a diameter; radius 5 gives 10 by 10 arc boxes.
            radius = radius * 2;
            GraphicsPath path = new GraphicsPath();
            // With correction, right and bottom coordinates are pulled in by one pixel. For a
            // rectangle at X 0 with width 100 and radius 5, the top-right arc box starts at 100 -
            // 10 - 1 = 89 and ends at 99 instead of 100.
            int cor = correction ? 1 : 0;
            switch (style)
            {
                // No rounding, and the correction flag has no effect in this case.
                case RoundStyle.None:
                    path.AddRectangle(rect);
                    break;
                case RoundStyle.All:
                    path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    path.AddArc(rect.Right - radius - cor, rect.Y, radius, radius, 270, 90);
                    path.AddArc(rect.Right - radius - cor, rect.Bottom - radius - cor, radius, radius, 0, 90);
                    path.AddArc(rect.X, rect.Bottom - radius - cor, radius, radius, 90, 90);
                    break;
                case RoundStyle.Left:
                    path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    path.AddLine(rect.Right - cor, rect.Y, rect.Right - cor, rect.Bottom - cor);
                    path.AddArc(rect.X, rect.Bottom - radius - cor, radius, radius, 90, 90);
                    break;
                case RoundStyle.Right:
                    path.AddArc(rect.Right - radius - cor, rect.Y, radius, radius, 270, 90);
                    path.AddArc(rect.Right - radius - cor, rect.Bottom - radius - cor, radius, radius, 0, 90);
                    path.AddLine(rect.X, rect.Bottom - cor, rect.X, rect.Y);
                    break;
                case RoundStyle.Top:
                    path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    path.AddArc(rect.Right - radius - cor, rect.Y, radius, radius, 270, 90);
                    path.AddLine(rect.Right - cor, rect.Bottom - cor, rect.X, rect.Bottom - cor);
                    break;
                case RoundStyle.Bottom:
                    path.AddArc(rect.Right - radius - cor, rect.Bottom - radius - cor, radius, radius, 0, 90);
                    path.AddArc(rect.X, rect.Bottom - radius - cor, radius, radius, 90, 90);
                    path.AddLine(rect.X, rect.Y, rect.Right - cor, rect.Y);
                    break;
                case RoundStyle.BottomLeft:
                    path.AddArc(rect.X, rect.Bottom - radius - cor, radius, radius, 90, 90);
                    path.AddLine(rect.X, rect.Y, rect.Right - cor, rect.Y);
                    path.AddLine(rect.Right - cor, rect.Y, rect.Right - cor, rect.Bottom - cor);
                    break;
                case RoundStyle.BottomRight:
                    path.AddArc(rect.Right - radius - cor, rect.Bottom - radius - cor, radius, radius, 0, 90);
                    path.AddLine(rect.X, rect.Bottom - cor, rect.X, rect.Y);
                    path.AddLine(rect.X, rect.Y, rect.Right - cor, rect.Y);
                    break;
            }
            // A style value not matched above leaves the path without any figure.
            path.CloseFigure();
            return path;
        }
    }
}
