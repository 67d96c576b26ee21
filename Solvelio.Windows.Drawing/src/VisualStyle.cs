/*
 * Numbers six style choices from 1, so the default value zero names no member.
 */
namespace Solvelio.Windows.Drawing
{
    public enum VisualStyle
    {
        Default = 1,
        Metro = 2,
        Flat = 3,
        Win2000 = 4,
        SolvelioX = 5,
        UserControlScope = 6
    }
}
