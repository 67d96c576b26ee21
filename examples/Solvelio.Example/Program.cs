/*
 * Runs a demo of the library's controls in one FormEx window. A TextBox takes input from the
 * keyboard or the on-screen Keyboard below it, a label mirrors the box, and a grid shows a
 * three-row table. Every control is configured first, then all are added, and then the form runs.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Solvelio.Windows.Controls;

namespace Solvelio.Example
{
    /// <summary>
    /// A FormEx window showing what is typed into its TextBox, with the mouse or the on-screen
    /// Keyboard, in a TitleLabel, and a small table in a DataGridEx.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // Called before any control is created, so that they take the visual styles.
            Application.EnableVisualStyles();

            FormEx form = new FormEx();
            form.Text = "Solvelio controls";
            form.ClientSize = new Size(820, 540);
            form.BackColor = Color.WhiteSmoke;
            form.BorderWidth = 1;
            form.BorderColor = Color.SteelBlue;

            TextBox textBox = new TextBox();
            textBox.Bounds = new Rectangle(20, 20, 440, 30);

            TitleLabel label = new TitleLabel();
            label.Bounds = new Rectangle(20, 60, 440, 40);
            label.Title = "Typed:";
            label.TitleWidth = 90;
            label.BorderWidth = 1;
            // Copies the whole text on each change, whatever made it, so keys from the Keyboard
            // appear as long as they change the box's text.
            textBox.TextChanged += delegate { label.Text = textBox.Text; };

            DataTable goods = new DataTable();
            goods.Columns.Add("Name", typeof(string));
            goods.Columns.Add("Price", typeof(decimal));
            goods.Columns.Add("Paid", typeof(bool));
            goods.Rows.Add("Apple", 3.20m, true);
            goods.Rows.Add("Bread", 2.50m, false);
            goods.Rows.Add("Milk", 1.10m, true);
            DataGridEx grid = new DataGridEx();
            grid.Bounds = new Rectangle(20, 110, 440, 140);
            // Column widths 200 + 100 + 80 = 380 fit inside the 440-pixel-wide grid.
            grid.ColumnStyles.Add(new DataGridExTextBoxColumn("Name", "Name") { Width = 200 });
            grid.ColumnStyles.Add(new DataGridExTextBoxColumn("Price", "Price") { Width = 100 });
            grid.ColumnStyles.Add(new DataGridExCheckBoxColumn("Paid", "Paid") { Width = 80 });
            grid.DataSource = goods;

            Keyboard keyboard = new Keyboard();
            // Below the grid, which ends at 110 + 140 = 250; the keyboard ends at 270 + 260 = 530,
            // inside the 540-high client area.
            keyboard.Bounds = new Rectangle(10, 270, 800, 260);
            keyboard.LoadDesign();
            keyboard.TargetControl = textBox;

            form.Controls.Add(textBox);
            form.Controls.Add(label);
            form.Controls.Add(grid);
            form.Controls.Add(keyboard);
            // Blocks until the form is closed.
            Application.Run(form);
        }
    }
}
