/*
 * Shows the rows of a bound list in a Windows Forms grid whose rows can stack several lines of
 * columns, with optional group summary rows, its own scroll bars and drag-to-scroll. Assigning
 * DataSource gets a CurrencyManager from the BindingContext, maps each column style to a property
 * descriptor, builds the display row list and sizes the scroll bars; list change notifications
 * then rebuild rows or repaint. CalcRowInfo must run before any scroll bar sizing, because it sets
 * _rowHeight and _totalColumnWidth, which all page, scroll and hit-test arithmetic divides by or
 * compares against. Drawing goes through GridExRender, which reads the visible-range fields and
 * scroll values kept here. A mouse release without a drag hit-tests the point, moves the current
 * row, keeping it equal to the CurrencyManager's Position, and raises CellClicked or
 * ColumnHeaderClicked.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Solvelio.Windows.Drawing;
using Solvelio.Design.Serialization;

namespace Solvelio.Windows.Controls
{
    public class DataGridEx : UserControl, IDesignType, IDrawToImage
    {
        #region Constant Static fields
        /// <summary>
        /// Static defaults shared by every instance. The fonts are single shared Font objects, so
        /// every grid that keeps its default font refers to the same instance.
        /// </summary>
        internal static Font _defaultColumnHeaderFont = new Font("Arial", 9, FontStyle.Bold);
        internal static Font _defaultRowHeaderFont = new Font("Arial", 9, FontStyle.Regular);
        internal static Color _defaultColumnHeaderBackColor = Color.Gray;
        internal static Color _defaultGridLineColor = Color.DarkGray;
        internal static Color _defaultColumnHeaderForeColor = Color.Black;
        internal static Color _defaultSelectionBackColor = SystemColors.ActiveCaption;
        internal static Color _defaultSelectionForeColor = SystemColors.ActiveCaptionText;
        internal static int _defaultColumnHeaderHeight = 30;
        internal static int _defaultGridLineWidth = 1;
        internal static int _defaultRowHeaderWidth = 35;
        internal static int _defaultScrollBarWidth = 25;
        #endregion
        #region Members
        /// <summary>
        /// Appearance fields start from the static defaults. The row header colors reuse the column
        /// header defaults, so both header bands look alike until changed.
        /// </summary>
        private Font _columnHeadersFont = _defaultColumnHeaderFont;
        private Font _rowHeadersFont = _defaultRowHeaderFont;
        private Color _columnHeadersBackColor = _defaultColumnHeaderBackColor;
        private Color _columnHeadersForeColor = _defaultColumnHeaderForeColor;
        private Color _rowHeadersForeColor = _defaultColumnHeaderForeColor;
        private Color _rowHeadersBackColor = _defaultColumnHeaderBackColor;
        private Color _selectionBackColor = _defaultSelectionBackColor;
        private Color _selectionForeColor = _defaultSelectionForeColor;
        private bool _showRowNumberOnHeader = false;
        private DataGridExCellBorderStyle _cellBorderStyle = DataGridExCellBorderStyle.Single;
        private int _columnHeadersHeight = _defaultColumnHeaderHeight;
        /// <summary>
        /// Grid line width has no public setter; it stays at the default unless internal code
        /// changes it.
        /// </summary>
        internal int _gridLineWidth = _defaultGridLineWidth;
        private Color _gridLineColor = _defaultGridLineColor;
        private int _rowHeadersWidth = _defaultRowHeaderWidth;
        private int _borderWidth = 1;
        private Color _borderColor = Color.Black;
        private bool _columnHeadersVisible = true;
        private bool _rowHeadersVisible = true;
        private Padding _cellPadding = new Padding(4, 2, 4, 2);

        /// <summary>
        /// Visible-range indexes. _rowVisibleFirst counts positions in _rows, the display list that
        /// can include group rows, and it follows the vertical bar's Value through VScrollEvent.
        /// </summary>
        protected internal int _colVisibleFirst;
        protected internal int _colVisibleLast;
        public int _rowVisibleFirst;    // 显示的第一行的下标
        protected internal int _rowVisibleLast;     // 显示的最后一行的下标

        /// <summary>
        /// The renderer owns the off-screen bitmap and its Graphics, which Dispose releases as a
        /// pair.
        /// </summary>
        protected internal GridExRender _render;
        private DataGridExColumnCollection _columns;
        public HScrollBar _sbHorz;
        public VScrollBar _sbVert;
        /// <summary>
        /// Display rows in drawing order. An ordinary row's Index is its position in the bound
        /// list, a group row's Index is its group ordinal. Null while no CurrencyManager is bound.
        /// </summary>
        protected DataGridExRowCollection _rows;

        /// <summary>
        /// Grouping state. In Normal mode group rows are computed from _groupedColumns; in
        /// ManuallyInsert mode the caller supplies them through GroupedRows.
        /// </summary>
        protected DataGridExGroupModes _groupMode;
        protected DataGridExGroupColumnCollection _groupedColumns;
        protected DataGridExRowCollection _groupedRows;

        /// <summary>
        /// Requested visibility of the vertical bar, written together with the bar's Visible by
        /// VertScrollBarVisible; layout code reads this flag rather than the bar itself.
        /// </summary>
        private bool _sbVertVisible;

        protected internal bool _highlightSelected = true;
        /// <summary>
        /// Used as a divisor when paging, hit testing and sizing the vertical bar, so those need at
        /// least one column with a non-zero height.
        /// </summary>
        public int _rowHeight;                 // 每行的高度
        public int _totalColumnWidth;          // 所有列的总的宽度
        /// <summary>
        /// Set by SuspendPaint; the data-change paths skip Invalidate or Refresh while it is true,
        /// and ResumePaint clears it and refreshes.
        /// </summary>
        protected internal bool _suspendPaint = false;
        
        /// <summary>
        /// When true, BindDataSource does not subscribe to ListChanged, and the owner drives
        /// updates through ManualRefresh or Refresh.
        /// </summary>
        private bool _isManualRefresh = false;     // 是否使用手动刷新数据
        private object _dataSource;                // 用于属性绑定的dataSource
        /// <summary>
        /// Bound CurrencyManager. SetCurrentRowIndex keeps its Position equal to _currentRowIndex.
        /// </summary>
        public CurrencyManager _cm; 
        /// <summary>
        /// -1 means there is no current row, as after binding an empty list.
        /// </summary>
        private int _currentRowIndex = -1;         // 当前行的下标
        internal bool _multiSelect=false;
        /// <summary>
        /// Holds bound-list indexes, since hit testing converts display rows to their data Index
        /// before they reach this list; it is only kept while MultiSelect is on.
        /// </summary>
        internal List<int> _selectedRows = new List<int>();  // 选中的行下标集合
        private ControlBorderStyle _borderStyle;

        /// <summary>
        /// Drag state: slideStartPt advances after each scroll step, and isSliding tells OnMouseUp
        /// to skip the click.
        /// </summary>
        protected Point slideStartPt;
        protected bool isMouseDown;
        protected bool isSliding;

        /// <summary>
        /// Keys into the control's Events list, one per event exposed below.
        /// </summary>
        private object eventCurrentRowChangedObj = new object();
        private object eventCellClickedObj = new object();
        private object eventColumnHeaderClickedObj = new object();
        private object eventBackgroundPaint = new object();
        #endregion

        #region Properties
        public DataGridExRowCollection Rows
        {
            get
            {
                return _rows;
            }
        }

        public DataGridExRowCollection GroupedRows
        {
            get
            {
                return _groupedRows;
            }
            set
            {
                // The supplied rows are only used in ManuallyInsert mode, so assigning them in
                // another mode throws before anything changes.
                if (GroupMode != DataGridExGroupModes.ManuallyInsert)
                {
                    throw new Exception("GroupedRow only can be set if GroupMode is DataGridExGroupModes.ManuallyInsert");
                }
                else
                {
                    _groupedRows = value;
                    // RecreateRows inserts these rows via ManuallyInsertGroupedRows, and the
                    // scroll bar is then resized for the new row count.
                    RecreateRows();
                    CalcVScrollBar();
                }
            }
        }

        public DataGridExGroupColumnCollection GroupedColumns
        {
            get
            {
                return _groupedColumns;
            }
            set
            {
                // Mappings are refreshed before the rebuild because IsFirstRowOfGroup reads each
                // group column's Propdesc.
                _groupedColumns = value;
                ResetGroupedColumnMappings();
                RecreateRows();
                CalcVScrollBar();
            }
        }

        public DataGridExGroupModes GroupMode
        {
            get
            {
                return _groupMode;
            }
            set
            {
                // Changing the mode does not rebuild rows; it takes effect at the next
                // RecreateRows, such as after assigning GroupedColumns or rebinding.
                _groupMode = value;
            }
        }

        public bool VertScrollBarVisible
        {
            get
            {
                return _sbVertVisible;
            }
            set
            {
                // Keeps the flag and the bar's actual visibility in step.
                _sbVertVisible = value;
                _sbVert.Visible = value;
            }
        }

        public GridExRender Render
        {
            get
            {
                return _render;
            }
        }

        /// <summary>
        /// Handlers are stored in the Events list; BackgroundPaintHandler returns the combined
        /// delegate, or null when none is attached.
        /// </summary>
        public event PaintEventHandler BackgroundPaint
        {
            add
            {
                Events.AddHandler(eventBackgroundPaint, value);
            }
            remove
            {
                Events.RemoveHandler(eventBackgroundPaint, value);
            }
        }

        public DataRow CurrentRow
        {
            get
            {
                // Returns null when nothing is bound, when there is no current item, or when the
                // item is not a DataRowView, as with a list of plain objects.
                if (_cm == null || _cm.Current == null)
                {
                    return null;
                }
                DataRowView view = _cm.Current as DataRowView;
                if (view == null)
                {
                    return null;

                }
                return view.Row;
            }
        }

        internal PaintEventHandler BackgroundPaintHandler
        {
            get
            {
                return (PaintEventHandler)Events[eventBackgroundPaint];
            }
        }

        public bool IsManualRefresh
        {
            get
            {
                return _isManualRefresh;
            }
            set
            {
                _isManualRefresh = value;
            }
        }

        public bool HighlightSelected
        {
            get
            {
                return _highlightSelected;
            }
            set
            {
                _highlightSelected = value;
            }
        }

        public DataGridExColumnCollection ColumnStyles
        {
            get
            {
                return _columns;
            }
            set
            {
                _columns = value;
                // The handler is removed before being added so that assigning the same collection
                // again does not subscribe twice; calling it once at the end lays out the new
                // columns straight away.
                _columns._owner = this;
                _columns.ColumnAddedOrRemoved -= new EventHandler(_columns_ColumnAddedOrRemoved);
                _columns.ColumnAddedOrRemoved += new EventHandler(_columns_ColumnAddedOrRemoved);
                _columns_ColumnAddedOrRemoved(this, EventArgs.Empty);
            }
        }

        public List<int> SelectedRows
        {
            get
            {
                // In single-select mode the list is rebuilt on every read to hold just the current
                // row, which is -1 when there is none. The setter keeps the caller's list itself.
                if (!MultiSelect)
                {
                    _selectedRows.Clear();
                    _selectedRows.Add(CurrentRowIndex);
                }
                return _selectedRows;
            }
            set
            {
                _selectedRows = value;
                this.Invalidate();
            }
        }

        public bool MultiSelect
        {
            get
            {
                return _multiSelect;
            }
            set
            {
                _multiSelect = value;
            }
        }

        public event DataGridExCellEventHandler CellClicked
        {
            add
            {
                Events.AddHandler(eventCellClickedObj, value);
            }
            remove
            {
                Events.RemoveHandler(eventCellClickedObj, value);
            }
        }

        internal DataGridExCellEventHandler CellClickedHandler
        {
            get
            {
                return (DataGridExCellEventHandler)Events[eventCellClickedObj];
            }
        }

        public event DataGridExCellEventHandler ColumnHeaderClicked
        {
            add
            {
                Events.AddHandler(eventColumnHeaderClickedObj, value);
            }
            remove
            {
                Events.RemoveHandler(eventColumnHeaderClickedObj, value);
            }
        }

        internal DataGridExCellEventHandler ColumnHeaderClickedHandler
        {
            get
            {
                return (DataGridExCellEventHandler)Events[eventColumnHeaderClickedObj];
            }
        }

        public event EventHandler CurrentRowChanged
        {
            add
            {
                Events.AddHandler(eventCurrentRowChangedObj, value);
            }
            remove
            {
                Events.RemoveHandler(eventCurrentRowChangedObj, value);
            }
        }

        internal EventHandler CurrentRowChangedHandler
        {
            get
            {
                return (EventHandler)Events[eventCurrentRowChangedObj];
            }
        }

        public Color SelectionBackColor
        {
            get
            {
                return _selectionBackColor;
            }
            set
            {
                _selectionBackColor = value;
            }
        }

        public Color SelectionForeColor
        {
            get
            {
                return _selectionForeColor;
            }
            set
            {
                _selectionForeColor = value;
            }
        }

        public DataGridExCellBorderStyle CellBorderStyle
        {
            get
            {
                return _cellBorderStyle;
            }
            set
            {
                _cellBorderStyle = value;
            }
        }

        public Padding CellPadding
        {
            get
            {
                return _cellPadding;
            }
            set
            {
                _cellPadding = value;
            }
        }

        public Font RowHeadersFont
        {
            get
            {
                return _rowHeadersFont;
            }
            set
            {
                _rowHeadersFont = value;
            }
        }

        public Color RowHeadersForeColor
        {
            get
            {
                return _rowHeadersForeColor;
            }
            set
            {
                _rowHeadersForeColor = value;
            }
        }

        public Color RowHeadersBackColor
        {
            get
            {
                return _rowHeadersBackColor;
            }
            set
            {
                _rowHeadersBackColor = value;
            }
        }

        public int BorderWidth
        {
            get
            {
                return _borderWidth;
            }
            set
            {
                _borderWidth = value;
            }
        }

        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;
            }
        }

        public bool ColumnHeadersVisible
        {
            get
            {
                return _columnHeadersVisible;
            }
            set
            {
                _columnHeadersVisible = value;
            }
        }

        public bool RowHeadersVisible
        {
            get
            {
                return _rowHeadersVisible;
            }
            set
            {
                _rowHeadersVisible = value;
            }
        }

        public int RowHeadersWidth
        {
            get
            {
                return _rowHeadersWidth;
            }
            set
            {
                _rowHeadersWidth = value;
            }
        }

        public Font ColumnHeadersFont
        {
            get
            {
                return _columnHeadersFont;
            }
            set
            {
                _columnHeadersFont = value;
            }
        }

        public Color ColumnHeadersForeColor
        {
            get
            {
                return _columnHeadersForeColor;
            }
            set
            {
                _columnHeadersForeColor = value;
            }
        }

        public Color ColumnHeadersBackColor
        {
            get
            {
                return _columnHeadersBackColor;
            }
            set
            {
                _columnHeadersBackColor = value;
            }
        }

        public int ColumnHeadersHeight
        {
            get
            {
                return _columnHeadersHeight;
            }
            set
            {
                _columnHeadersHeight = value;
            }
        }

        public Color GridLineColor
        {
            get
            {
                return _gridLineColor;
            }
            set
            {
                _gridLineColor = value;
            }
        }

        public bool ShowRowNumberOnHeader
        {
            get
            {
                return _showRowNumberOnHeader;
            }
            set
            {
                _showRowNumberOnHeader = value;
            }
        }

        public ControlBorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                _borderStyle = value;
                this.Invalidate();
            }
        }

        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                BindDataSource(value);
            }
        }

        public virtual int CurrentRowIndex
        {
            get
            {
                return _currentRowIndex;
            }
            set
            {
                // Needs a bound CurrencyManager. Only the upper bound is checked here; an
                // unchanged index returns without scrolling or repainting.
                if (value >= _cm.Count)
                {
                    throw new ArgumentException("CurrentRowIndex can not larger than row count");

                }
                if (_currentRowIndex == value)
                {
                    return;
                }

                // When moving to a smaller index the row is scrolled to the top of the view,
                // otherwise to the bottom. Example: 8 whole rows visible, moving forward to 20,
                // scrollValue is 20 - 8 + 1 = 13, so rows 13 to 20 show.
                bool toDown = value < _currentRowIndex;
                SetCurrentRowIndex(value);

                // 保证选中的行可见
                int visibleCount = GetRowsHeight() / _rowHeight;
                if (VertScrollBarVisible)
                {
                    int lastRowIndex = GetLastRowIndex();
                    // Scrolls only when the new row lies outside the whole-row view, or when it is
                    // the last bound row, which always pins the bar to Maximum so the bottom
                    // shows.
                    if (value < _rowVisibleFirst || value >= _rowVisibleFirst + visibleCount || _currentRowIndex == lastRowIndex)
                    {
                        int scrollValue = value;
                        if (!toDown)
                        {
                            scrollValue = value - visibleCount + 1;
                        }

                        if (_currentRowIndex == lastRowIndex)
                        {
                            scrollValue = _sbVert.Maximum;
                        }

                        if (scrollValue < 0)
                        {
                            scrollValue = 0;
                        }
                        if (scrollValue > _sbVert.Maximum)
                        {
                            scrollValue = _sbVert.Maximum;
                        }
                        // Assigning Value raises ValueChanged, so VScrollEvent updates
                        // _rowVisibleFirst and draws immediately.
                        _sbVert.Value = scrollValue;
                    }
                }

                if (!_suspendPaint)
                {
                    this.Invalidate();
                }
            }
        }

        public HScrollBar HScrollBar
        {
            get
            {
                return _sbHorz;
            }
        }

        public VScrollBar VScrollBar
        {
            get
            {
                return _sbVert;
            }
        }
        #endregion

        #region Constructors
        public DataGridEx()
        {
            // The renderer is created first; the column collection gets its owner and change
            // handler; both bars start hidden and become child controls. VertScrollBarVisible is
            // used so the flag matches the bar.
            _render = new GridExRender(this);

            _columns = new DataGridExColumnCollection();
            _columns._owner = this;
            _columns.ColumnAddedOrRemoved += new EventHandler(_columns_ColumnAddedOrRemoved);

            // Default HScrollBar and its event.
            _sbHorz = new HScrollBar();
            _sbHorz.Visible = false;
            _sbHorz.ValueChanged += new EventHandler(HScrollEvent);
            Controls.Add(_sbHorz);

            // Default VScrollBar and its event.
            _sbVert = new VScrollBar();
            VertScrollBarVisible = false;
            _sbVert.ValueChanged += new EventHandler(VScrollEvent);
            Controls.Add(_sbVert);
        }
        #endregion

        #region Event Dealers for Scroll Bar
        // 设置当前行信息
        protected void SetCurrentRowIndex(int rowIdx)
        {
            // Returns early only when both the field and the CurrencyManager already agree;
            // otherwise it sets both and raises CurrentRowChanged. Needs a bound CurrencyManager.
            if (_currentRowIndex == rowIdx && _cm.Position == rowIdx)
            {
                return;
            }

            _currentRowIndex = rowIdx;
            _cm.Position = _currentRowIndex;

            if (CurrentRowChangedHandler != null)
            {
                CurrentRowChangedHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Draws straight onto a new Graphics instead of invalidating, so the horizontal offset
        /// read from _sbHorz.Value shows at once.
        /// </summary>
        protected virtual void HScrollEvent(object sender, EventArgs e)
        {
           
            using (Graphics graphics = CreateGraphics())
            {
                _render.Render(graphics);
            }
        }

        protected virtual void VScrollEvent(object sender, EventArgs e)
        {
            // The first visible row is copied from the bar before drawing, so the renderer starts
            // at the row the bar points to.
            _rowVisibleFirst = _sbVert.Value;

            using (Graphics graphics = CreateGraphics())
            {
                _render.Render(graphics);
            }
        }
        #endregion

        #region Calc Methods
        private void _columns_ColumnAddedOrRemoved(object sender, EventArgs e)
        {
            // Order matters: descriptors first, then row layout, which sets _rowHeight and
            // _totalColumnWidth, then the horizontal bar and finally the vertical bar, which may
            // call back into CalcHScrollBar.
            ResetColumnMappings();
            CalcRowInfo();
            CalcHScrollBar();
            CalcVScrollBar();
        }

        // 把所有的Column对象放在对应的Line对象所属的集合中
        private void CalcRowInfo()
        {
            
            Dictionary<int, List<DataGridExColumnStyle>> lines = new Dictionary<int, List<DataGridExColumnStyle>>();
            
            int lineNum = 0; 
            foreach (DataGridExColumnStyle column in _columns)
            {
                switch (column.ColumnPosition)
                {

                    case DataGridExColumnPosition.InNewColumn:
                        lineNum = 0;
                        break;
                    case DataGridExColumnPosition.InNewLine:
                        lineNum++;
                        break;
                    case DataGridExColumnPosition.InCurrentLine:
                        break; 
                    default:
                        break;
                }        
                AddColumnToLines(lines, lineNum, column);
            }

            #region Calc _totalRow and _totalColumn
            
            int width;
            int height;

            int currentY = 0;
            int maxWidth = 0;
            // Line keys are only ever first created in rising order, 0 then 1 and so on, so this
            // loop stacks the lines top to bottom.
            foreach (int key in lines.Keys)
            {
                width = 0;
                height = 0;
                foreach (DataGridExColumnStyle column in lines[key])
                {
                    column._boundsInRow = new Rectangle(width, currentY, column.Width, column.Height);
                	width += column._boundsInRow.Width;
                	if(height < column.Height)
                	{
                		height = column.Height;
                	}
                }
            	currentY += height;
            	
            	if(maxWidth < width)
            	{
            		maxWidth = width;
            	}
            }
            
            _totalColumnWidth = maxWidth;
            _rowHeight = currentY;            
            #endregion
        }
        
        /* Line 是一个List<DataGridExColumnStyle>,包含在一行里所有的Column
         * 把column加到lineNum的List<DataGridExColumnStyle>中
         */
        private void AddColumnToLines(Dictionary<int, List<DataGridExColumnStyle>> lines, int lineNum, DataGridExColumnStyle column)
        {
        	if(lines.ContainsKey(lineNum))
            {
                List<DataGridExColumnStyle> line = lines[lineNum];
                line.Add(column);
            }
            else
            {
                List<DataGridExColumnStyle> line = new List<DataGridExColumnStyle>();
                line.Add(column);
                lines.Add(lineNum, line);
            }
        	
        	// Records the line on the column so other code can find which line it was laid out on.
        	column._lineNum = lineNum;
      		
        }

        public void CalcHScrollBar()
        {
            // The row area width depends on whether the vertical bar shows, so this method and
            // CalcVScrollBar each recompute the other when visibility changes.
            int allColumnWidth = _totalColumnWidth;
            int rowsWidth = GetRowsWidth();
            // No horizontal scroll bar is needed when the column width fits in the row area. When
            // hiding the bar, the vertical bar takes back the height it gave up.
            if (allColumnWidth <= rowsWidth)
            {
                if (VertScrollBarVisible && _sbHorz.Visible)
                {
                    _sbVert.Height += _sbHorz.Height;
                }
                _sbHorz.Visible = false;
                return;
            }

            if (!_sbHorz.Visible)
            {
                if (VertScrollBarVisible)
                {
                    // Showing the horizontal bar shortens the vertical one so they do not overlap
                    // in the corner; the horizontal bar spans the row header and the row area.
                    _sbVert.Height = _sbVert.Height - _sbHorz.Height;
                }
                _sbHorz.Width = rowsWidth + GetRowHeaderWidth();
                _sbHorz.Visible = true;
            }
            // The bar's value is a pixel offset into the column content; LargeChange is set to the
            // row area width in Rebuild.
            _sbHorz.Maximum = allColumnWidth + _sbVert.Width ;
        }

        public void CalcVScrollBar()
        {
            if (_cm == null)
            {
                return;
            }
            int totalRowsHeight = GetTotalRowsHeight();
            // Same area as GetRowsHeight, worked out inline: the height between the borders, less
            // the header band and any horizontal bar.
            int rowsHeight = Height - 2 * _borderWidth;
            if (ColumnHeadersVisible)
            {
                rowsHeight -= ColumnHeadersHeight;
            }

            if (_sbHorz.Visible)
            {
                rowsHeight -= _sbHorz.Height;
            }

            #region 如果没有达到规定的Rows数量,不需要Scroll
            // Everything fits, so the vertical bar is hidden. The horizontal bar widens back into
            // the space the vertical bar gave up, and is worked out again for that width.
            if (totalRowsHeight < rowsHeight)
            {
                if (VertScrollBarVisible)
                {
                    if (_sbHorz.Visible)
                    {
                        _sbHorz.Width = _sbHorz.Width + _sbVert.Width;
                    }
                    VertScrollBarVisible = false;
                    CalcHScrollBar();
                }
                return;
            }

            if (!VertScrollBarVisible)
            {
                if (_sbHorz.Visible)
                {
                    _sbHorz.Width = _sbHorz.Width - _sbVert.Width;
                }
                // The vertical bar fills the height between the borders, less the horizontal bar
                // when that is shown.
                _sbVert.Height = Height - 2 * _borderWidth - (_sbHorz.Visible ? _sbHorz.Height : 0);
                VertScrollBarVisible = true;
                // The rows lose the bar's width, so the columns may no longer fit.
                CalcHScrollBar();
            }
            #endregion

            _sbVert.Maximum = CalcVerticalMaxValue();
        }
 
        public virtual int CalcVerticalMaxValue()
        {
        	// Example: 50 rows with 8 whole rows visible gives 42, so the last row shows at the
        	// bottom; LargeChange is 1, so Maximum itself is reachable.
        	return _rows.Count - GetLastVisibelRows();
        }
        
        public virtual int GetLastVisibelRows()
        {
        	// Counts whole rows only, while GetRowCountOnePage counts a partly shown row too.
        	// Example: 170 pixels of row area and _rowHeight 20 give 8 here and 9 there.
        	return GetRowsHeight() / _rowHeight ;
        }
        #endregion

        public int GetRowCountOnePage()
        {
            int height = Height - 2 * _borderWidth;
            if (ColumnHeadersVisible)
            {
                height -= ColumnHeadersHeight;
            }

            if (_sbHorz.Visible)
            {
                height -= _sbHorz.Height;
            }

            // Rounds up, so a partly visible bottom row counts as one of the page.
            int visibleRows = height / _rowHeight;
            if (height % _rowHeight != 0)
            {
                visibleRows++;
            }
            return visibleRows;
        }

        public virtual void PageUp()
        {
            if (_cm == null || _cm.Count == 0)
            {
                return;
            }
            int visibleRows = GetRowCountOnePage();
            // The page moves up with one row of overlap. Example: top row 30 and a 9-row page give
            // 22; results below 0 become 0.
            int idx = _rowVisibleFirst - visibleRows + 1;
            if (idx < 0)
            {
                idx = 0;
            }
            CurrentRowIndex = idx;
            // Set after CurrentRowIndex, so the viewport starts at the new current row regardless
            // of what the setter scrolled to, as far as the scroll bar's Maximum allows.
            SetVerticalScrollValue(idx);
        }

        public virtual void PageDown()
        {
            if (_cm == null || _cm.Count == 0)
            {
                return;
            }
            int visibleRows = GetRowCountOnePage();
            // The new current row is the last visible row, partly shown or not. Example: top 10
            // and a 9-row page give 18. If that is past the last bound row the call does nothing,
            // so it does not move to the final row.
            int idx = _rowVisibleFirst + visibleRows - 1;  
            if (idx > _cm.Count - 1)
            {
                return;
            }
            CurrentRowIndex = idx;
            SetVerticalScrollValue(idx);
        }

        private void SetVerticalScrollValue(int value)
        {
            if (VertScrollBarVisible)
            {
                // Clamped to Maximum; a changed Value also raises VScrollEvent, which redraws.
                _sbVert.Value = Math.Min(value, _sbVert.Maximum);
                // The view starts at the value the bar took, even when it did not change.
                _rowVisibleFirst = _sbVert.Value;
            }
        }

        #region 处理数据源相关
        private void ResetColumnMappings()
        {
            if (_cm != null)
            {
                // Each column gets its back-reference and a descriptor found by MappingName,
                // ignoring case; a name with no matching property gets null. Without a
                // CurrencyManager this waits until binding, which calls it again.
                PropertyDescriptorCollection propCol = _cm.GetItemProperties();
                foreach (DataGridExColumnStyle dgCol in _columns)
                {
                    dgCol.dataGridEx = this;
                    dgCol._propdesc = propCol.Find(dgCol.MappingName, true);
                }
            }
        }

        public override void Refresh()
        {
            // DataTable sources raise list change notifications, so only other sources, or any
            // source under IsManualRefresh, are checked here for a row count mismatch.
            if ((IsManualRefresh || !(this.DataSource is DataTable)) && _cm != null && _cm.List.Count != _rows.Count)
            {
                RecreateRows();
            }
            base.Refresh();
        }

        private void ResetGroupedColumnMappings()
        {
            if (_cm != null && _groupedColumns != null)
            {
                PropertyDescriptorCollection propCol = _cm.GetItemProperties();
                foreach (DataGridExGroupColumn groupColumn in _groupedColumns)
                {
                    // Links each group column to its column style by name and to its own
                    // descriptor, used for the group comparisons.
                    groupColumn.column = _columns[groupColumn.ColumnName];
                    groupColumn.Propdesc = propCol.Find(groupColumn.ColumnName, true);
                }
            }
        }

        private void BindDataSource(object dataSource)
        {
            // Assigning the same source does nothing. The old list's handler is removed before the
            // field changes so it is looked up on the old CurrencyManager.
            if (dataSource != _dataSource)
            {
                _UnHookListChangeHandler();
                _dataSource = dataSource;

                if (dataSource == null)
                {
                    ResetDataSource();
                 }
                else
                {
                    // The BindingContext hands back a PropertyManager rather than a
                    // CurrencyManager for a source that is not a list, which is rejected here;
                    // _dataSource already holds the new value when this throws.
                    _cm = this.BindingContext[dataSource, null] as CurrencyManager;
                    if (_cm == null)
                    {
                        throw new ArgumentException("Invalid DataSource.");
                    }

                    // Descriptors must exist before rows are rebuilt, since grouping reads them,
                    // and rows before the vertical bar, which sizes from _rows.Count.
                    ResetColumnMappings();
                    ResetGroupedColumnMappings();
                    RecreateDataGrid();
                    CalcVScrollBar();

                    if (!IsManualRefresh)
                    {
                        IBindingList bindingList = _cm.List as IBindingList;
                        if (bindingList != null && bindingList.SupportsChangeNotification)
                        {
                            // Removing before adding keeps a single subscription if the same list
                            // is reached again.
                            bindingList.ListChanged -= new ListChangedEventHandler(DataListChanged);
                            bindingList.ListChanged += new ListChangedEventHandler(DataListChanged);
                        }
                    }
                }
                this.Invalidate();
            }
        }

        public virtual void RecreateRows()
        {
            // With nothing bound the display list is null rather than empty, so readers of _rows
            // need a binding.
            if (_cm == null)
            {
                _rows = null;
                return;
            }
            _rows = new DataGridExRowCollection();
            int groupedRowIndex = 0;
            // A flat list of data rows is built unless grouping columns exist and the mode is
            // Normal; ManuallyInsert then adds the caller's rows after the flat list is built.
            if (_groupedColumns == null || _groupedColumns.Count == 0 || GroupMode != DataGridExGroupModes.Normal)
            {
                // 无所谓GroupMode,先按Normal来处理
                for (int i = 0; i < _cm.Count; i++)
                {
                    _rows.AddRow(new DataGridExRow()
                    {
                        Index = i,
                        IsGrouped = false,
                    });
                }
            }
            else if (this.GroupMode == DataGridExGroupModes.Normal)
            {
                // Each group row follows the last data row of its group. Example: keys A, A, B
                // give data 0, data 1, group 0, data 2, group 1. Row 0 always starts a group, so
                // groupRow is set before its first use.
                DataGridExGroupedRow groupRow = null;
                for (int i = 0; i < _cm.Count; i++)
                {
                    bool isFirstRowOfGroup = IsFirstRowOfGroup(i);
                    bool isLastRowOfGroup = IsLastRowOfGroup(i);

                    // 第一行
                    if (isFirstRowOfGroup)
                    {
                        groupRow = new DataGridExGroupedRow()
                        {
                            Index = groupedRowIndex,
                            IsGrouped = true,
                            Tag = "groupd" + groupedRowIndex,
                        };
                    }

                    // 即使不是gropued的行,也要累加它的数据,如果有相应的AggregateEnum的话
                    foreach (DataGridExColumnStyle column in this._columns)
                    {
                        if (column.Aggregate != AggregateEnum.None)
                        {
                            // Every data row feeds its values into the open group row for each
                            // column that has an aggregate, read through that column's mapped
                            // descriptor.
                            groupRow.Add(column.MappingName, column._propdesc.GetValue(_cm.List[i]),column.Aggregate);
                        }
                    }

                    // 加入所有的行
                    _rows.AddRow(new DataGridExRow()
                    {
                        Index = i,
                        IsGrouped = false,
                    });

                    // 最后一行
                    if (isLastRowOfGroup)
                    {
                        _rows.AddRow(groupRow);
                        groupedRowIndex++;
                    }
                }
            }

            // 手动插入行,GroupMode.ManuallyInsert
            
            if(GroupMode == DataGridExGroupModes.ManuallyInsert)
            {
                // Each supplied row's own Index is passed as the anchor to InsertRowAfter, in the
                // order the rows appear in GroupedRows.
                ManuallyInsertGroupedRows();               
            }
        }

        protected void ManuallyInsertGroupedRows()
        {
            if(GroupedRows == null)
            {
                return;
            }
            foreach(DataGridExRow newRow in GroupedRows)
            {
                this.Rows.InsertRowAfter(newRow.Index, newRow);
            }
        }

        /// <summary>
        /// A row starts a group when it is the first row or when any group column differs from the
        /// previous row, compared with Equals. DataTable nulls arrive as DBNull.Value, which equals
        /// itself.
        /// </summary>
        protected virtual bool IsFirstRowOfGroup(int index)
        {
            if (_groupedColumns == null || _groupedColumns.Count == 0)
            {
                return false;
            }
            int preIndex = index - 1;
            if (preIndex < 0)
            {
                return true;
            }
           
            bool isSameGroup = true;
            object tempA, tempB;
            foreach (DataGridExGroupColumn groupColumn in _groupedColumns)
            {
                tempA = groupColumn.Propdesc.GetValue(_cm.List[index]);
                tempB = groupColumn.Propdesc.GetValue(_cm.List[preIndex]);
                if (!tempA.Equals(tempB))
                {
                    isSameGroup = false;
                    break;
                }
            }
            return !isSameGroup;
        }

        /// <summary>
        /// Mirror of IsFirstRowOfGroup: the last row, or a row whose next neighbour differs in any
        /// group column, closes a group.
        /// </summary>
        protected virtual bool IsLastRowOfGroup(int index)
        {
            if (_groupedColumns == null || _groupedColumns.Count == 0)
            {
                return false;
            }
            int nextIndex = index + 1;
            if (nextIndex >= _cm.Count)
            {
                return true;
            }
           
            bool isSameGroup = true;
            object tempA, tempB;
            foreach (DataGridExGroupColumn groupColumn in _groupedColumns)
            {
                tempA = groupColumn.Propdesc.GetValue(_cm.List[index]);
                tempB = groupColumn.Propdesc.GetValue(_cm.List[nextIndex]);
                if (!tempA.Equals(tempB))
                {
                    isSameGroup = false;
                    break;
                }
            }
            return !isSameGroup;
        }

        /// <summary>
        /// Used with IsManualRefresh, where the owner passes on the list change itself. ItemChanged
        /// only refreshes; other changes rebuild rows and the bar, scroll to e.NewIndex and set the
        /// current row.
        /// </summary>
        public virtual void ManualRefresh(ListChangedEventArgs e)
        {
            // ItemChanged不能用重新生成Rows的方法
            if (e.ListChangedType != ListChangedType.ItemChanged)
            {
                RecreateRows();
                CalcVScrollBar();

                // A delete of the last item reports an index one past the new end.
                int currentIndex = Math.Min(e.NewIndex, _cm.Count - 1);
                // Whole rows that fit, used to test whether the changed row is in view.
                int visibleCount = GetRowsHeight() / _rowHeight;
                #region 保证选中的行被绘制出来
                if (VertScrollBarVisible && (currentIndex < _rowVisibleFirst || currentIndex >= _rowVisibleFirst + visibleCount))
                {
                    // Puts the changed row at the bottom of the view. Example: NewIndex 40 with 8
                    // visible rows gives 33, showing 33 to 40.
                    int scrollValue = currentIndex - visibleCount + 1;
                    if (scrollValue < 0)
                    {
                        scrollValue = 0;
                    }
                    // The handler is detached so setting Value does not draw at once;
                    // _rowVisibleFirst is set by hand and the final Refresh draws everything.
                    _sbVert.ValueChanged -= new EventHandler(VScrollEvent);
                    _sbVert.Value = scrollValue;
                    _rowVisibleFirst = _sbVert.Value;
                    _sbVert.ValueChanged += new EventHandler(VScrollEvent);
                }
                else
                {
                    // When the row is already visible, or no bar is shown, the view returns to the
                    // top and left.
                    _rowVisibleFirst = 0;
                    _sbVert.Value = 0;
                    _sbHorz.Value = 0;
                }

                switch (e.ListChangedType)
                {
                    case ListChangedType.Reset:
                    case ListChangedType.ItemAdded:
                    case ListChangedType.ItemDeleted:
                    case ListChangedType.ItemMoved:
                        // A Reset normally carries NewIndex -1, which clears the current row; an
                        // empty list gives -1 too, through Math.Min.
                        SetCurrentRowIndex(currentIndex);
                        break;
                }
                #endregion
            }
            Refresh();
        }

        private void DataListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                // A reset rebuilds everything, returns to the top, makes the first row current, or
                // none for an empty list, and drops any multi-selection.
                case ListChangedType.Reset:
                    ResetColumnMappings();
                    RecreateDataGrid();
                    CalcVScrollBar();
                    if (MultiSelect)
                    {
                        SelectedRows.Clear();
                    }

                    if (!_suspendPaint)
                    {
                        this.Invalidate();
                    }

                    ValidationManager.CheckValidation();
                    break;

                case ListChangedType.ItemAdded:
                    // The current row does not follow the added item; it is only set to 0 when
                    // there was none. Refresh draws at once rather than on the next paint.
                    RecreateRows();
                    CalcVScrollBar();
                    if(_currentRowIndex == -1)
                    {
                        SetCurrentRowIndex(0);
                    }
                    if (!_suspendPaint)
                    {
                        this.Refresh();
                    }
                    break;

                // Row structure is not rebuilt, so group rows keep their earlier aggregates until
                // the next rebuild.
                case ListChangedType.ItemChanged:
                    if (!_suspendPaint)
                    {
                        this.Invalidate();
                    }
                    break;

                case ListChangedType.ItemDeleted:
                    RecreateRows();

                    // The view moves up a row. When the bar is visible, changing its Value also
                    // raises VScrollEvent, which sets _rowVisibleFirst from the bar and draws.
                    if (_rowVisibleFirst > 0)
                    {
                        _rowVisibleFirst--;
                    }

                    if (VertScrollBarVisible && _sbVert.Value > 0)
                    {
                        _sbVert.Value -= 1;
                    }

                    // Keeps the current index inside the shorter list; an emptied list gives -1.
                    if (_currentRowIndex >= _cm.Count)
                    {
                        SetCurrentRowIndex(_cm.Count - 1);
                    }

                    if (MultiSelect)
                    {
                        // Indexes after the deleted one shift down and the deleted one drops out.
                        // Example: selected [2, 5, 7] with 5 deleted gives [2, 6].
                        for (int i = _selectedRows.Count - 1; i >= 0; i--)
                        {
                            int idx = _selectedRows[i];
                            if (idx > e.NewIndex)
                            {
                                _selectedRows[i] = idx - 1;
                            }
                            else if (idx == e.NewIndex)
                            {
                                _selectedRows.Remove(idx);
                            }
                        }
                    }
                    CalcVScrollBar();
                    if (!_suspendPaint)
                    {
                        this.Invalidate();
                    }
                    break;

                case ListChangedType.ItemMoved:
                    break;
            }
        }

        private void ResetDataSource()
        {
            // Only the vertical bar is hidden; the horizontal bar keeps its state.
            VertScrollBarVisible = false;
            _cm = null;
            _rows = null;
        }

        private void RecreateDataGrid()
        {
            // Rows are rebuilt before the bars reset to 0; setting a different Value raises the
            // scroll handlers, which draw. The first row becomes current, or none when the list is
            // empty.
            RecreateRows();
            _rowVisibleFirst = 0;
            _sbVert.Value = 0;
            _sbHorz.Value = 0;
            if (_cm == null || _cm.Count == 0 || this.DataSource == null)
            {
                SetCurrentRowIndex(-1);
                return;
            }
            else
            {
                SetCurrentRowIndex(0);
            }
        }
        #endregion

        #region OnMouseWheel
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (VertScrollBarVisible)
            {
                // One row per 120 units of wheel delta; a positive delta, wheel away from the
                // user, lowers the value. Example: -240 moves down 2 rows. Smaller deltas give 0
                // steps, and a result outside the range is ignored rather than clamped.
                int steps = e.Delta / 120;
                int value = _sbVert.Value-steps;
                if (value >= _sbVert.Minimum && value <= _sbVert.Maximum)
                {
                    _sbVert.Value = value;
                }
            }
        }
        #endregion

        #region  GrapUtil

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Do no call base.OnPaintBackground(pevent) or this
            // control will flicker.
        }

        // 通过OnPaint把绘制过的image 贴到控件上
        protected override void OnPaint(PaintEventArgs e)
        {
            // The grid is drawn first, so Paint handlers run over it; the designer border goes on
            // top.
            DrawControl(e.Graphics);
            base.OnPaint(e);
            if (Designing)
            {               
                ControlPaintEx.DrawDesigningBorder(e.Graphics,
                  new Rectangle(0, 0, this.Width, this.Height), this.BackColor, this.ForeColor);

            }
        }

        public virtual void DrawControl(Graphics graphics)
        {
            _render.Render(graphics);
        }

        public Image DrawingBoardImage
        {
            get
            {
                return _render._bitmap;
            }
        }

        public Graphics DrawingBoardGraphics
        {
            get
            {
                return _render._gxBitmap;
            }
        }

        public void DrawControl()
        {
            DrawControl(null);
        }

        /// <summary>
        /// Returns 0 when the header band is hidden, so callers can subtract it unconditionally.
        /// </summary>
        public int GetColumnHeaderHeight()
        {
            if (!ColumnHeadersVisible)
            {
                return 0;
            }

            return _columnHeadersHeight;
        }

        public int GetRowHeaderWidth()
        {
            if (!RowHeadersVisible)
            {
                return 0;
            }

            return _rowHeadersWidth;
        }

        public virtual int GetRowsWidth()
        {
            // Width of the scrollable cell area. Example: Width 400, border 1, row header 35,
            // vertical bar 25 gives 400 - 2 - 35 - 25 = 338.
            int rowsWidth = this.Width - 2 * BorderWidth - GetRowHeaderWidth();
            if (VertScrollBarVisible)
            {
                rowsWidth -= _sbVert.Width;
            }

            return rowsWidth;
        }

        public virtual int GetRowsHeight()
        {
            // Height of the row area. Example: Height 300, border 1, header 30 and no horizontal
            // bar give 268, which holds 13 whole rows of 20 pixels.
            int rowsHeight = Height - 2 * BorderWidth - GetColumnHeaderHeight();
            if (_sbHorz.Visible)
            {
                rowsHeight -= _sbHorz.Height;
            }

            return rowsHeight;
        }
        
        public virtual int GetTotalRowsHeight()
        {
        	// Group rows count as full rows of _rowHeight, since they are part of _rows.
        	return _rows.Count * _rowHeight;
        }
        #endregion

        protected override void OnResize(EventArgs e)
        {         
            // Layout is rebuilt before base.OnResize so Resize handlers see the new scroll bars.
            Rebuild();
            base.OnResize(e);
        }
        public void Rebuild()
        {
            // The bars are placed just inside the border at the right and bottom. A vertical
            // LargeChange of 1 lets Value reach Maximum; the horizontal LargeChange is a page of
            // row-area width.
            _sbVert.Location = new Point(ClientRectangle.Right - _sbVert.Width - BorderWidth, BorderWidth);
            _sbVert.Minimum = 0;
            _sbVert.SmallChange = 1;
            _sbVert.LargeChange = 1;

            _sbHorz.Location = new Point(BorderWidth, ClientRectangle.Bottom - _sbHorz.Height - BorderWidth);
            _sbHorz.SmallChange = 1;
            _sbHorz.LargeChange = GetRowsWidth();
            _sbHorz.Minimum = 0;

            // Both bars are hidden first so the Calc methods take their show branches and size the
            // bars afresh for the new client size.
            VertScrollBarVisible = false;
            _sbHorz.Visible = false;

            CalcRowInfo();
            CalcVScrollBar();
            CalcHScrollBar();
            Invalidate();
        }

        #region OnMouse Xxxx
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // In design mode the mouse only reaches the base class; no drag or hit test runs.
            if (Designing)
            { return; }
            HandleMouseDown(this, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Designing)
            { return; }
            HandleMouseMove(this, e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (Designing)
            { return; }
            // A release ends a click only when no drag step happened; the hit test runs before
            // HandleMouseUp clears isSliding.
            if (!isSliding)
            {
                OnHitTest(e);
            }
            HandleMouseUp(this, e);
        }

        protected virtual void HandleMouseDown(object sender, MouseEventArgs e)
        {
            slideStartPt = new Point(e.X, e.Y);
            isMouseDown = true;
            isSliding = false;
        }

        protected virtual void HandleMouseMove(object sender, MouseEventArgs e)
        {
            if (!isMouseDown)
            {
                return;
            }

            Point currentPt = new Point(e.X, e.Y);
            // Every 16 pixels of vertical drag moves the current row by one, and dragging down
            // selects the previous row. Vertical wins over horizontal, which only applies when the
            // horizontal bar shows. The start point then moves to the pointer, so a single
            // 40-pixel move gives one step.
            int vPosition = currentPt.Y - slideStartPt.Y;
            int hPosition = currentPt.X - slideStartPt.X;
            int gap = 16;

            if (Math.Abs(vPosition) >= gap)
            {
                ScrollVerctical(vPosition > 0);
                slideStartPt.X += hPosition;
                slideStartPt.Y += vPosition;
                isSliding = true;
                return;
            }

            if (_sbHorz.Visible && Math.Abs(hPosition) >= gap)
            {
                ScrollHorizontal(hPosition > 0);
                slideStartPt.X += hPosition;
                slideStartPt.Y += vPosition;
                isSliding = true;
                return;
            }
        }

        protected virtual void HandleMouseUp(object sender, MouseEventArgs e)
        {
            isMouseDown = false;
            isSliding = false;
        }

        protected void ScrollVerctical(bool top)
        {
            if (DataSource == null || _cm == null || _cm.Count == 0)
            {
                return;
            }

            // Goes through the CurrentRowIndex setter so the view scrolls to follow and repaints.
            int newRowIndex = CurrentRowIndex;
            if (top)
            {
                newRowIndex = GetPrevRowIndex();
            }
            else
            {
                newRowIndex = GetNextRowIndex();
            }

            CurrentRowIndex = newRowIndex;
        }

        protected void ScrollHorizontal(bool left)
        {
            if (DataSource == null || _cm == null || _cm.Count == 0)
            {
                return;
            }

            // Step size is a quarter of the average column share of Maximum, at least 1. Example:
            // Maximum 825 with 5 columns gives 41, with values clamped to 0 through 825 / 2 + 1 =
            // 413.
            int scrollValue = _sbHorz.Maximum / (4 * ColumnStyles.Count);
            if (scrollValue == 0)
            {
                scrollValue = 1;
            }
            int newValue = left ? -scrollValue : scrollValue;
            newValue += _sbHorz.Value;

            int maxValue = _sbHorz.Maximum / 2 + 1;
            if (_sbHorz.Minimum > newValue)
            {
                newValue = _sbHorz.Minimum;
            }

            if (maxValue < newValue)
            {
                newValue = maxValue;
            }

            _sbHorz.Value = newValue;
        }

        protected virtual int GetNextRowIndex()
        {
            // At either end the same index comes back, so the setter returns early with no event
            // or repaint.
            if (CurrentRowIndex == _cm.List.Count-1)
            {
                return CurrentRowIndex;
            }
            else
            {
                return CurrentRowIndex + 1;
            }
        }

        protected virtual int GetPrevRowIndex()
        {
            if (CurrentRowIndex == 0)
            {
                return CurrentRowIndex;
            }
            else
            {
                return CurrentRowIndex - 1;
            }
        }

        protected virtual int GetLastRowIndex()
        {
            return _cm.List.Count - 1;
        }

        /// <summary>
        /// Row is a bound-list index here. In multi-select mode a click toggles the row in the
        /// selection; the current row moves, and CellClicked carries the mapping name under the
        /// point, null if none.
        /// </summary>
        protected virtual void OnHitTest(MouseEventArgs e)
        {
            HitTestInfo hitTest = HitTest(e.X, e.Y);
            switch (hitTest.Type)
            {
                case HitTestType.Cell:
                case HitTestType.RowHeader:
                    if (MultiSelect)
                    {
                        if (_selectedRows.Contains(hitTest.Row))
                        {
                            _selectedRows.Remove(hitTest.Row);
                        }
                        else
                        {
                            _selectedRows.Add(hitTest.Row);
                        }
                    }

                    if (hitTest.Row != _currentRowIndex)
                    {
                        SetCurrentRowIndex(hitTest.Row);
                    }

                    if (hitTest.Type == HitTestType.Cell && CellClickedHandler != null)
                    {
                        string mappingName = GetColumnMappingName(e.X, e.Y);
                        DataGridExCellEventArgs eventArgs = new DataGridExCellEventArgs(hitTest.Row, mappingName);
                        CellClickedHandler(this, eventArgs);
                    }
                    this.Invalidate();
                    break;

                case HitTestType.ColumnHeader:
                    // Header clicks raise the event with row -1, and only when a column lies under
                    // the point.
                    if (ColumnHeaderClickedHandler != null)
                    {
                        string mappingName = GetColumnMappingName(e.X, e.Y);
                        if (mappingName != null)
                        {
                            DataGridExCellEventArgs eventArgs = new DataGridExCellEventArgs(-1, mappingName);
                            ColumnHeaderClickedHandler(this, eventArgs);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Inside the header band the result is a column header if x is past the row header, else
        /// nothing. Below it, group rows give None; otherwise the display row becomes its
        /// bound-list Index, and x decides row header, cell or, over the vertical bar, nothing.
        /// </summary>
        public HitTestInfo HitTest(int x, int y)
        {
            int row = -1;
            int col = -1;
            HitTestType type = HitTestType.None;

            int columnHeaderHeight = GetColumnHeaderHeight();
            int rowHeaderWidth = GetRowHeaderWidth();

            if (y < columnHeaderHeight)
            {
                if (x > rowHeaderWidth)
                {
                    type = HitTestType.ColumnHeader;
                    col = GetColumnIndex(x, y);
                }
                return new HitTestInfo(row, col, type);

            }

            row = GetRowIndex(y);
            if (row == -1)
            {
                type = HitTestType.None;
                return new HitTestInfo(row, col, type);
            }
            else
            {
                DataGridExRow rwData = _rows[row];
                if (rwData.IsGrouped)
                {
                    return new HitTestInfo(row, col, HitTestType.None);
                }
                row = rwData.Index;



                if (x > BorderWidth)
                {
                    if (x < rowHeaderWidth)
                    {
                        type = HitTestType.RowHeader;
                    }
                    else
                    {
                        int rightBorder = this.Width - BorderWidth;
                        if (VertScrollBarVisible)
                        {
                            rightBorder -= _sbVert.Width;
                        }

                        if (x > rightBorder)
                        {
                            row = -1;
                        }

                        if (row != -1)
                        {
                            type = HitTestType.Cell;
                            col = GetColumnIndex(x, y);
                        }
                    }
                }

            }

            return new HitTestInfo(row, col, type);
        }

        protected virtual int GetRowIndex(int y)
        {
            if (_cm == null)
            {
                return -1;
            }
            int columnHeaderHeight = GetColumnHeaderHeight() + BorderWidth;
            // Gives a position in _rows, not a bound-list index. Integer division truncates toward
            // zero, so a y within the top border still lands on the first visible row; positions
            // past the end give -1.
            int row = (y - columnHeaderHeight) / _rowHeight;

            row += _rowVisibleFirst;
            if (row >= _rows.Count)
            {
                return -1;
            }
            return row;
        }

        private string GetColumnMappingName(int x, int y)
        {
            int col = GetColumnIndex(x, y);
            return col == -1 ? null : ColumnStyles[col].MappingName;
        }

        // The index in ColumnStyles of the column under the point, or -1.
        private int GetColumnIndex(int x, int y)
        {
            int rowHeader = GetRowHeaderWidth() + BorderWidth;
            // Converts the click to content coordinates using the horizontal scroll value, and to
            // a height within the row, where each line of a multi-line row has its columns. The
            // header shows the first line.
            int position = x - rowHeader + _sbHorz.Value;
            // Example: _rowHeight 44 with lines at 0 and 24, header 30, border 1: y = 105 gives
            // (105 - 31) % 44 = 30, on the second line. With row header 35, x = 120 and scroll 50,
            // position is 120 - 36 + 50 = 134.
            int lineY = y < GetColumnHeaderHeight() ? 0 : (y - GetColumnHeaderHeight() - BorderWidth) % _rowHeight;

            // 每行通过宽度得到相应的属性名,数据是与当前行无关的
            for (int i = 0; i < ColumnStyles.Count; i++)
            {
                // Each column covers a half-open range (Left, Right]. A position on the exact
                // left edge matches the previous column, or nothing at 0.
                Rectangle bounds = ColumnStyles[i]._boundsInRow;
                if (position > bounds.Left && position <= bounds.Right && lineY >= bounds.Top && lineY < bounds.Bottom)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion

        #region API
        /// <summary>
        /// Only the data-change paths check the flag; scroll handlers still draw directly.
        /// </summary>
        public void SuspendPaint()
        {
            _suspendPaint = true;
        }

        public void ResumePaint()
        {          
            _suspendPaint = false;
            // Goes through the Refresh override, so rows are rebuilt first if the list and row
            // counts differ, then everything is painted at once.
            this.Refresh();
        }

        public bool IsRowSelected(int rowIndex)
        {
            // In single-select mode only the current row counts as selected.
            if (MultiSelect)
            {
                return _selectedRows.Contains(rowIndex);
            }
            else
            {
                return rowIndex == CurrentRowIndex;
            }
        }

        /// <summary>
        /// Does nothing unless MultiSelect is on, needs a bound list for the range check, ignores a
        /// row already selected and repaints only when the selection changed.
        /// </summary>
        public void Select(int rowIndex)
        {
            if (!MultiSelect)
            {
                return;
            }
            if (rowIndex < 0 || rowIndex >= _cm.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex", rowIndex.ToString());
            }
            if (!_selectedRows.Contains(rowIndex))
            {
                _selectedRows.Add(rowIndex);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Same rules as Select: ignored outside multi-select mode, range checked against the bound
        /// list, repaint only on change.
        /// </summary>
        public void UnSelect(int rowIndex)
        {
            if (!MultiSelect)
            {
                return;
            }
            if (rowIndex < 0 || rowIndex >= _cm.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex", rowIndex.ToString());
            }
            if (_selectedRows.Contains(rowIndex))
            {
                _selectedRows.Remove(rowIndex);
                this.Invalidate();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The list handler is removed first so the list no longer calls into a disposed
                // control; the bitmap and its Graphics are released together when a bitmap exists.
                _UnHookListChangeHandler();
                if (_render._bitmap != null)
                {
                    _render._bitmap.Dispose();
                    _render._gxBitmap.Dispose();
                }
                _sbHorz.Dispose();
                _sbVert.Dispose();
            }
            base.Dispose(disposing);
        }

        internal void _UnHookListChangeHandler()
        {
            // Mirrors the condition used when subscribing, so the handler is only removed in the
            // mode where it was added.
            if (_cm != null && _cm.List is IBindingList && !IsManualRefresh)
            {
                ((IBindingList)(_cm.List)).ListChanged -= new ListChangedEventHandler(DataListChanged);
            }
        }

        #region DataGridExDesignEx

        ///<summary>Private Member or  ReadOnly</summary>
        private string typeGroup;
        ///<summary>Private Member or  ReadOnly</summary>
        private string typeId;
        ///<summary>Private Member or  ReadOnly</summary>
        private string typeName;
        ///<summary>Private Member or  ReadOnly</summary>
        private bool designing;

        ///<summary>Property or ReadOnly</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TypeGroup { get { return typeGroup; } set { typeGroup = value; } }

        ///<summary>Property or ReadOnly</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TypeId { get { return typeId; } set { typeId = value; } }

        ///<summary>Property or ReadOnly</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TypeName { get { return typeName; } set { typeName = value; } }

        /// <summary>
        /// Gets or sets whether the control need show border that present in designing.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Designing
        {
            get { return designing; }
            // Repaints only when the value changes. When true, mouse handling is skipped and
            // OnPaint draws the designer border.
            set { if (designing == value) { return; } designing = value; this.Invalidate(); }
        }
        
        #endregion

        #region Class HitTestInfo

        /// <summary>
        /// Immutable result of HitTest. For cells and row headers Row is a bound-list index; Column
        /// is an index into ColumnStyles, or -1.
        /// </summary>
        public sealed class HitTestInfo
        {
            #region Dataes

            public static readonly HitTestInfo Nowhere = new HitTestInfo(-1, -1, HitTestType.None);

            #endregion

            #region Constructors

            internal HitTestInfo(int irow, int icol, HitTestType hittype)
            {
                m_irow = irow;
                m_icol = icol;
                m_hittype = hittype;
            }

            #endregion

            #region Members

            internal HitTestType m_hittype;
            internal int m_icol;
            internal int m_irow;

            #endregion

            #region Public Properties

            public int Column
            {
                get
                {
                    return m_icol;
                }
            }

            public int Row
            {
                get
                {
                    return m_irow;
                }
            }

            public HitTestType Type
            {
                get
                {
                    return m_hittype;
                }
            }

            #endregion

        }
        #endregion
        #region Class HitTestType
        /// <summary>
        /// Flag values are powers of two so types can be combined; HitTest here only produces None,
        /// Cell, RowHeader and ColumnHeader.
        /// </summary>
        [Flags]
        public enum HitTestType
        {
            Cell = 1,
            ColumnHeader = 2,
            ColumnResize = 8,
            None = 0,
            RowHeader = 4,
            RowResize = 16
        }
        #endregion
    }
}
