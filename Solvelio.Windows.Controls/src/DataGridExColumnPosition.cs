namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// Where a column stands: after the previous one, at the start of a new line in the row, or at
    /// the top of a new column.
    /// </summary>
    public enum DataGridExColumnPosition
    {
        InCurrentLine,
        InNewLine,
        InNewColumn
    }
}
