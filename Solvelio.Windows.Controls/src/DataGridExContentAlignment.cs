namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// A cell's text alignment; NotSet keeps the column's default.
    /// </summary>
    public enum DataGridExContentAlignment
    {
        NotSet = 0,
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
