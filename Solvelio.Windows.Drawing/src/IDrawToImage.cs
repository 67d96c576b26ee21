/*
 * Exposes an image and its Graphics to draw on, and draws the control either onto its own surface
 * or onto a given Graphics.
 */
using System.Drawing;

namespace Solvelio.Windows.Drawing
{
    public interface IDrawToImage
    {
        Image DrawingBoardImage { get; }
        Graphics DrawingBoardGraphics { get; }
        void DrawControl();
        void DrawControl( Graphics graphics );
    }
}
