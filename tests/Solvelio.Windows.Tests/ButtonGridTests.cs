/*
 * xUnit checks for the touch-style button controls: ButtonGrid, TabButtonGrid, BorderPanel,
 * NumericKeyboard and the EventHelper click timers. Each check builds its controls without a
 * parent, drives them through the Ui helpers (synthetic presses and clicks, snapshots and a timed
 * message pump) and then asserts on laid-out Bounds, raised events and sampled pixels.
 * DrawingTests.CountPixels with IsInk tells drawn content from plain background. Sizes are set
 * before any Bounds are read, so the asserted geometry is that of the final size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Solvelio.Windows.Controls;
using Xunit;

namespace Solvelio.Windows.Tests
{
    public class ButtonGridTests
    {
        [Fact]
        public void ButtonGridLaysItemsOutAndReportsThePressedItem()
        {
            ButtonGrid grid = new ButtonGrid();
            // Six items, each with its own text and the Navy back colour that the pixel check at
            // the end looks for.
            for (int i = 0; i < 6; i++)
                grid.Items.Add(new ButtonGrid.ButtonGridItem { Text = "K" + i, BackColor = Color.Navy });
            grid.Size = new Size(300, 200);
            ButtonGridEventArgs pressed = null;
            grid.ItemClick += (sender, e) => pressed = e;

            List<Rectangle> cells = grid.Items.Select(item => item.Bounds).ToList();
            // Every cell must be non-empty and lie wholly inside the client area.
            Assert.All(cells, c => Assert.True(!c.IsEmpty && grid.ClientRectangle.Contains(c)));
            // Pairwise overlap check: j starts after i, so each pair is compared once, 15 pairs
            // for six cells.
            for (int i = 0; i < cells.Count; i++)
                for (int j = i + 1; j < cells.Count; j++)
                    Assert.False(cells[i].IntersectsWith(cells[j]));

            // A press at the centre of the fifth cell must report that same item instance, not a
            // copy.
            Ui.MouseDown(grid, Ui.Centre(cells[4]));
            Assert.Same(grid.Items[4], pressed.HitItem);
            pressed = null;
            // The point (1,1) is expected to lie outside every cell, so no ItemClick is raised and
            // pressed stays null.
            Ui.MouseDown(grid, new Point(1, 1));
            Assert.Null(pressed);

            // Sampling 3 px in from the cell's corner steps past its edge; colours go through
            // ToArgb because Color.Equals also compares named-colour state, so Color.Navy would
            // not equal a read pixel.
            using (Bitmap face = Ui.Snapshot(grid))
                Assert.Equal(Color.Navy.ToArgb(), face.GetPixel(cells[0].Left + 3, cells[0].Top + 3).ToArgb());
        }

        /// <summary>
        /// Builds a 400x400 TabButtonGrid with the given number of white tabs, a right-hand side
        /// added to Locations and the supplied grid as Child.
        /// </summary>
        private static TabButtonGrid TabGrid(int tabs, ButtonGrid child)
        {
            TabButtonGrid tabGrid = new TabButtonGrid();
            for (int i = 0; i < tabs; i++)
                tabGrid.Tabs.Add(new TabButtonGrid.TabItem { Text = "T" + i, BackColor = Color.White, ForeColor = Color.Black });
            tabGrid.Locations.Add(TabLocation.Right);
            tabGrid.Child = child;
            tabGrid.Size = new Size(400, 400);
            return tabGrid;
        }

        [Fact]
        public void TabButtonGridFillsItsSidesSelectsTabsAndPages()
        {
            ButtonGrid child = new ButtonGrid();
            // Ten tabs are more than one page shows, so NextPage later has tabs left to move to.
            TabButtonGrid tabGrid = TabGrid(10, child);
            int changes = 0;
            tabGrid.SelectedTabChanged += (sender, e) => changes++;

            // 72-px tabs plus the next-page button: four fit along each 400-px side.
            Assert.Equal(4, tabGrid.Tabs.Count(t => !t.Bounds.IsEmpty && t.TabLocation == TabLocation.Top));
            Assert.Equal(4, tabGrid.Tabs.Count(t => !t.Bounds.IsEmpty && t.TabLocation == TabLocation.Right));
            // The child must sit left of tab 4, the first right-side tab, and may start at most
            // one border width above the bottom of tab 0.
            Assert.True(child.Bounds.Right <= tabGrid.Tabs[4].Bounds.Left && child.Bounds.Top >= tabGrid.Tabs[0].Bounds.Bottom - tabGrid.BorderWidth);

            // A press on a tab selects it and raises SelectedTabChanged exactly once.
            Ui.MouseDown(tabGrid, Ui.Centre(tabGrid.Tabs[1].Bounds));
            Assert.Same(tabGrid.Tabs[1], tabGrid.SelectedTab);
            Assert.Equal(1, changes);

            // A press in the grid beside a right-side tab selects that tab.
            Rectangle right = tabGrid.Tabs[6].Bounds;
            // The point is 10 px left of tab 6 and 5 px below its top in the tab grid's
            // coordinates; subtracting child.Left and child.Top turns it into the child's own
            // coordinates.
            Ui.MouseDown(child, new Point(right.Left - 10 - child.Left, right.Top + 5 - child.Top));
            Assert.Same(tabGrid.Tabs[6], tabGrid.SelectedTab);
            Assert.Equal(2, changes);

            // Insetting by 4 px keeps the tab's outline out of the counted area, so the ink comes
            // from inside tab 6.
            using (Bitmap face = Ui.Snapshot(tabGrid))
                Assert.True(DrawingTests.CountPixels(face, Rectangle.Inflate(right, -4, -4), DrawingTests.IsInk) > 0);

            // With eight tabs on the first page, NextPage moves Index to 8, selects that tab and
            // lays it out on the top side.
            tabGrid.NextPage();
            Assert.Equal(8, tabGrid.Index);
            Assert.Same(tabGrid.Tabs[8], tabGrid.SelectedTab);
            Assert.True(tabGrid.NextPageButton.Visible);
            Assert.Equal(TabLocation.Top, tabGrid.Tabs[8].TabLocation);

            // Resizing rebuilds the grid's buffer, inside the TabButtonGrid and alone.
            tabGrid.Size = new Size(460, 420);
            child.Size = new Size(200, 150);
            // The child's buffer must follow its own 200x150 size, not the parent's.
            child.CacheControlBackground();
            Assert.Equal(child.Size, child.DrawingBoardImage.Size);
            // A zero size must be accepted without an exception.
            tabGrid.Size = Size.Empty;
        }

        [Fact]
        public void BorderPanelPaintHandlersDrawOverTheTitledFace()
        {
            BorderPanel panel = new BorderPanel { Size = new Size(100, 80), BackColor = Color.White, Title = "Box" };
            using (Bitmap blue = new Bitmap(4, 4))
            {
                using (Graphics g = Graphics.FromImage(blue))
                    g.Clear(Color.Blue);
                // The 4x4 blue image must end up covering (70,60), well away from the red square.
                panel.Image = blue;
                panel.Paint += (sender, e) => e.Graphics.FillRectangle(Brushes.Red, 40, 40, 10, 10);
                using (Bitmap face = Ui.Snapshot(panel))
                {
                    // Red at (45,45) shows Paint handlers run after the panel's own face is drawn.
                    Assert.Equal(Color.Red.ToArgb(), face.GetPixel(45, 45).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), face.GetPixel(70, 60).ToArgb());
                    // Ink in the 30x14 strip at the top left comes from the "Box" title.
                    Assert.True(DrawingTests.CountPixels(face, new Rectangle(16, 0, 30, 14), DrawingTests.IsInk) > 0);
                }
            }
        }

        [Fact]
        public void NumericKeyboardBuildsItsValueAndLetsAHandlerTakeAKey()
        {
            NumericKeyboard keyboard = new NumericKeyboard();
            int changes = 0;
            keyboard.ValueChanged += (sender, e) => changes++;

            // Digits and the dot append in press order, each raising ValueChanged once: 1, 2, dot,
            // 5 gives "12.5" and four changes.
            foreach (ImageButton key in new[] { keyboard.btn1, keyboard.btn2, keyboard.btnDot, keyboard.btn5 })
                Ui.Click(key);
            Assert.Equal("12.5", keyboard.Value);
            Assert.Equal(4, changes);
            Ui.Click(keyboard.btnMinsPlus);
            Assert.Equal("-12.5", keyboard.Value);
            // Backspace removes only the last character, here the 5, and keeps the sign.
            Ui.Click(keyboard.btnBackspace);
            Assert.Equal("-12.", keyboard.Value);
            Ui.Click(keyboard.btnClear);
            Assert.Equal("", keyboard.Value);

            // A quick second press arrives as a double click, and still types.
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Message).MakeByRefType() }, null);
            // Win32 left-button down, up, double-click and up; wParam is 1 while the button is
            // held, and lParam packs the point (5,5) into its low and high words. The down and the
            // double-click each type a 1, giving "11".
            foreach (int msg in new[] { 0x201, 0x202, 0x203, 0x202 })
                wndProc.Invoke(keyboard.btn1, new object[] { Message.Create(keyboard.btn1.Handle, msg, (IntPtr)(msg == 0x202 ? 0 : 1), (IntPtr)0x00050005) });
            Assert.Equal("11", keyboard.Value);
            Ui.Click(keyboard.btnClear);

            // A handler that sets Handled takes the key, so neither the 7 nor the sign key changes
            // the empty value.
            keyboard.KeyboardButtonClick += (sender, e) => e.Handled = true;
            Ui.Click(keyboard.btn7);
            Ui.Click(keyboard.btnMinsPlus);
            Assert.Equal("", keyboard.Value);

            // At 200x374 the keys are laid out again without overlap, and the 7 key still draws
            // its face.
            keyboard.Size = new Size(200, 374);
            Assert.False(keyboard.btn7.Bounds.IntersectsWith(keyboard.btn8.Bounds));
            using (Bitmap face = Ui.Snapshot(keyboard.btn7))
                Assert.True(DrawingTests.CountPixels(face, new Rectangle(0, 0, face.Width, face.Height), DrawingTests.IsInk) > 0);
        }

        /// <summary>
        /// ILongClick double that only counts how often each callback runs.
        /// </summary>
        private class HoldButton : Control, ILongClick
        {
            public int LongClicks, HoldClicks;
            public void OnLongClick() { LongClicks++; }
            public void OnHoldClick() { HoldClicks++; }
        }

        [Fact]
        public void EventHelperRaisesLongAndHeldClicksUntilStopped()
        {
            HoldButton button = new HoldButton();
            // Exactly one long click must arrive within the 3000 ms the pump allows.
            EventHelper.StartLongClick(button);
            Ui.Pump(3000, () => button.LongClicks > 0);
            Assert.Equal(1, button.LongClicks);

            EventHelper.StartHoldClick(button);
            Ui.Pump(3000, () => button.HoldClicks >= 3);
            // After StopClick, 300 more ms of pumping must add no held clicks, and holding must
            // not have raised a second long click.
            EventHelper.StopClick();
            int held = button.HoldClicks;
            Ui.Pump(300, () => false);
            Assert.True(held >= 3);
            Assert.Equal(held, button.HoldClicks);
            Assert.Equal(1, button.LongClicks);
        }
    }
}
