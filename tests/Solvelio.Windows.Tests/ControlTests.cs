/*
 * xUnit checks for the smaller custom controls: check and radio buttons, gradient, seven-segment
 * and titled labels, the battery gauge and the collapsible panel. Presses go through Ui.MouseDown
 * plus a reflected OnMouseUp, and appearance is judged from snapshots or
 * ControlPaintEx.ControlToBitmap images, by looking for ink or for exact pixel colours. Several
 * checks also call DrawControl after a resize and require DrawingBoardImage to match the new Size.
 * BatteryLife gets its power status injected through reflection into a private field, so its
 * percentage check does not depend on the machine.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Solvelio.Windows.Controls;
using Solvelio.Windows.Drawing;
using Xunit;

namespace Solvelio.Windows.Tests
{
    public class ControlTests
    {
        /// <summary>
        /// Full press at (5,5): MouseDown through Ui, then the protected OnMouseUp raised by name,
        /// so a control sees both the press and the release.
        /// </summary>
        private static void Press(Control control)
        {
            Ui.MouseDown(control, new Point(5, 5));
            Ui.Raise(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        }

        private static bool HasInk(Bitmap bitmap, Rectangle area)
        {
            return DrawingTests.CountPixels(bitmap, area, DrawingTests.IsInk) > 0;
        }

        [Fact]
        public void CheckBoxExTogglesOnAClickInBothViews()
        {
            // Both view modes must toggle the same way.
            foreach (CheckBoxViewMode mode in new[] { CheckBoxViewMode.CheckBox, CheckBoxViewMode.Slider })
            {
                CheckBoxEx box = new CheckBoxEx { ViewMode = mode, Size = new Size(120, 40), Text = "Paid" };
                int changes = 0;
                box.CheckStateChanged += (sender, e) => changes++;
                // Each press flips Checked and raises CheckStateChanged once, so two presses give
                // two changes.
                Press(box);
                Assert.True(box.Checked);
                Assert.Equal(1, changes);
                Press(box);
                Assert.False(box.Checked);
                Assert.Equal(2, changes);
                // Rendered and thrown away only to show this mode paints without an exception.
                Ui.Snapshot(box).Dispose();
            }
        }

        [Fact]
        public void CheckingARadioButtonExUnchecksItsSibling()
        {
            // Both buttons share one parent Panel, which is what lets checking the second clear
            // the first.
            Panel group = new Panel();
            RadioButtonEx first = new RadioButtonEx { Size = new Size(120, 40), Text = "Cash" };
            RadioButtonEx second = new RadioButtonEx { Size = new Size(120, 40), Text = "Card" };
            group.Controls.Add(first);
            group.Controls.Add(second);
            Press(first);
            Press(second);
            Assert.True(second.Checked);
            Assert.False(first.Checked);
            using (Bitmap face = Ui.Snapshot(second))
                Assert.True(HasInk(face, new Rectangle(0, 0, 120, 40)));
        }

        [Fact]
        public void GradientLabelRepaintsForNewTextAndBackColor()
        {
            // A shown Form gives the label a real window; Close sits in finally so it runs even
            // when an assertion fails.
            Form form = new Form();
            GradientLabel label = new GradientLabel { Size = new Size(160, 40), Text = "Total", BackColor = Color.FromArgb(200, 0, 0) };
            form.Controls.Add(label);
            try
            {
                form.Show();
                using (Bitmap red = Ui.Snapshot(label))
                    Assert.True(red.GetPixel(80, 20).R > red.GetPixel(80, 20).B);
                int invalidated = 0;
                // Counting starts after the first snapshot, so only the Text change is measured.
                label.Invalidated += (sender, e) => invalidated++;
                label.Text = "Change";
                Assert.True(invalidated > 0);
                label.BackColor = Color.FromArgb(0, 0, 200);
                using (Bitmap blue = Ui.Snapshot(label))
                    Assert.True(blue.GetPixel(80, 20).B > blue.GetPixel(80, 20).R);
                label.BorderColor = Color.Lime;
                using (Bitmap framed = Ui.Snapshot(label))
                    Assert.Equal(Color.Lime.ToArgb(), framed.GetPixel(0, 20).ToArgb());
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void BatteryLifeShowsItsPercentageWhereTheStatusIsUnknown()
        {
            BatteryLife battery = new BatteryLife { Size = new Size(120, 24), BackColor = Color.White };
            // With no injected status, the update reports false and the status reads Unknown, yet
            // the left 40 px still draw something other than white.
            Assert.False(battery.UpdateBatteryLife());
            Assert.Equal(BatteryChargeStatus.Unknown, battery.BatteryChargeStatus);
            using (Bitmap face = Ui.Snapshot(battery))
                Assert.True(DrawingTests.CountPixels(face, new Rectangle(0, 0, 40, 24), c => c.ToArgb() != Color.White.ToArgb()) > 0);

            // Where the platform reports it, the charge comes as a 0-1 fraction.
            PowerStatus status = (PowerStatus)Activator.CreateInstance(typeof(PowerStatus), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
                new object[] { BatteryChargeStatus.High, 0, 0.47f, 0, PowerLineStatus.Offline }, null);
            typeof(BatteryLife).GetField("powerStatus", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(battery, status);
            Assert.True(battery.UpdateBatteryLife());
            Assert.Equal(47, battery.BatteryLifePercent);
            // A zero width must be accepted without an exception.
            battery.Size = new Size(0, 24);
        }

        [Fact]
        public void SevenSegmentLabelKeepsItsDigitsInEveryAlignment()
        {
            foreach (StringAlignment alignment in new[] { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far })
            {
                SevenSegmentLabel label = new SevenSegmentLabel { Size = new Size(300, 50), Text = "12.5", BackColor = Color.White, ForeColor = Color.Black, TextAlignment = alignment };
                using (Bitmap face = ControlPaintEx.ControlToBitmap(label))
                {
                    // The face minus a 3 px margin on each side.
                    Rectangle inside = new Rectangle(3, 3, 294, 44);
                    Assert.True(HasInk(face, inside), alignment.ToString());
                    // The 294-px inner width is split into thirds starting at x 3, 101 and 199,
                    // each 96 px wide; Far, for example, maps to 3 + 98 * 2 = 199 and needs ink in
                    // 199..294.
                    int third = alignment == StringAlignment.Near ? 0 : alignment == StringAlignment.Center ? 1 : 2;
                    Assert.True(HasInk(face, new Rectangle(3 + 98 * third, 3, 96, 44)), alignment + " third");
                }
                // Drawing into the buffer alone, before and after a resize.
                label.DrawControl();
                label.Size = new Size(200, 50);
                label.DrawControl();
                Assert.Equal(label.Size, label.DrawingBoardImage.Size);
            }
        }

        [Fact]
        public void TitleLabelPutsTheValueRightOfTheTitle()
        {
            // A 1-px border and 30 px of left padding, with title and value both aligned Far and
            // AutoArrange on.
            TitleLabel label = new TitleLabel
            {
                Size = new Size(200, 30), Title = "Sum", Text = "88", BorderWidth = 1, Padding = new Padding(30, 0, 0, 0),
                TitleAlignment = StringAlignment.Far, TextAlignment = StringAlignment.Far, AutoArrange = true,
                BackColor = Color.White, ForeColor = Color.Black, TitleForeColor = Color.Black
            };
            using (Bitmap face = ControlPaintEx.ControlToBitmap(label))
            {
                // The value ends at the inner right edge, past the title's end.
                Assert.True(HasInk(face, new Rectangle(186, 2, 12, 26)));
                // The band at x 130..177, left of the end strip, must hold ink as well.
                Assert.True(HasInk(face, new Rectangle(130, 2, 48, 26)));
            }
            label.Size = new Size(150, 30);
            label.DrawControl();
            Assert.Equal(label.Size, label.DrawingBoardImage.Size);
        }

        [Fact]
        public void CollapsePanelCollapsesToItsTitleAndExpandsBack()
        {
            CollapsePanel panel = new CollapsePanel { Size = new Size(300, 200), Title = "Options" };
            // Set explicitly so the panel starts expanded at its full 200 px.
            panel.Collapsed = false;
            Assert.Equal(200, panel.Height);

            // The first child control is the title bar that toggles the panel.
            Control title = panel.Controls[0];
            Ui.Click(title);
            Assert.True(panel.Collapsed);
            // Collapsed, the panel is exactly as tall as its title; the next click brings back the
            // 200 px it had.
            Assert.Equal(title.Height, panel.Height);
            Ui.Click(title);
            Assert.False(panel.Collapsed);
            Assert.Equal(200, panel.Height);
        }
    }
}
