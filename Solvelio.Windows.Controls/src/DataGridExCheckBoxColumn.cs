/*
 * A grid column that draws a boolean field as a check box centred in each cell. Painting runs
 * through three overloads in turn. The data-source overload reads the row's value through the
 * column's property descriptor and turns it into a bool. The middle overload lets a
 * ColumnPaintEventHandler subscriber change the value or take over the drawing. The last overload
 * fills the cell and fits a square box into it before handing off to PaintCheckBox, which
 * subclasses can override to draw the box differently.
 */
using System;
using Solvelio.Windows.Drawing;
using System.Drawing;
using Solvelio.Windows.Controls;
using System.Windows.Forms;
using System.Drawing.Drawing2D;


namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// CheckBox类型列。
    /// </summary>
    public class DataGridExCheckBoxColumn : DataGridExColumnStyle
    {
        /// <summary>
        /// 获取或设置复选框大小。
        /// </summary>
        public System.Drawing.Size CheckBoxSize
        {
            get { return _checkBoxSize; }
            set { this._checkBoxSize = value; }
        }

        /// <summary>
        /// Initial box size for every new column; Size is a struct, so each instance gets its own
        /// copy and changing CheckBoxSize on one column leaves the others unchanged.
        /// </summary>
        private static Size DEFAULT_CHECKBOX_SIZE = new Size(24, 24);
        private Size _checkBoxSize = DEFAULT_CHECKBOX_SIZE;

        /// <summary>
        /// 构造一个复选框列。
        /// </summary>
        public DataGridExCheckBoxColumn()
        {

        }

        /// <summary>
        /// 构造一个复选框列。
        /// </summary>
        /// <param name="mapping">绑定的列。</param>
        /// <param name="headerText">显示的标题。</param>
        public DataGridExCheckBoxColumn(string mapping, string headerText)
            : base(mapping, headerText)
        {

        }

        /// <summary>
        /// 绘制画画。
        /// </summary>
        /// <param name="g">绘画对象。</param>
        /// <param name="bounds">画画整租。</param>
        /// <param name="source">数据源对象。</param>
        /// <param name="rowNum">行号。</param>
        public override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            bool value = false;
            try
            {
                // A null field value or a null descriptor raises NullReferenceException here, and
                // the outer handler rethrows it with the MappingName so the broken column can be
                // identified.
                string str = _propdesc.GetValue(source.List[rowNum]).ToString();
                try
                {
                    // Convert.ToBoolean accepts bools, numbers (nonzero is true) and the strings
                    // "True"/"False"; values it rejects, such as DBNull or the text "yes", are
                    // drawn as unchecked instead of failing the paint.
                    value = Convert.ToBoolean(_propdesc.GetValue(source.List[rowNum]));
                }
                catch
                {
                    value = false;
                }
            }
            catch (NullReferenceException e)
            {
                throw new NullReferenceException(
                    string.Format("Column[{0}] may not exsit.", this.MappingName), e);
            }

            this.Paint(g, bounds, value, rowNum);
        }


        /// <summary>
        /// 绘制画画。
        /// </summary>
        /// <param name="g">绘画对象。</param>
        /// <param name="bounds">画画整租。</param>
        /// <param name="value">figure value</param>
        /// <param name="rowNum">行号。</param>
        public virtual void Paint(Graphics g, Rectangle bounds, bool value, int rowNum)
        {
            bool handled = false;
            if (this.ColumnPaintEventHandler != null)
            {
                // The handler sees the value as the text "True" or "False" and may replace it; it
                // must leave a string Convert.ToBoolean can parse, because the conversion below is
                // not guarded and would throw.
                DataGridExColumnPaintEventArgs ep = new DataGridExColumnPaintEventArgs(g, bounds, value.ToString(), rowNum);

                this.ColumnPaintEventHandler(this, ep);

                handled = ep.Handled;
                value = Convert.ToBoolean(ep.Text);
            }
            // A handled paint draws nothing further, not even the cell background, so the handler
            // owns the whole cell.
            if (handled)
            {
                return;
            }

            this.Paint(g, bounds, value, rowNum, this.GetBackColorToPaint(rowNum), this.GetForeColorToPaint(rowNum));
        }

        /// <summary>
        /// 绘制画画。
        /// </summary>
        /// <param name="g">绘画对象。</param>
        /// <param name="bounds">画画整租。</param>
        /// <param name="value">check box判断。</param>
        /// <param name="rowNum">行号。</param>
        /// <param name="backColor">对角色。</param>
        /// <param name="foreColor">前景对象。</param>
        public virtual void Paint(Graphics g, Rectangle bounds, bool value, int rowNum, Color backColor, Color foreColor)
        {
            // The whole cell is filled first so the box is drawn over a cleared area.
            g.FillRectangle(DrawingElement.GetSolidBrush(backColor), bounds);

            int width = this.CheckBoxSize.Width;
            int height = this.CheckBoxSize.Height;
            int x = bounds.Left;
            int y = bounds.Top;

            // Each side is clamped to the cell and the smaller side is then used for both, so the
            // box stays square. Example: CheckBoxSize 24x24 in a 100x18 cell gives width 24 and
            // height 18, so the side is 18. The box then lands at Left+41, Top+0.
            if (width > bounds.Width)
            {
                width = bounds.Width;
            }
            if (height > bounds.Height)
            {
                height = bounds.Height;
            }

            int side = Math.Min(width, height);
            height = side;
            width = side;

            // Integer division splits the spare space evenly; when the spare space is odd, the
            // extra pixel goes to the right or bottom.
            x = x + (bounds.Width - width) / 2;
            y = y + (bounds.Height - height) / 2;



            Rectangle checkBoxRect = new Rectangle(x, y, width, height);
            this.PaintCheckBox(rowNum, g, foreColor, checkBoxRect, value);
        }

        /// <summary>
        /// 绘制CheckBox。
        /// </summary>
        /// <param name="g">绘画对象。</param>
        /// <param name="foreColor">绘制颜色。</param>
        /// <param name="checkBoxRect">整体区域。</param>
        /// <param name="value">check box判断。</param>
        /// <param name="rowNum">行号。</param>
        protected virtual void PaintCheckBox(int rowNum, Graphics g, Color foreColor, Rectangle checkBoxRect, bool value)
        {
            ControlPaintEx.DrawCheckBox(g, DrawingElement.GetPen(foreColor), checkBoxRect, value);
        }
    }
}
