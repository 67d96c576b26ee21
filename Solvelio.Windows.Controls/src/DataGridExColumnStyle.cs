/*
 * Holds the display settings of one DataGridEx column and provides the painting helpers that
 * concrete column types build on. Subclasses implement Paint for a single row. They call
 * GetBackColorToPaint and GetForeColorToPaint to choose between selection, alternating and plain
 * colors, and they draw text through the owner grid's renderer with the StringFormat that
 * Alignment selected. Ten StringFormat instances are built once in the static constructor and
 * shared by every column, so setting Alignment only swaps a reference. The owner grid is kept in
 * dataGridEx, which Owner exposes; MappingName resolves a PropertyDescriptor from that grid's
 * currency manager, and the color, font and header setters invalidate the grid so that changes
 * repaint.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Solvelio.Windows.Drawing;
namespace Solvelio.Windows.Controls
{
    //
    // 摘要:
    //     管理 Solvelio.Windows.Controls.DataGridEx 中单元格样式（例如，颜色和字体）信息的基类。
    [Editor("Solvelio.Design.LayoutEditor.DesignControls.DataGridExColumnStyleEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
    public abstract class DataGridExColumnStyle
    {
        /// <summary>
        /// Defaults to white; AlternatingBackColor also returns this value while
        /// _alternatingBackColor stays Color.Empty.
        /// </summary>
        private Color _backColor = Color.White;

        /// <summary>
        /// Color.Empty means "same as BackColor", so by default alternating rows look exactly like
        /// the other rows.
        /// </summary>
        private Color _alternatingBackColor = Color.Empty;

        private Color _foreColor = Color.Black;

        /// <summary>
        /// Starts as the shared WinForms default font; Equals and GetHashCode then depend on that
        /// same instance.
        /// </summary>
        private Font _font = System.Windows.Forms.Control.DefaultFont;

        /// <summary>
        /// Ten formats shared by all instances; they are filled in by the static constructor before
        /// any instance field initializer reads them.
        /// </summary>
        private static StringFormat _notSetStringFormat;

        private static StringFormat _topLeftStringFormat;

        private static StringFormat _topCenterStringFormat;

        private static StringFormat _topRightStringFormat;

        private static StringFormat _middleLeftStringFormat;

        private static StringFormat _middleCenterStringFormat;

        private static StringFormat _middleRightStringFormat;

        private static StringFormat _bottomLeftStringFormat;

        private static StringFormat _bottomCenterStringFormat;

        private static StringFormat _bottomRightStringFormat;

        private string _format = string.Empty;

        private object _nullValue;

        private DataGridExContentAlignment _alignment;

        /// <summary>
        /// Two pixels on every side by default, so ToString prints Padding for a new column.
        /// </summary>
        private Padding _padding = new Padding(2);

        private DataGridExColumnPosition _columnPosition;

        private object _tag;
        private int _width = 50;
        private int _height = 20;

        /// <summary>
        /// Get or set the aggregate
        /// </summary>
        public AggregateEnum Aggregate
        {
            get { return this.aggregate; }
            set { this.aggregate = value; }
        }

        /// <summary>
        /// when painting column
        /// </summary>
        public event DataGridExColumnPaintEventHandler ColumnPaint;
        /// <summary>
        /// An event can only be invoked inside the class that declares it, so subclasses raise
        /// ColumnPaint through this delegate; it is null when no handler is subscribed.
        /// </summary>
        protected DataGridExColumnPaintEventHandler ColumnPaintEventHandler
        {
            get { return ColumnPaint; }
        }

        /// <summary>
        /// Row height
        /// </summary>
        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }

        /// <summary>
        /// Column width
        /// </summary>
        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        /// <summary>
        /// The style collection's owner.
        /// </summary>
        public DataGridEx Owner { get { return dataGridEx; } set { dataGridEx = value; } }

        /// <summary>
        /// The same field backs Owner; GetBackColorToPaint, GetForeColorToPaint and PaintGroupedRow
        /// dereference it without a null check, so it must be set before painting.
        /// </summary>
        protected internal DataGridEx dataGridEx;

        /// <summary>
        /// Read by subclasses to fetch a row's value; it is filled only by the MappingName setter
        /// when the grid and its currency manager already exist.
        /// </summary>
        protected internal PropertyDescriptor _propdesc;

        ///
        /// 摘要:
        ///     获取或设置与此列样式相关联的映射名称。
        ///
        public string MappingName
        {
            get
            {
                return _mappingName;
            }
            set
            {
                // The name is stored even when no grid is attached yet; in that case _propdesc
                // keeps its previous value.
                _mappingName = value;

                if (dataGridEx != null && dataGridEx._cm !=null)
                {

                    PropertyDescriptorCollection ps = dataGridEx._cm.GetItemProperties();
                    // Looks the descriptor up by name in the bound list's item properties; a name
                    // the list does not have leaves _propdesc null.
                    _propdesc = ps[value];

                }
            }
        }

        /// <summary>
        /// Gets and sets the position of the column.
        /// </summary>
        public DataGridExColumnPosition ColumnPosition
        {
            get { return _columnPosition; }
            set { _columnPosition = value; }
        }

        /// <summary>
        /// Column caption; DataGridExTextBoxColumn also prefixes it to the cell text when _lineNum
        /// is nonzero.
        /// </summary>
        public string HeaderText
        {
            get
            {
                return _headerText;
            }
            set
            {
                _headerText = value;
                // Invalidates the owner grid, so the new caption is repainted without an explicit
                // refresh call.
                RefreshDataGrid();
            }
        }

        /// <summary>
        /// refresh the data grid
        /// </summary>
        private void RefreshDataGrid()
        {
            // Columns not yet attached to a grid skip the refresh, which lets the constructors
            // call property setters safely.
            if (dataGridEx != null)
            {
                dataGridEx.Invalidate();
            }
        }


        private string _headerText;

        private string _mappingName;

        /// <summary>
        /// Draws the cell for row rowNum of source inside bounds; the row index is also used for
        /// the selection and alternation color choice.
        /// </summary>
        public abstract void Paint(System.Drawing.Graphics g, Rectangle bounds, CurrencyManager source, int rowNum);
        /// <summary>
        /// 初始化一个静态的构造函数
        /// 
        /// </summary>
        static DataGridExColumnStyle()
        {
            // Created once per application domain and never disposed; every column with the same
            // Alignment shares one instance.
            _notSetStringFormat = new StringFormat();
            _topLeftStringFormat = new StringFormat();
            _topCenterStringFormat = new StringFormat();
            _topRightStringFormat = new StringFormat();
            _middleLeftStringFormat = new StringFormat();
            _middleCenterStringFormat = new StringFormat();
            _middleRightStringFormat = new StringFormat();
            _bottomLeftStringFormat = new StringFormat();
            _bottomCenterStringFormat = new StringFormat();
            _bottomRightStringFormat = new StringFormat();
            // NotSet uses the same pair as middle-left: horizontally Near, vertically centred.
            _notSetStringFormat.Alignment = StringAlignment.Near;
            _notSetStringFormat.LineAlignment = StringAlignment.Center;

            // Alignment controls horizontal placement and LineAlignment vertical placement; Near
            // is left or top and Far is right or bottom in left-to-right text.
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
        /// Safe as a field initializer because the static constructor has already run; new columns
        /// therefore start with the NotSet format.
        /// </summary>
        protected internal StringFormat _stringFormat = _notSetStringFormat;

        /// <summary>
        /// Leaves dataGridEx null, so Owner must be assigned before this column paints.
        /// </summary>
        public DataGridExColumnStyle()
        {
        }

        public DataGridExColumnStyle(DataGridEx dg)
        {
            this.dataGridEx = dg;
        }

        /// <summary>
        /// Assigns _mappingName directly, bypassing the MappingName setter, so _propdesc is not
        /// resolved here.
        /// </summary>
        public DataGridExColumnStyle(string mappingName, string headerText)
        {
            this._mappingName = mappingName;
            this._headerText = headerText;
        }


        // 横跨区域不需要显示的列，可以使用下面的方法覆盖它；

        // supporting cell sapnning.
        public virtual void PaintGroupedRow(Graphics g, Rectangle bounds, DataGridExGroupedRow row)
        {
            // don't draw grouped column for null column.
            if (!row.ContainsKey(this.MappingName)) return;

            // draw grouped column.
            this.PaintGroupedRow(g, bounds, row[this.MappingName]);
        }

        public Rectangle _boundsInRow = System.Drawing.Rectangle.Empty;


        /// <summary>
        /// Draws value.ToString() with this column's font, fore color and format, without filling
        /// the background; value must be non-null.
        /// </summary>
        public virtual void PaintGroupedRow(Graphics g, Rectangle bounds, object value)
        {
            Owner._render.DrawCellText(g, value.ToString(), this.Font, this.ForeColor, bounds, _stringFormat);
        }

        /// <summary>
        /// 根据选中的行颜色值
        /// </summary>
        /// <param name="rowNum"></param>
        /// <returns></returns>
        public virtual Color GetBackColorToPaint(int rowNum)
        {
            // Selection wins over alternation, so a selected odd row shows SelectionBackColor and
            // not AlternatingBackColor, unless the grid does not highlight the selection.
            Color backColor = Color.Empty;
            // Requires Owner to be set. For example, unselected row 3 with no AlternatingBackColor
            // set returns BackColor through the getter's fallback.
            if (this.Owner.HighlightSelected && this.Owner.IsRowSelected(rowNum))
            {
                backColor = this.Owner.SelectionBackColor;
            }
            else if (IsAlternatingRow(rowNum))
            {
                backColor = this.AlternatingBackColor;
            }
            else
            {
                backColor = this.BackColor;
            }
            return backColor;
        }

        /// <summary>
        /// 根据选中的行颜色值
        /// </summary>
        /// <param name="rowNum"></param>
        /// <returns></returns>
        public virtual Color GetForeColorToPaint(int rowNum)
        {
            Color foreColor = Color.Empty;
            // Fore color has no alternating variant: a row that is not highlighted always uses
            // ForeColor.
            if (this.Owner.HighlightSelected && this.Owner.IsRowSelected(rowNum))
            {
                foreColor = this.Owner.SelectionForeColor;
            }
            else
            {
                foreColor = this.ForeColor;
            }

            return foreColor;
        }

        //
        // 摘要:
        //     使用指定的 DataGridExColumnStyle 初始化 DataGridExColumnStyle
        //     的新实例。
        //
        // 参数:
        //   columnStyle:
        //     DataGridExColumnStyle，用于设置新的 DataGridExColumnStyle
        //     的样式。
        //
        // 异常:
        //   System.ArgumentNullException:
        //     columnStyle 为 null。
        public DataGridExColumnStyle(DataGridExColumnStyle columnStyle)
        {
            // Copies only Alignment, the two main colors, Font, NullValue, Format, Tag and
            // Padding; MappingName, HeaderText, AlternatingBackColor, sizes and Owner keep their
            // defaults.
            if (columnStyle == null)
            {
                throw new ArgumentNullException("columnStyle");
            }

            // Goes through the property setters, so Alignment also selects the matching shared
            // StringFormat; the refresh calls do nothing because no grid is attached yet.
            this.Alignment = columnStyle.Alignment;
            this.BackColor = columnStyle.BackColor;
            this.ForeColor = columnStyle.ForeColor;
            this.Font = columnStyle.Font;
            this.NullValue = columnStyle.NullValue;
            this.Format = columnStyle.Format;
            this.Tag = columnStyle.Tag;
            this.Padding = columnStyle.Padding;
        }

        //
        // 摘要:
        //     确定指定对象是否等于当前对象。
        //
        // 参数:
        //   o:
        //     与当前对象进行比较的对象。
        //
        // 返回结果:
        //     如果 o 是 DataGridExColumnStyle，并且它的属性与当前对象匹配，则为 true；否则为 false。
        public override bool Equals(object o)
        {
            // Any object that is not a DataGridExColumnStyle, including null, compares unequal.
            DataGridExColumnStyle columnStyle = o as DataGridExColumnStyle;
            if (columnStyle == null)
            {
                return false;
            }

            // NullValue and Tag are typed as object, so != compares references here; for example,
            // two separately boxed equal integers count as different.
            bool differs = columnStyle.MappingName != MappingName || columnStyle.Alignment != Alignment || columnStyle.Font != Font || columnStyle.Format != Format || columnStyle.NullValue != NullValue || columnStyle.Padding != Padding || columnStyle.Tag != Tag;
            // Color equality compares the full Color value, so a named color and an ARGB color
            // with the same components are not equal.
            bool colorsDiffer = columnStyle.BackColor != BackColor || columnStyle.ForeColor != ForeColor;
            return !differs && !colorsDiffer;
        }

        //
        // 摘要:
        //     返回表示当前对象的哈希代码。
        //
        // 返回结果:
        //     当前对象的哈希代码。
        public override int GetHashCode()
        {
            // Hashes the fields Equals compares, except MappingName, so equal styles get equal
            // hashes; Format is hashed with no null check and must be non-null.
            int[] hashCodes = new int[8]
            {
            (int)Alignment,
            Padding.GetHashCode(),
            Format.GetHashCode(),
            BackColor.GetHashCode(),
            ForeColor.GetHashCode(),
            (Font != null) ? Font.GetHashCode() : 1,
            (NullValue != null) ? NullValue.GetHashCode() : 1,
            (Tag != null) ? Tag.GetHashCode() : 1
            };

            return GetCombinedHashCodes(hashCodes);
        }

        //
        // 摘要:
        //     为给定的整数列表计算和返回组合哈希代码。
        //
        // 参数:
        //   args:
        //     包含要用于计算哈希代码的各个哈希代码的数组。
        //
        // 返回结果:
        //     根据 args 中所有内容的哈希代码计算出的组合哈希代码。
        private int GetCombinedHashCodes(params int[] args)
        {
            // Folds each code into the running value with XOR and then a multiply that wraps on
            // overflow in the default unchecked context, so field order affects the result.
            int hash = -757577119;
            for (int i = 0; i < args.Length; i++)
            {
                hash = (args[i] ^ hash) * -1640531535;
            }

            return hash;
        }

        //
        // 摘要:
        //     将当前 DataGridExColumnStyle 的值转换为其等效的字符串表示形式。
        //
        // 返回结果:
        //     当前值的字符串表示形式。
        public override string ToString()
        {
            

            // Produces a one-line summary for debugging; the output lists only fields that differ
            // from their empty values.
            StringBuilder stringBuilder = new StringBuilder(128);
            stringBuilder.Append("DataGridExColumnStyle {");
            // isFirstField is true until the first optional field is written, and it decides
            // whether a comma goes in front of later fields; MappingName is not counted, so
            // BackColor never gets a leading comma.
            bool isFirstField = true;
            // MappingName is always written, as NULL when it is unset.
            stringBuilder.Append(" MappingName=" + ((MappingName == null) ? "NULL" : MappingName));
            // BackColor and ForeColor default to white and black rather than Empty, so they appear
            // for a freshly created column.
            if (BackColor != Color.Empty)
            {
                stringBuilder.Append(" BackColor=" + BackColor.ToString());
                isFirstField = false;
            }

            if (ForeColor != Color.Empty)
            {
                if (!isFirstField)
                {
                    stringBuilder.Append(",");
                }

                stringBuilder.Append(" ForeColor=" + ForeColor.ToString());
                isFirstField = false;
            }

            if (Font != null)
            {
                if (!isFirstField)
                {
                    stringBuilder.Append(",");
                }

                stringBuilder.Append(" Font=" + Font.ToString());
                isFirstField = false;
            }

            if (!string.IsNullOrEmpty(Format))
            {
                if (!isFirstField)
                {
                    stringBuilder.Append(",");
                }

                stringBuilder.Append(" Format=" + Format);
                isFirstField = false;
            }

            // Alignment is written only when its numeric value is nonzero.
            if (Alignment != 0)
            {
                if (!isFirstField)
                {
                    stringBuilder.Append(",");
                }

                stringBuilder.Append(" Alignment=" + Alignment.ToString());
                isFirstField = false;
            }

            if (Padding != Padding.Empty)
            {
                if (!isFirstField)
                {
                    stringBuilder.Append(",");
                }

                stringBuilder.Append(" Padding=" + Padding.ToString());
                isFirstField = false;
            }

            if (Tag != null)
            {
                if (!isFirstField)
                {
                    stringBuilder.Append(",");
                }

                stringBuilder.Append(" Tag=" + Tag.ToString());
                isFirstField = false;
            }

            stringBuilder.Append(" }");
            return stringBuilder.ToString();
        }

        //
        // 摘要:
        //     获取或设置与此列样式相关联的单元格内容对齐方式。
        //
        // 返回结果:
        //     DataGridExContentAlignment 中的值之一。默认设置为 DataGridExContentAlignment.NotSet。
        [Description("cell content alignment.")]
        [DefaultValue(0)]
        [Category("Layout")]
        public DataGridExContentAlignment Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                // Chooses one of the shared formats; a value outside the listed cases leaves the
                // previous _stringFormat in place while _alignment still changes.
                switch (value)
                {
                    case DataGridExContentAlignment.NotSet:
                        _stringFormat = _notSetStringFormat;
                        break;
                    case DataGridExContentAlignment.TopLeft:
                        _stringFormat = _topLeftStringFormat;
                        break;
                    case DataGridExContentAlignment.TopCenter:
                        _stringFormat = _topCenterStringFormat;
                        break;
                    case DataGridExContentAlignment.TopRight:
                        _stringFormat = _topRightStringFormat;
                        break;
                    case DataGridExContentAlignment.MiddleLeft:
                        _stringFormat = _middleLeftStringFormat;
                        break;
                    case DataGridExContentAlignment.MiddleCenter:
                        _stringFormat = _middleCenterStringFormat;
                        break;
                    case DataGridExContentAlignment.MiddleRight:
                        _stringFormat = _middleRightStringFormat;
                        break;
                    case DataGridExContentAlignment.BottomLeft:
                        _stringFormat = _bottomLeftStringFormat;
                        break;
                    case DataGridExContentAlignment.BottomCenter:
                        _stringFormat = _bottomCenterStringFormat;
                        break;
                    case DataGridExContentAlignment.BottomRight:
                        _stringFormat = _bottomRightStringFormat;
                        break;
                }
                // Unlike the color and font setters, this does not invalidate the grid, so the
                // change shows on the next repaint.
                _alignment = value;

            }
        }

        /// <summary>
        /// Returns a shared instance; changing its properties would alter every column that uses
        /// the same alignment.
        /// </summary>
        public StringFormat StringFormat
        {
            get
            {
                return _stringFormat;
            }
        }

        [Category("Appearance")]
        public Color BackColor
        {
            get
            {
                return _backColor;

            }
            set
            {
                _backColor = value;
                RefreshDataGrid();
            }
        }

        /// <summary>
        /// Get or set the alternating row background color.
        /// </summary>
        [Category("Appearance")]
        public Color AlternatingBackColor
        {
            get
            {
                // Evaluated on each read, so changing BackColor later also changes alternating
                // rows that have no color of their own.
                return _alternatingBackColor.IsEmpty ? this.BackColor : _alternatingBackColor;

            }
            set
            {
                _alternatingBackColor = value;
                RefreshDataGrid();
            }
        }


        [Category("Appearance")]
        public Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
                // Replaces the reference only; the previous Font is not disposed here.
                RefreshDataGrid();
            }
        }


        [Category("Appearance")]
        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                _foreColor = value;
                RefreshDataGrid();
            }
        }

        //
        // 摘要:
        //     获取或设置与此列样式相关联的格式说明符字符串。
        //
        // 返回结果:
        //     单元格值的格式说明符字符串。默认为空字符串 ("")。
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DefaultValue("")]
        [Editor("System.Windows.Forms.Design.FormatStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [Category("Behavior")]
        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                // Stored only, with no refresh and no use in the shown painting code.
                _format = value;
            }
        }

        //
        // 摘要:
        //     获取或设置一个值，该值表示当单元格值为 null
        //     引用时应该为单元格显示的值。
        //
        // 返回结果:
        //     指示 null 值的对象。默认值为 null 引用。
        [TypeConverter(typeof(StringConverter))]
        [DefaultValue("")]
        [Category("Data")]
        public object NullValue
        {
            get
            {
                return _nullValue;
            }
            set
            {
                // Stored only; the DefaultValue attribute tells the designer the default is an
                // empty string, while the field itself starts as null.
                _nullValue = value;
            }
        }

        //
        // 摘要:
        //     获取或设置与此列样式相关联的间隔量。
        //
        // 返回结果:
        //     System.Windows.Forms.Padding，它表示单元格内容与单元格边缘的间隔；默认情况下，
        //     每个边缘设置为 2。
        [Category("Layout")]
        public Padding Padding
        {
            get
            {
                return _padding;
            }
            set
            {
                // Stored without validation or repaint.
                _padding = value;
            }
        }

        //
        // 摘要:
        //     获取或设置与此列样式相关的用户定义数据。
        //
        // 返回结果:
        //     用户定义数据。默认设置为 null 引用。
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }


        /// <summary>
        /// Plain stored setting; nothing shown here reads it except the Aggregate property.
        /// </summary>
        private AggregateEnum aggregate = AggregateEnum.None;

        /// <summary>
        /// When nonzero, DataGridExTextBoxColumn prefixes the cell text with HeaderText followed by
        /// ": ".
        /// </summary>
        protected internal int _lineNum = 0;



        // support row alternating color.
        public bool IsAlternatingRow(int rowNum)
        {
            // Odd rows alternate: row 0 returns false and row 3 returns true, and a negative odd
            // index such as -1 also returns true because -1 % 2 is -1.
            return !(rowNum % 2 == 0);
        }
    }
}
