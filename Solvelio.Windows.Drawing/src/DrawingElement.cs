/*
 * Supplies shared GDI+ helpers: a PaintEventArgs subclass that adds an offset and a Handled flag,
 * nine preset StringFormat objects covering each mix of horizontal and vertical alignment, one
 * shared ImageAttributes, and small factories for pens, brushes and resource objects. The presets
 * are built once in the static constructor and handed out by reference, so all callers share the
 * same instances. GetPen and GetSolidBrush create a new object on every call, and the caller owns
 * it and must dispose it.
 */
using System.Collections;
using System.Drawing;
using Solvelio.Windows.Drawing.Properties;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Solvelio.Windows.Drawing
{
    public class PaintEventArgsEx : PaintEventArgs
    {
        /// <summary>
        /// Passes Rectangle.Empty as the clip rectangle, and X and Y keep their default of 0.
        /// </summary>
        public PaintEventArgsEx(System.Drawing.Graphics graphics) : base(graphics, System.Drawing.Rectangle.Empty)
        {
            this.Handled = false;
        }

        /// <summary>
        /// Records an x/y offset but still uses an empty clip rectangle, like the one-argument
        /// constructor.
        /// </summary>
        public PaintEventArgsEx(Graphics graphics, int x, int y)
            : base(graphics, System.Drawing.Rectangle.Empty)
        {
            this.Handled = false;

            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// Only this overload forwards a real clip rectangle to the base PaintEventArgs.
        /// </summary>
        public PaintEventArgsEx(Graphics graphics, int x, int y, Rectangle clipRectagle)
            : base(graphics, clipRectagle)
        {
            this.Handled = false;

            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// Every constructor starts this at false.
        /// </summary>
        public bool Handled { get; set; }

        public int X { get; set; }

        public int Y { get; set; }
    }

    /// <summary>
    /// 图形操作类，相当于GDI+
    /// </summary>
    public class DrawingElement
    {
        private static Hashtable _cachedPens = new Hashtable();
        private static Hashtable _cachedSolidBrushes = new Hashtable();
        /// <summary>
        /// One ImageAttributes shared by the whole process; assigning through the setter replaces
        /// it for every caller at once.
        /// </summary>
        private static ImageAttributes _imageAttr = new ImageAttributes();

        private static StringFormat _topLeftStringFormat = new StringFormat();
        private static StringFormat _topCenterStringFormat = new StringFormat();
        private static StringFormat _topRightStringFormat = new StringFormat();

        private static StringFormat _middleLeftStringFormat = new StringFormat();
        private static StringFormat _middleCenterStringFormat = new StringFormat();
        private static StringFormat _middleRightStringFormat = new StringFormat();

        private static StringFormat _bottomLeftStringFormat = new StringFormat();
        private static StringFormat _bottomCenterStringFormat = new StringFormat();
        private static StringFormat _bottomRightStringFormat = new StringFormat();

        /// <summary>
        /// Runs once, before the class is first used. Alignment sets horizontal placement and
        /// LineAlignment vertical placement. For left-to-right text, Near means left or top, Center
        /// means middle, and Far means right or bottom.
        /// </summary>
        static DrawingElement()
        {
            _topLeftStringFormat.Alignment = StringAlignment.Near;
            _topLeftStringFormat.LineAlignment = StringAlignment.Near;

            _topCenterStringFormat.Alignment = StringAlignment.Center;
            _topCenterStringFormat.LineAlignment = StringAlignment.Near;

            _topRightStringFormat.Alignment = StringAlignment.Far;
            _topRightStringFormat.LineAlignment = StringAlignment.Near;

            _middleLeftStringFormat.Alignment = StringAlignment.Near;
            _middleLeftStringFormat.LineAlignment = StringAlignment.Center;

            _middleCenterStringFormat.Alignment = StringAlignment.Center;
            _middleCenterStringFormat.LineAlignment = StringAlignment.Center;

            _middleRightStringFormat.Alignment = StringAlignment.Far;
            _middleRightStringFormat.LineAlignment = StringAlignment.Center;

            _bottomLeftStringFormat.Alignment = StringAlignment.Near;
            _bottomLeftStringFormat.LineAlignment = StringAlignment.Far;

            _bottomCenterStringFormat.Alignment = StringAlignment.Center;
            _bottomCenterStringFormat.LineAlignment = StringAlignment.Far;

            _bottomRightStringFormat.Alignment = StringAlignment.Far;
            _bottomRightStringFormat.LineAlignment = StringAlignment.Far;
        }

        /// <summary>
        /// Returns the shared instance, not a copy, so changing one of its properties affects every
        /// later caller.
        /// </summary>
        public static StringFormat TopLeftStringFormat
        {
            get { return _topLeftStringFormat; }
        }

        public static StringFormat TopCenterStringFormat
        {
            get { return _topCenterStringFormat; }
        }

        public static StringFormat TopRightStringFormat
        {
            get { return _topRightStringFormat; }
        }

        public static StringFormat MiddleLeftStringFormat
        {
            get { return _middleLeftStringFormat; }
        }

        public static StringFormat MiddleCenterStringFormat
        {
            get { return _middleCenterStringFormat; }
        }

        public static StringFormat MiddleRightStringFormat
        {
            get { return _middleRightStringFormat; }
        }

        public static StringFormat BottomLeftStringFormat
        {
            get { return _bottomLeftStringFormat; }
        }

        public static StringFormat BottomCenterStringFormat
        {
            get { return _bottomCenterStringFormat; }
        }

        public static StringFormat BottomRightStringFormat
        {
            get { return _bottomRightStringFormat; }
        }

        public static ImageAttributes ImageAttr
        {
            get { return _imageAttr; }
            set { _imageAttr = value; }
        }

        /// <summary>
        /// Nothing is cached, so each call allocates a new Pen that the caller must dispose.
        /// </summary>
        public static Pen GetPen(Color color)
        {
            return new Pen(color);
        }

        /// <summary>
        /// Allocates a new brush on each call; the caller disposes it.
        /// </summary>
        public static SolidBrush GetSolidBrush(Color color)
        {
            return new SolidBrush(color);
        }

        /// <summary>
        /// ResourceManager.GetObject returns null when no resource has this name, so callers must
        /// handle null.
        /// </summary>
        public static object GetResourceObject(string resName)
        {
            return Resources.ResourceManager.GetObject(resName);
        }
    }
}
