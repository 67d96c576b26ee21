/*
 * Stands in for user input and timing in the tests. Raise calls a protected On* method by
 * reflection, Centre picks the point to click, Snapshot draws a control into a bitmap, and Pump
 * runs the message loop until a condition holds or time runs out.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Solvelio.Windows.Tests
{
    /// <summary>
    /// Drives a control the way Windows Forms does on input: through its protected On* methods.
    /// </summary>
    internal static class Ui
    {
        public static void Raise(Control control, string method, EventArgs e)
        {
            // The method is looked up by the exact runtime type of e, so a MouseEventArgs finds
            // OnMouseDown(MouseEventArgs). Protected methods inherited from base classes are
            // included.
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }

        public static void MouseDown(Control control, Point point)
        {
            Raise(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
        }

        public static void Click(Control control)
        {
            Raise(control, "OnClick", EventArgs.Empty);
        }

        public static Point Centre(Rectangle r)
        {
            // Integer division rounds down: Rectangle(0, 0, 81, 41) gives (40, 20).
            return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
        }

        public static Bitmap Snapshot(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }

        public static void Pump(int milliseconds, Func<bool> until)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            // until is checked before each pass, so () => false runs for the full time, with a 10
            // ms sleep after each DoEvents.
            while (DateTime.Now < end && !until())
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }
    }
}
