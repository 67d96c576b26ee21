/*
 * Names None, All, the four sides and the two bottom corners as choices.
 */
namespace Solvelio.Windows.Drawing
{
    public enum RoundStyle
    {
        None,
        All,
        Left,
        Right,
        Top,
        Bottom,
        BottomLeft,
        BottomRight
    }
}
