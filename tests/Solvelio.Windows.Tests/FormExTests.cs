/*
 * Shows FormEx windows and checks four things: how they fit the screen, how they paint their
 * dialog border, whether they survive a paint that re-enters itself, and whether they dim the
 * screen behind a small dialog. Each test closes its forms in a finally block, and the overlay
 * test also resets the static IsShowOverlayForm flag there. The re-entry test runs its paint on a
 * separate thread with a time limit.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Solvelio.Windows.Controls;
using Solvelio.Windows.Drawing;
using Xunit;

namespace Solvelio.Windows.Tests
{
    public class FormExTests
    {
        [Fact]
        public void ALargeDesignShrinksToTheScreenAndTheDialogBorderShowsItsTitle()
        {
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            FormEx form = new FormEx { Size = new Size(2000, 1500), Text = "Checkout", BackColor = Color.Navy, ShowDialogBorder = true };
            // The anchored child is 1000 wide at (100, 100) with a 20-point font, so after the
            // form shrinks, its width, left edge and font size must all drop.
            Button child = new Button { Bounds = new Rectangle(100, 100, 1000, 60), Font = new Font(FontFamily.GenericSansSerif, 20f), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            form.Controls.Add(child);
            try
            {
                form.Show();
                // DoEvents lets the messages queued by Show run before the sizes are read.
                Application.DoEvents();
                Assert.True(form.Width <= screen.Width && form.Height <= screen.Height);
                Assert.True(child.Width < 1000 && child.Left < 100);
                Assert.True(child.Font.Size < 20f);

                using (Bitmap face = ControlPaintEx.ControlToBitmap(form))
                {
                    // The left, right and bottom edge pixels belong to the border, not Navy, while
                    // the centre shows the Navy client colour. The light pixels near the top left
                    // are the title text.
                    Assert.NotEqual(Color.Navy.ToArgb(), face.GetPixel(0, form.Height / 2).ToArgb());
                    Assert.NotEqual(Color.Navy.ToArgb(), face.GetPixel(form.Width - 1, form.Height / 2).ToArgb());
                    Assert.NotEqual(Color.Navy.ToArgb(), face.GetPixel(form.Width / 2, form.Height - 1).ToArgb());
                    Assert.Equal(Color.Navy.ToArgb(), face.GetPixel(form.Width / 2, form.Height / 2).ToArgb());
                    Assert.True(DrawingTests.CountPixels(face, new Rectangle(10, 5, 60, 15), c => c.GetBrightness() > 0.8f) > 0);
                }
            }
            finally
            {
                form.Close();
            }
        }

        private class ReenteringForm : FormEx
        {
            /// <summary>
            /// Counts DrawBackground calls; the nested OnPaint would add a second call if the form
            /// painted again from inside its own paint.
            /// </summary>
            public int Backgrounds;

            protected override void DrawBackground(Graphics graphics)
            {
                // A background that pumps messages can paint the form again from inside its paint.
                if (Backgrounds++ == 0)
                    OnPaint(new PaintEventArgs(graphics, ClientRectangle));
                base.DrawBackground(graphics);
            }
        }

        [Fact]
        public void APaintReenteredFromItsOwnPaintReturns()
        {
            ReenteringForm form = null;
            System.Exception failure = null;
            // On its own thread, so that a paint waiting for itself fails the test instead of hanging it.
            System.Threading.Thread painter = new System.Threading.Thread(() =>
            {
                try
                {
                    form = new ReenteringForm { Size = new Size(200, 100) };
                    using (Bitmap bitmap = new Bitmap(200, 100))
                    using (Graphics g = Graphics.FromImage(bitmap))
                        Ui.Raise(form, "OnPaint", new PaintEventArgs(g, form.ClientRectangle));
                }
                catch (System.Exception ex)
                {
                    failure = ex;
                }
            }) { IsBackground = true };
            painter.Start();
            // Join returns false after 5 seconds if the paint never returns. An exception from the
            // reflected OnPaint arrives wrapped in TargetInvocationException and is kept in
            // failure.
            Assert.True(painter.Join(5000));
            Assert.Null(failure);
            // One call means the nested paint returned without drawing the background.
            Assert.Equal(1, form.Backgrounds);
        }

        [Fact]
        public void ASmallFormShowsADarkerCopyOfTheScreenBehindIt()
        {
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            Form desktop = new Form { FormBorderStyle = FormBorderStyle.None, BackColor = Color.White, StartPosition = FormStartPosition.Manual, Bounds = screen };
            FormEx dialog = new FormEx { ClientSize = new Size(300, 200), StartPosition = FormStartPosition.Manual, Location = new Point(100, 100) };
            FormEx.IsShowOverlayForm = true;
            try
            {
                desktop.Show();
                // Gives the white desktop form time to paint before the dialog is shown.
                Ui.Pump(300, () => false);
                dialog.Show();
                // Xvfb has no window manager to activate the form, so activation is raised as
                // Windows raises it.
                Ui.Raise(dialog, "OnActivated", System.EventArgs.Empty);
                // Waits up to a second for a visible OverlayForm, stopping as soon as one appears.
                Ui.Pump(1000, () => Application.OpenForms.OfType<OverlayForm>().Any(f => f.Visible));

                OverlayForm overlay = Application.OpenForms.OfType<OverlayForm>().Single(f => f.Visible);
                Assert.Equal(screen, overlay.Bounds);
                using (Bitmap shown = new Bitmap(screen.Width, screen.Height))
                {
                    overlay.DrawToBitmap(shown, new Rectangle(Point.Empty, screen.Size));
                    // This point near the bottom right corner is away from the dialog at (100,
                    // 100), so the white desktop there must appear darkened but not black.
                    Color dimmed = shown.GetPixel(screen.Width - 50, screen.Height - 50);
                    Assert.InRange(dimmed.GetBrightness(), 0.1f, 0.9f);
                }
            }
            finally
            {
                FormEx.IsShowOverlayForm = false;
                dialog.Close();
                desktop.Close();
            }
        }
    }
}
