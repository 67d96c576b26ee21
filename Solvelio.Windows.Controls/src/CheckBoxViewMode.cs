namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// How a CheckBoxEx shows its state: a check box (the default) or a slider switch.
    /// </summary>
    public enum CheckBoxViewMode
    {
        CheckBox,
        Slider
    }
}
