namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// Where an image stands relative to the text. Top is the default (0).
    /// </summary>
    public enum ImagePosition
    {
        Top,
        Bottom,
        Left,
        Right,
        MiddleCenter,
        FillStretch
    }
}
