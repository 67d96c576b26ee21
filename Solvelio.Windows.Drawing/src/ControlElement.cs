/*
 * Describes one rectangular element painted straight onto a Graphics surface: callers set its
 * text, colors, font, bounds and state flags, then call Paint. Paint forwards to the virtual
 * OnPaint, which chooses back, fore and border colors from the Enabled, Selected and IsMouseDown
 * flags and then draws fill, text and border inside Bounds. The default font, colors and centered
 * string format live in static fields and are shared by every instance until replaced.
 */
namespace Solvelio.Windows.Drawing
{
    using Solvelio.Windows.Drawing;
    using System.Drawing;

    public class ControlElement
    {
        private const int BORDER_WIDTH = 1;
        private static Font _defaultFont = new Font("Arial", 10, FontStyle.Regular);
        private static Color _defaultForeColor = SystemColors.ControlText;
        private static Color _defaultBackColor = SystemColors.Control;
        private static Color _defaultSelectedBackColor = Color.FromArgb(1, 131, 136);
        /// <summary>
        /// Built in the static constructor with both alignments centered, so text sits in the
        /// middle of Bounds. Every instance that keeps it shares this one object, so changing its
        /// properties through StringFormat changes all such elements.
        /// </summary>
        private static StringFormat _defaultStringFormat;
        private string _text = string.Empty;
        private Font _font = _defaultFont;
        private Color _foreColor = _defaultForeColor;
        private Color _backColor = _defaultBackColor;
        private Color _selectedBackColor = _defaultSelectedBackColor;
        private string _name;
        private Image _backgroundImage;
        private Rectangle _bounds;
        private bool _focused;
        private bool _isMouseDown;
        private bool _enabled = true;
        private object _tag;
        private bool _selected;
        private StringFormat _stringFormat = _defaultStringFormat;
        private bool _visible = true;

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public StringFormat StringFormat
        {
            get { return _stringFormat; }
            set { _stringFormat = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public Image BackgroundImage
        {
            get { return _backgroundImage; }
            set { _backgroundImage = value; }
        }

        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }
        
        public Rectangle Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public bool Focused
        {
            get { return _focused; }
            set { _focused = value; }
        }

        public bool IsMouseDown
        {
            get { return _isMouseDown; }
            set { _isMouseDown = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        static ControlElement()
        {
            _defaultStringFormat = new StringFormat();
            _defaultStringFormat.Alignment = StringAlignment.Center;
            _defaultStringFormat.LineAlignment = StringAlignment.Center;
        }

        protected virtual void OnPaint(Graphics graphics)
        {
            if (!this.Visible)
            {
                return;
            }

            // The border color is derived from BackColor even when Selected swaps the fill, so the
            // border does not follow the selected color.
            Color borderColor = ControlPaintEx.Light(BackColor, VisualStyleManager.BORDER_LIGTH_PERC);
            Color backColor = BackColor;
            Color foreColor = ForeColor;

            // States only apply when Enabled: Selected replaces the fill, and a pressed mouse then
            // also changes border, fill and text. For an element that is both selected and
            // pressed, ControlPaintEx.Light receives the selected color rather than BackColor.
            if (this.Enabled)
            {
                if (Selected)
                {
                    backColor = this._selectedBackColor;
                }
                if (IsMouseDown)
                {
                    borderColor = ControlPaintEx.Dark(BackColor, VisualStyleManager.BORDER_DRAK_PERC);
                    backColor = ControlPaintEx.Light(backColor);
                    foreColor = ControlPaintEx.DarkDark(ForeColor);
                }
            }
            // Disabled text takes the border color, which here is always the ControlPaintEx.Light
            // value because the pressed branch was skipped.
            if (!Enabled)
            {
                foreColor = borderColor;
            }
            
            // Fill, then text, then border: the border is drawn last so it lies over the edges of
            // the fill and any text that reaches them.
            graphics.FillRectangle(DrawingElement.GetSolidBrush(backColor), Bounds);

            ControlPaintEx.DrawText(graphics,Text, Font, foreColor, _stringFormat, Bounds);

            ControlPaintEx.DrawBorder(graphics, Bounds, BORDER_WIDTH, borderColor);
        }

        /// <summary>
        /// 绘画方法
        /// </summary>
        public virtual void Paint(Graphics graphics)
        {
            OnPaint(graphics);
        }
    }
}
