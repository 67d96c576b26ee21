namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// A control that EventHelper's timers call back: once after a long press, and repeatedly while
    /// a press is held.
    /// </summary>
    public interface ILongClick
    {
        void OnLongClick();

        void OnHoldClick();
    }
}
