namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// How DataGridEx builds its rows: grouped with subtotal rows (Normal), or with group rows that
    /// the caller inserts.
    /// </summary>
    public enum DataGridExGroupModes
    {
        Normal,
        ManuallyInsert
    }
}
