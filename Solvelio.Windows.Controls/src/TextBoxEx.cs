using System.Windows.Forms;

namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// What a TextBoxEx is edited as; the on-screen keyboard shows its number layout for Number.
    /// </summary>
    public enum TextBoxEditStyles
    {
        Text,
        Number
    }

    /// <summary>
    /// A control that holds a TextBox filling it; its Text is the inner box's text.
    /// </summary>
    public class TextBoxEx : Control
    {
        internal TextBox _textBox;
        private TextBoxEditStyles _editStyle = TextBoxEditStyles.Text;

        public TextBoxEx()
        {
            _textBox = new TextBox();
            _textBox.Dock = DockStyle.Fill;
            Controls.Add(_textBox);
        }

        public TextBoxEditStyles EditStyle
        {
            get { return _editStyle; }
            set { _editStyle = value; }
        }

        public override string Text
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }
    }
}
