using System;

namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// A side of a TabButtonGrid that holds tabs; the values are flags so TabLocationHelper can
    /// test a combined value.
    /// </summary>
    [Flags]
    public enum TabLocation
    {
        Top = 1,
        Right = 2,
        Bottom = 4,
        Left = 8
    }
}
