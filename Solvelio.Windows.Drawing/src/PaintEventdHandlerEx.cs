/*
 * Declares a paint callback delegate taking a sender and PaintEventArgsEx.
 */
namespace Solvelio.Windows.Drawing
{
    public delegate void PaintEventdHandlerEx( object sender, PaintEventArgsEx e );
}
