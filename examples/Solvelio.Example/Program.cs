using System;
using System.Drawing;
using System.Windows.Forms;
using Solvelio.Windows.Controls;

namespace Solvelio.Example
{
    /// <summary>
    /// A FormEx window showing what is typed into its TextBox, with the mouse or the on-screen
    /// Keyboard, in a TitleLabel.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();

            FormEx form = new FormEx();
            form.Text = "Solvelio controls";
            form.ClientSize = new Size(820, 400);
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
            textBox.TextChanged += delegate { label.Text = textBox.Text; };

            Keyboard keyboard = new Keyboard();
            keyboard.Bounds = new Rectangle(10, 120, 800, 270);
            keyboard.LoadDesign();
            keyboard.TargetControl = textBox;

            form.Controls.Add(textBox);
            form.Controls.Add(label);
            form.Controls.Add(keyboard);
            Application.Run(form);
        }
    }
}
