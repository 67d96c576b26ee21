namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// Which grid lines DataGridEx draws around a cell; Single (the default) draws its whole
    /// border.
    /// </summary>
    public enum DataGridExCellBorderStyle
    {
        None,
        Vertical,
        Horizontal,
        Both,
        Single
    }
}
