/*
 * Pairs a bounding rectangle with a TriangleDirections value as plain public fields.
 */
using System.Drawing;

namespace Solvelio.Windows.Drawing.LEDGraphics
{
    public class TriangleInfo
    {
        public Rectangle Bounds;
        public TriangleDirections Direction;
    }
}
