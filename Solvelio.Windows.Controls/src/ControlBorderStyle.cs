namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// The border that DataGridEx draws around itself.
    /// </summary>
    public enum ControlBorderStyle
    {
        None,
        FixedSingle,
        Fixed3D
    }
}
