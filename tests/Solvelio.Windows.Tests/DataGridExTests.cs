/*
 * xUnit checks for DataGridEx bound to a DataTable: row count and scroll bars, grid lines and
 * ColumnPaint hooks, hit testing on multi-line rows, multi-select, sorting through the view,
 * grouped total rows and manual refresh. Goods builds the shared sample data and Grid adds column
 * styles before binding, the order most checks use; a few bind first or rebind to show the grid
 * follows the newest source only. Pixel checks rely on a 1-px border, a 35-px row header and 20-px
 * lines, so a Name cell spans x 36..135 and row n starts 20 * n px below the header.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Solvelio.Windows.Controls;
using Solvelio.Windows.Drawing;
using Xunit;

namespace Solvelio.Windows.Tests
{
    public class DataGridExTests
    {
        /// <summary>
        /// Rows are "Item" plus i, group A for rows 0-2 and B after, price 1.5 + i, and Paid true
        /// on even rows; Goods(5) gives prices 1.5 to 5.5, with 7.5 in group A.
        /// </summary>
        private static DataTable Goods(int rows)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Group", typeof(string));
            table.Columns.Add("Price", typeof(decimal));
            table.Columns.Add("Paid", typeof(bool));
            for (int i = 0; i < rows; i++)
                table.Rows.Add("Item" + i, i < 3 ? "A" : "B", 1.5m + i, i % 2 == 0);
            return table;
        }

        /// <summary>
        /// Column styles go in before DataSource, so binding sees the final columns; the height is
        /// fixed at 200 px.
        /// </summary>
        private static DataGridEx Grid(DataTable table, int width, params DataGridExColumnStyle[] columns)
        {
            DataGridEx grid = new DataGridEx { Size = new Size(width, 200) };
            foreach (DataGridExColumnStyle column in columns)
                grid.ColumnStyles.Add(column);
            grid.DataSource = table;
            return grid;
        }

        /// <summary>
        /// Exists only to reach the base copy constructor; Paint draws nothing because this style
        /// is never shown.
        /// </summary>
        private class CopiedStyle : DataGridExColumnStyle
        {
            public CopiedStyle(DataGridExColumnStyle style) : base(style) { }

            public override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum) { }
        }

        /// <summary>
        /// Full click: press through Ui, then the protected OnMouseUp at the same point.
        /// </summary>
        private static void Click(DataGridEx grid, int x, int y)
        {
            Ui.MouseDown(grid, new Point(x, y));
            Ui.Raise(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        [Fact]
        public void ShowsBoundRowsWithGridLinesCheckBoxesAndLiveUpdates()
        {
            DataTable table = Goods(12);
            DataGridExCheckBoxColumn paid = new DataGridExCheckBoxColumn("Paid", "Paid");
            List<string> painted = new List<string>();
            paid.ColumnPaint += (sender, e) => painted.Add(e.RowIndex + "=" + e.Text);
            // Name is 100 px wide; the Paid check box column keeps its default width.
            DataGridEx grid = Grid(table, 300, new DataGridExTextBoxColumn("Name", "Name") { Width = 100 }, paid);

            // Twelve rows do not fit the 200-px height, so the vertical bar shows, while the two
            // columns fit the width and leave the horizontal bar hidden.
            Assert.Equal(12, grid.Rows.Count);
            Assert.True(grid.VScrollBar.Visible);
            Assert.False(grid.HScrollBar.Visible);
            using (Bitmap face = ControlPaintEx.ControlToBitmap(grid))
            {
                // The first row's bottom grid line, inside the Name cell.
                int lineY = 1 + grid.ColumnHeadersHeight + 19;
                // x 60 lies inside the Name cell (36..135), so this pixel is on the first row's
                // grid line, not the row header.
                Assert.Equal(Color.DarkGray.ToArgb(), face.GetPixel(60, lineY).ToArgb());
                // Ink near the top of the Name column comes from its header text.
                Assert.True(DrawingTests.CountPixels(face, new Rectangle(36, 1, 100, 29), DrawingTests.IsInk) > 0);
            }
            // The check box column reports each row's bool as text: row 0 is even and paid, row 1
            // is not.
            Assert.Contains("0=True", painted);
            Assert.Contains("1=False", painted);

            // A row added to the bound table appears without rebinding, taking the count from 12
            // to 13.
            table.Rows.Add("Late", "B", 9m, true);
            Assert.Equal(13, grid.Rows.Count);

            // A list bound before no longer reaches the grid.
            grid.DataSource = Goods(4);
            // Clearing the previous table must leave this current row untouched, which shows the
            // old table's change events no longer reach the grid.
            grid.CurrentRowIndex = 2;
            table.Clear();
            Assert.Equal(2, grid.CurrentRowIndex);
            grid.Size = new Size(280, 200);
            // After the resize, DrawControl must rebuild DrawingBoardImage at the new 280x200
            // size.
            grid.DrawControl();
            Assert.Equal(grid.Size, grid.DrawingBoardImage.Size);
        }

        [Fact]
        public void ClicksReportRowAndColumnOnEveryLineAndHeaderClicksTheColumn()
        {
            DataGridExColumnCollection columns = new DataGridExColumnCollection();
            columns.Add(new DataGridExTextBoxColumn("Name", "Name") { Width = 100 });
            columns.Add(new DataGridExTextBoxColumn("Price", "Price") { Width = 100 });
            // InNewLine puts Group on a second line under Name, so each row is two 20-px lines.
            columns.Add(new DataGridExTextBoxColumn("Group", "Group") { Width = 100, ColumnPosition = DataGridExColumnPosition.InNewLine });
            // The whole collection is assigned at once here, instead of adding styles to the
            // grid's own.
            DataGridEx grid = new DataGridEx { Size = new Size(400, 300), ColumnStyles = columns };
            grid.DataSource = Goods(5);
            DataGridExCellEventArgs cell = null, header = null;
            grid.CellClicked += (sender, e) => cell = e;
            grid.ColumnHeaderClicked += (sender, e) => header = e;

            // Rows are two 20-px lines; row 1's second line starts 40 + 20 px below the header.
            int top = 1 + grid.ColumnHeadersHeight;
            Click(grid, 36 + 50, top + 40 + 25);
            Assert.Equal(1, cell.RowIndex);
            Assert.Equal("Group", cell.ColumnMappingName);
            // x 186 is in the second column (136..235), 5 px into row 0, so Price is hit.
            Click(grid, 36 + 150, top + 5);
            Assert.Equal(0, cell.RowIndex);
            Assert.Equal("Price", cell.ColumnMappingName);
            // y 10 is in the header band, so ColumnHeaderClicked fires instead, with RowIndex -1.
            Click(grid, 36 + 150, 10);
            Assert.Equal("Price", header.ColumnMappingName);
            Assert.Equal(-1, header.RowIndex);
            DataGridEx.HitTestInfo hit = grid.HitTest(36 + 50, top + 40 + 25);
            // HitTest gives the same row and the column's index in the style collection, where
            // Group is third, hence 2.
            Assert.Equal(new[] { 1, 2 }, new[] { hit.Row, hit.Column });
            Assert.Equal(1, grid.HitTest(36 + 150, 10).Column);

            // Columns that look alike are told apart by their mapping.
            grid.ColumnStyles.Remove(grid.ColumnStyles["Price"]);
            Assert.NotNull(grid.ColumnStyles["Name"]);
            Assert.Null(grid.ColumnStyles["Price"]);
            DataGridExColumnStyle style = new DataGridExTextBoxColumn { Alignment = DataGridExContentAlignment.MiddleRight };
            // A style and a copy made through the copy constructor must compare equal.
            Assert.Equal(style, new CopiedStyle(style));
        }

        [Fact]
        public void MultiSelectTogglesRowsAndHighlightCanBeTurnedOff()
        {
            DataGridExTextBoxColumn name = new DataGridExTextBoxColumn("Name", "Name") { Width = 100 };
            DataGridEx grid = Grid(Goods(5), 300, name);
            int changes = 0;
            grid.CurrentRowChanged += (sender, e) => changes++;
            grid.MultiSelect = true;
            int top = 1 + grid.ColumnHeadersHeight;

            // With 20-px rows and MultiSelect on, top + 25 hits row 1 and top + 65 row 3; each
            // click toggles its row and makes it current.
            Click(grid, 60, top + 25);
            Click(grid, 60, top + 65);
            Assert.Equal(new[] { 1, 3 }, grid.SelectedRows.OrderBy(r => r));
            Assert.Equal(3, grid.CurrentRowIndex);
            Assert.Equal(2, changes);
            // A second click on row 1 clears only that row.
            Click(grid, 60, top + 25);
            Assert.Equal(new[] { 3 }, grid.SelectedRows);

            // While highlighting is on, a selected row paints in SelectionBackColor; once off, row
            // 3 paints in AlternatingBackColor and the column's own ForeColor.
            Assert.Equal(grid.SelectionBackColor, name.GetBackColorToPaint(3));
            grid.HighlightSelected = false;
            Assert.Equal(name.AlternatingBackColor, name.GetBackColorToPaint(3));
            Assert.Equal(name.ForeColor, name.GetForeColorToPaint(3));
        }

        [Fact]
        public void SortingFromAHeaderClickRebuildsInTheNewOrder()
        {
            DataTable table = Goods(5);
            DataGridExTextBoxColumn name = new DataGridExTextBoxColumn("Name", "Name") { Width = 100 };
            DataGridEx grid = Grid(table, 300, name);
            // A header click sorts the table's DefaultView on that column in descending order, so
            // Item4 should come first.
            grid.ColumnHeaderClicked += (sender, e) => table.DefaultView.Sort = e.ColumnMappingName + " DESC";
            string first = null;
            // ColumnPaint only runs while painting, so the value is read after a render.
            name.ColumnPaint += (sender, e) => { if (e.RowIndex == 0) first = e.Text; };

            Click(grid, 60, 10);
            // The render is what runs ColumnPaint after the sort; five rows are still shown in the
            // new order.
            ControlPaintEx.ControlToBitmap(grid).Dispose();
            Assert.Equal("Item4", first);
            Assert.Equal(5, grid.Rows.Count);
        }

        [Fact]
        public void GroupingAddsSumAndCountRowsAndManualRowsKeepTheData()
        {
            DataGridEx grid = Grid(Goods(5), 300,
                new DataGridExTextBoxColumn("Name", "Name") { Aggregate = AggregateEnum.Count },
                new DataGridExTextBoxColumn("Price", "Price") { Aggregate = AggregateEnum.Sum });
            DataGridExGroupColumnCollection groups = new DataGridExGroupColumnCollection();
            groups.Add(new DataGridExGroupColumn("Group"));
            // Assigning GroupedColumns groups the bound rows by Group at once.
            grid.GroupedColumns = groups;

            DataGridExGroupedRow[] totals = grid.Rows.OfType<DataGridExGroupedRow>().ToArray();
            // Five data rows plus one total row per group: A (rows 0-2) and B (rows 3-4) give 7.
            Assert.Equal(7, grid.Rows.Count);
            Assert.Equal(2, totals.Length);
            Assert.Equal(3, Convert.ToInt32(totals[0]["Name"]));
            // Name counts rows and Price sums: group A has 3 rows and 1.5 + 2.5 + 3.5 = 7.5.
            Assert.Equal(1.5m + 2.5m + 3.5m, Convert.ToDecimal(totals[0]["Price"]));
            Assert.Equal(2, Convert.ToInt32(totals[1]["Name"]));
            // Index 3, right after group A's three rows, holds that group's total.
            Assert.IsType<DataGridExGroupedRow>(grid.Rows[3]);
            ControlPaintEx.ControlToBitmap(grid).Dispose();

            grid.GroupMode = DataGridExGroupModes.ManuallyInsert;
            grid.GroupedColumns = groups;
            // In ManuallyInsert mode no totals are built, so only the five data rows remain.
            Assert.Equal(5, grid.Rows.Count);
            DataGridExRowCollection manual = new DataGridExRowCollection();
            // A hand-made subtotal row with Index 2 and a Price of 7.5.
            DataGridExGroupedRow subtotal = new DataGridExGroupedRow { Index = 2, IsGrouped = true };
            subtotal.Add("Price", 7.5m);
            manual.Add(subtotal);
            grid.GroupedRows = manual;
            // Assigning the same collection twice must not add the row twice: 5 data rows plus 1
            // gives 6.
            grid.GroupedRows = manual;
            Assert.Equal(6, grid.Rows.Count);
            Assert.Equal(5, grid.Rows.Count(r => !r.IsGrouped));

            // Rows given before the data is bound.
            DataGridEx early = new DataGridEx { Size = new Size(300, 200), GroupMode = DataGridExGroupModes.ManuallyInsert };
            // Rows supplied before any data is bound are kept and merged in once DataSource is
            // set.
            early.GroupedRows = manual;
            early.DataSource = Goods(5);
            Assert.Equal(6, early.Rows.Count);

            // A row whose Index falls between two others goes before the larger one.
            List<DataGridExRow> sparse = new List<DataGridExRow> { new DataGridExRow { Index = 0 }, new DataGridExRow { Index = 2 } };
            // With Index values 0 and 2 in the list, a row with Index 1 goes in at position 1,
            // before the row with Index 2.
            Assert.Equal(1, DataGridExRowCollection.GetInsertIndex(1, sparse, false));
        }

        [Fact]
        public void ColumnPaintCanReplaceTheTextOrTakeOverTheCell()
        {
            DataGridExTextBoxColumn name = new DataGridExTextBoxColumn("Name", "Name") { Width = 100 };
            DataGridExTextBoxColumn price = new DataGridExTextBoxColumn("Price", "Price") { Width = 100 };
            // This handler paints the whole Name cell red and sets Handled, taking the drawing
            // over.
            name.ColumnPaint += (sender, e) =>
            {
                e.Graphics.FillRectangle(Brushes.Red, e.ClipRectangle);
                e.Handled = true;
            };
            // Clearing Text hides the Price value while the cell itself is still painted.
            price.ColumnPaint += (sender, e) => e.Text = "";
            DataGridEx grid = Grid(Goods(3), 300, name, price);
            grid.HighlightSelected = false;

            using (Bitmap face = ControlPaintEx.ControlToBitmap(grid))
            {
                int top = 1 + grid.ColumnHeadersHeight;
                // (80, top + 30) is the middle of row 1 in the Name column, so it must be the
                // handler's red.
                Assert.Equal(Color.Red.ToArgb(), face.GetPixel(80, top + 30).ToArgb());
                // x 140..229 lies in the Price column (136..235) and y covers row 1's inside, so
                // no ink may show.
                Assert.Equal(0, DrawingTests.CountPixels(face, new Rectangle(140, top + 21, 90, 17), DrawingTests.IsInk));
            }
        }

        [Fact]
        public void ScrollBarsFollowWideColumnsPagingAndManualRefresh()
        {
            DataTable table = Goods(30);
            // 280 px of columns in 300 - 2 - 35 = 263 px of row area: less than a row header too wide.
            DataGridEx grid = Grid(table, 300,
                new DataGridExTextBoxColumn("Name", "Name") { Width = 140 },
                new DataGridExTextBoxColumn("Price", "Price") { Width = 140 });
            // 280 px of columns cannot fit the 263-px row area, so the horizontal bar appears.
            Assert.True(grid.HScrollBar.Visible);

            // PageDown moves the current row forward, and the vertical bar's Value follows it.
            grid.PageDown();
            Assert.True(grid.CurrentRowIndex > 0);
            Assert.Equal(grid.CurrentRowIndex, grid.VScrollBar.Value);
            grid.PageUp();
            Assert.Equal(0, grid.VScrollBar.Value);

            // 8 whole rows to a page: the fourth PageDown asks for row 32, past the bar's Maximum.
            DataGridEx paged = Grid(Goods(38), 300, new DataGridExTextBoxColumn("Name", "Name"));
            for (int i = 0; i < 4; i++)
                paged.PageDown();
            Assert.Equal(32, paged.CurrentRowIndex);
            // The bar's Value stops at Maximum even though the current row went further.
            Assert.Equal(paged.VScrollBar.Maximum, paged.VScrollBar.Value);
            // HitTest on the first visible line must give the row the bar has scrolled to.
            Assert.Equal(paged.VScrollBar.Value, paged.HitTest(60, 1 + paged.ColumnHeadersHeight + 5).Row);

            // 288 px of columns fit 298 px of rows, but not what the vertical bar leaves.
            DataGridEx narrow = new DataGridEx { Size = new Size(300, 200), RowHeadersVisible = false };
            narrow.ColumnStyles.Add(new DataGridExTextBoxColumn("Name", "Name") { Width = 144 });
            narrow.ColumnStyles.Add(new DataGridExTextBoxColumn("Price", "Price") { Width = 144 });
            narrow.DataSource = Goods(20);
            Assert.True(narrow.VScrollBar.Visible);
            // The vertical bar takes width from the rows, so the 288 px of columns no longer fit
            // and the horizontal bar shows too.
            Assert.True(narrow.HScrollBar.Visible);

            // Columns assigned after binding.
            DataGridEx late = new DataGridEx { Size = new Size(300, 200) };
            late.DataSource = Goods(40);
            late.ColumnStyles.Add(new DataGridExTextBoxColumn("Name", "Name"));
            // Columns added after binding still cause the 40 rows to bring in the vertical bar.
            Assert.True(late.VScrollBar.Visible);

            DataGridEx manual = new DataGridEx { Size = new Size(300, 200), IsManualRefresh = true };
            manual.ColumnStyles.Add(new DataGridExTextBoxColumn("Name", "Name"));
            manual.DataSource = table;
            table.Rows.Add("Late", "B", 9m, true);
            // With IsManualRefresh, the added row stays out of Rows until Refresh is called.
            Assert.Equal(30, manual.Rows.Count);
            manual.Refresh();
            Assert.Equal(31, manual.Rows.Count);
            manual.CurrentRowIndex = 30;
            table.Rows.RemoveAt(30);
            // The last row (30) is current when it is removed; after ManualRefresh with
            // ItemDeleted the current row moves to 29, the new last row.
            manual.ManualRefresh(new System.ComponentModel.ListChangedEventArgs(System.ComponentModel.ListChangedType.ItemDeleted, 30));
            Assert.Equal(29, manual.CurrentRowIndex);
        }
    }
}
