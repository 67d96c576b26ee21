namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// What a group row shows for a column: nothing, the sum of its values, or the count of rows.
    /// </summary>
    public enum AggregateEnum
    {
        None,
        Sum,
        Count
    }
}
