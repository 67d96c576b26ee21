/*
 * A tab strip control: it lays tab headers along one or more sides of its client area, in the
 * order given by Locations, and fits the Child control into the space that is left. OnResize
 * rebuilds an off-screen bitmap and then calls PerformTabLayout, which runs CalcTabLocation and
 * then CalcContentGridBounds. The visible page is the tab range Index..lastIndex, and the
 * next-page button advances that range. Clicks on the control, or on a ButtonGrid child, select a
 * tab and raise SelectedTabChanged. The file also holds the tab item and event types, a flag
 * helper for TabLocation, and a static timer helper for long-click and hold-click repeats.
 */
using Solvelio.Windows.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Solvelio.Design.Serialization;
using System.Drawing;

namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// 选项卡表格
    /// </summary>
    public class TabButtonGrid : UserControl, IDesignType
    {
        #region 静态变量
        /// <summary>
        /// One centered format shared by every instance; PaintTabText uses it to center each tab's
        /// text both ways inside the tab bounds.
        /// </summary>
        private static StringFormat _middleCenterStringFormat;

        static TabButtonGrid()
        {
            _middleCenterStringFormat = new StringFormat();
            _middleCenterStringFormat.Alignment = StringAlignment.Center;
            _middleCenterStringFormat.LineAlignment = StringAlignment.Center;
        }

        #endregion

        #region 静态方法

        #endregion

        #region 成员变量

        /// <summary>
        /// The content control. CalcContentGridBounds sizes it to the area the tab strips leave
        /// free, and OnPaint draws the content border around its bounds.
        /// </summary>
        private Control _child;

        private ImageButton _nextPageButton;
        /// <summary>
        /// A tab's thickness across its side. It is also the amount each used side takes from the
        /// content area, and the size of the square next-page button (TabHeight - 2).
        /// </summary>
        private int _tabHeight = 40;
        private int _tabSpace = 8;
        /// <summary>
        /// A tab is never shorter along its side than this, even when its measured text is
        /// narrower.
        /// </summary>
        private int _minTabWidth = 72;
        private TabItemCollections _tabs = new TabItemCollections();
        /// <summary>
        /// The sides to fill with tabs, in order. A side is used only after the one before it is
        /// full. When all of them are full, the tabs that are left move to a later page.
        /// </summary>
        private List<TabLocation> _locations = new List<TabLocation>();
        /// <summary>
        /// The sides that actually received tabs in the last CalcTabLocation run.
        /// CalcContentGridBounds shrinks the content area only for these.
        /// </summary>
        private List<TabLocation> _usedLocations = new List<TabLocation>();
        /// <summary>
        /// Off-screen buffer the size of the client area, rebuilt in OnResize. _gxGraphics draws
        /// into it and is also used to measure tab text, so layout needs it to exist.
        /// </summary>
        private Bitmap _gxBitmap;
        private Graphics _gxGraphics;
        private TabItem _selectedTab;
        /// <summary>
        /// The content border is this thick. Each used side overlaps the content border by this
        /// amount.
        /// </summary>
        private int _borderWidth = 2;
        private Color _borderColor = SystemColors.ActiveCaption;
        /// <summary>
        /// Gap before the first tab on each side. _farSideMargin is kept free at the far end of the
        /// side.
        /// </summary>
        private int _nearSideMargin = 4;
        private int _farSideMargin = 4;
        /// <summary>
        /// Right edge of the last tab placed by CalcTabLocation, or 0 when no tab was placed.
        /// </summary>
        private int tabRight;
        /// <summary>
        /// The first tab of the current page. Setting it does not lay out again; NextPage sets it
        /// and then calls CalcTabLocation.
        /// </summary>
        private int index;
        /// <summary>
        /// The last tab placed on the current page. Painting and hit tests walk Index..lastIndex,
        /// and NextPage starts the next page right after it.
        /// </summary>
        private int lastIndex;
        private string typeGroup;
        private string typeId;
        private string typeName;
        private bool designing=false;

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public TabButtonGrid()
        {
            // The default layout puts tabs along the top only. The button stays hidden until
            // CalcTabLocation finds a page before or after the current one.
            _locations.Add(TabLocation.Top);
            _nextPageButton = new ImageButton();
            _nextPageButton.Visible = false;
            _nextPageButton.Size = new Size(TabHeight - 2, TabHeight - 2);
            _nextPageButton.Text = "Next";
            _nextPageButton.Parent = this;
            _nextPageButton.Click += new EventHandler(_nextPageButton_Click);
        }

        private void _nextPageButton_Click(object sender, EventArgs e)
        {
            NextPage();
        }

        #endregion

        #region 公开属性

        /// <summary>
        /// 获取或设置下一页按钮
        /// </summary>
        public ImageButton NextPageButton
        {
            get { return _nextPageButton; }
            // Detaches the click handler and parent from the old button before it adopts the new
            // one, so only the current button pages. The new button's size is left unchanged here.
            set
            {
                _nextPageButton.Click -= new EventHandler(_nextPageButton_Click);
                _nextPageButton.Parent = null;
                _nextPageButton = value;
                _nextPageButton.Parent = this;
                _nextPageButton.Click += new EventHandler(_nextPageButton_Click);
            }
        }

        /// <summary>
        /// 当前页第一个选项卡的索引
        /// </summary>
        public int Index
        {
            get { return index; }
            // Stored as is, with no range check and no relayout.
            set { index = value; }
        }

        /// <summary>
        /// 最后一个选项卡的右边界
        /// </summary>
        public int TabRight
        {
            get { return tabRight; }
            set { tabRight = value; }
        }

        /// <summary>
        /// 获取或设置选中的选项卡
        /// </summary>
        public TabItem SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                // Assigning the tab that is already selected does nothing, so SelectedTabChanged
                // fires only on a real change. The event carries the new value, which may be null.
                if (_selectedTab == value)
                    return;
                _selectedTab = value;
                Invalidate();
                if (SelectedTabChangedEventHandler != null)
                    SelectedTabChangedEventHandler(this, new TabButtonGridEventArgs(value));
            }
        }

        /// <summary>
        /// 选项卡最小宽度
        /// </summary>
        public int MinTabWidth
        {
            get { return _minTabWidth; }
            // Like the margins, border and spacing properties, this only stores the value. It
            // takes effect at the next layout, which runs on resize, when Tabs or Child is set, or
            // through a direct CalcTabLocation call.
            set { _minTabWidth = value; }
        }

        /// <summary>
        /// 获取或设置选项卡空间
        /// </summary>
        public int TabSpace
        {
            get { return _tabSpace; }
            set { _tabSpace = value; }
        }

        /// <summary>
        /// 选项卡高度
        /// </summary>
        public int TabHeight
        {
            get { return _tabHeight; }
            set
            {
                // Keeps the next-page button square and 2 px smaller than a tab. Existing tab
                // bounds keep the old height until the next layout.
                _tabHeight = value;
                _nextPageButton.Size = new Size(TabHeight - 2, TabHeight - 2);
            }
        }

        /// <summary>
        /// 获取或设置选项卡的远端边距
        /// </summary>
        public int FarSideMargin
        {
            get { return _farSideMargin; }
            set { _farSideMargin = value; }
        }

        /// <summary>
        /// 获取或设置近端边距
        /// </summary>
        public int NearSideMargin
        {
            get { return _nearSideMargin; }
            set { _nearSideMargin = value; }
        }

        /// <summary>
        /// 获取或设置边框宽度
        /// </summary>
        public int BorderWidth
        {
            get { return _borderWidth; }
            set { _borderWidth = value; }
        }

        /// <summary>
        /// 获取或设置边缘颜色
        /// </summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }
        
        /// <summary>
        /// 位置
        /// </summary>
        public List<TabLocation> Locations
        {
            get { return _locations; }
            set { _locations = value; }
        }

        /// <summary>
        /// 获取或设置集合
        /// </summary>
        public TabItemCollections Tabs
        {
            get { return _tabs; }
            set
            {
                // Only replacing the whole collection triggers a layout. Adding to or removing
                // from the existing list does not.
                _tabs = value;
                PerformTabLayout();
            }
        }

        /// <summary>
        /// 子控件
        /// </summary>
        public Control Child
        {
            get { return _child; }
            set
            {
                _child = value;
                // Makes the child a child control of this one before layout. PerformTabLayout does
                // nothing more until the drawing buffer exists.
                _child.Parent = this;
                PerformTabLayout();
            }
        }

        #endregion

        #region 公开事件
        /// <summary>
        /// Private key for the handler list in Component.Events, so the handler is stored per
        /// instance without a delegate field.
        /// </summary>
        private object eventSelectedTabChangedObj = new object();

        /// <summary>
        /// 选项卡选择更改时触发
        /// </summary>
        public event TabButtonGridEventHandler SelectedTabChanged
        {
            add { Events.AddHandler(eventSelectedTabChangedObj, value); }
            remove { Events.RemoveHandler(eventSelectedTabChangedObj, value); }
        }


        /// <summary>
        /// SelectedTabChanged事件处理程序
        /// </summary>
        internal TabButtonGridEventHandler SelectedTabChangedEventHandler
        {
            // Returns the combined delegate stored under the key, or null when no handler is
            // attached.
            get { return (TabButtonGridEventHandler)Events[eventSelectedTabChangedObj]; }
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 下一页
        /// </summary>
        public void NextPage()
        {
            // If tabs remain after the last one shown, the next page starts right after it.
            // Otherwise paging wraps to the first tab. In both cases the page is laid out again
            // and its first tab is selected.
            if (lastIndex < Tabs.Count - 1)
            {
                Index = lastIndex+1;
                CalcTabLocation();
                SelectedTab = Tabs[Index];
            }
            else
            {
                Index = 0;
                CalcTabLocation();
                SelectedTab = Tabs[Index];
            }
        }

        /// <summary>
        /// 计算选项卡位置
        /// </summary>
        public void CalcTabLocation()
        {
            // locationIndex points into Locations and starts at -1, so the first tab opens the
            // first side. availRectangle shrinks each time a side is left behind.
            int locationIndex = -1;
            _nextPageButton.Visible = false;
            Rectangle availRectangle = ClientRectangle;
            _nextPageButton.Location = new Point(availRectangle.Right - _nextPageButton.Width, availRectangle.Top);
            // The far limit of the current side. Starting at 0 makes the first tab's end exceed
            // it, which forces the first side to be set up.
            int spaceOfNearSideUsed = 0;
            int nearSideLocation = 0;
            TabLocation currentLocation = TabLocation.Top;
            _usedLocations.Clear();
            TabRight = 0;

            // If no tab gets placed (for example, when Locations is empty), lastIndex stays at
            // Index.
            lastIndex = Index;
            for (int index = Index; index < Tabs.Count; index++)
            {
                TabItem tab = Tabs[index];
                TabItem tabNext = null;
                if(index<Tabs.Count-1)
                    tabNext=Tabs[index + 1];

                SizeF size = MeasureTabItemString(tab);
                // MeasureTabItemString already adds 4 px to the text width. The result is then
                // raised to at least MinTabWidth.
                int tabWidth = Math.Max((int)size.Width, MinTabWidth);
                int calculatingWidth = nearSideLocation + tabWidth;
                // Room for the next-page button is reserved whenever another tab follows or this
                // is not the first page.
                if (tabNext != null || Index!=0)
                    calculatingWidth += _nextPageButton.Width;
                // A page after the first always shows the button, so paging can wrap back to the
                // start.
                if (Index != 0)
                    _nextPageButton.Visible = true;
                // Example: a 300x200 client, Top only, TabHeight 40, button width 38, tab width
                // 72. The first tab starts at 4 and the side limit is 296. The second tab ends at
                // 76+72+38=186 and the third at 258, both within the limit. The fourth reaches
                // 220+72+38=330, past 296, so the side is finished and the page ends at tab 2.
                if (calculatingWidth > spaceOfNearSideUsed)
                {
                    // Before it moves to the next side, removes the finished side's strip
                    // (TabHeight) from the area, so later sides do not overlap it.
                    if (locationIndex >= 0)
                    {
                        switch (currentLocation)
                        {
                            case TabLocation.Top:
                                availRectangle = new Rectangle(availRectangle.Left, availRectangle.Top + TabHeight, availRectangle.Width, availRectangle.Height - TabHeight);
                                break;
                            case TabLocation.Right:
                                availRectangle = new Rectangle(availRectangle.Left, availRectangle.Top, availRectangle.Width - TabHeight, availRectangle.Height);
                                 break;
                            case TabLocation.Bottom:
                                availRectangle = new Rectangle(availRectangle.Left, availRectangle.Top, availRectangle.Width, availRectangle.Height - TabHeight);
                                 break;
                            case TabLocation.Left:
                                availRectangle = new Rectangle(availRectangle.Left + TabHeight, availRectangle.Top, availRectangle.Width - TabHeight, availRectangle.Height);
                                break;
                        }
                    }
                    locationIndex++;
                    // No side is left. The button is shown and the loop stops, so the current tab
                    // and those after it wait for the next page.
                    if (locationIndex >= Locations.Count)
                    {
                        _nextPageButton.Visible = true;
                        break;
                    }
                    currentLocation = Locations[locationIndex];
                    // The far end of the side, less its margin: a tab whose end (with the button)
                    // passes it moves on to the next side.
                    if (currentLocation == TabLocation.Top || currentLocation == TabLocation.Bottom)
                    {
                        spaceOfNearSideUsed = availRectangle.Right - FarSideMargin;
                    }
                    else
                    {
                        spaceOfNearSideUsed = availRectangle.Bottom - FarSideMargin;
                    }

                    switch (currentLocation)
                    {
                        case TabLocation.Top:
                            nearSideLocation = availRectangle.Left;
                            break;
                        case TabLocation.Right:
                            nearSideLocation = availRectangle.Top;
                            break;
                        case TabLocation.Bottom:
                            nearSideLocation = availRectangle.Left;
                            break;
                        case TabLocation.Left:
                            nearSideLocation = availRectangle.Top;
                            break;
                    }
                    // Horizontal sides count along x from the area's left edge, and vertical sides
                    // count along y from its top. The near margin is added in both cases.
                    nearSideLocation += NearSideMargin;
                    _usedLocations.Add(currentLocation);
                }
                // Reached only by tabs that are placed. A tab that triggers the break is not
                // recorded here.
                lastIndex = index;
                int textWidth = (int)size.Width;
                int textHeight = TabHeight;
                if (textWidth < _minTabWidth)
                    textWidth = _minTabWidth;
                Rectangle tabItemBounds = GetTabItemBounds(currentLocation, availRectangle, nearSideLocation, textHeight, textWidth);

                tab.TabLocation = currentLocation;
                tab.Bounds = tabItemBounds;

                // Advances along the side by the tab's length. Tabs on one side touch with no gap
                // between them.
                nearSideLocation += textWidth;
                TabRight = tab.Bounds.Right;
            }
            // Sizes the content after the tabs, because it depends on _usedLocations, which the
            // loop just filled.
            CalcContentGridBounds();
        }

        /// <summary>
        /// 获取选项卡边界
        /// </summary>
        /// <param name="location"></param>
        /// <param name="bounds"></param>
        /// <param name="nearSideLocation"></param>
        /// <param name="textHeight"></param>
        /// <param name="textWidth"></param>
        /// <returns></returns>
        private Rectangle GetTabItemBounds(TabLocation location, Rectangle bounds, int nearSideLocation, int textHeight, int textWidth)
        {
            // Returns Rectangle.Empty for a location value that matches none of the four cases.
            Rectangle rect = Rectangle.Empty;
            int x, y;
            switch (location)
            {
                case TabLocation.Top:
                    x = nearSideLocation;
                    y = bounds.Top;
                    rect = new Rectangle(x, y, textWidth, textHeight);
                    break;
                case TabLocation.Bottom:
                    x = nearSideLocation;
                    y = bounds.Bottom - textHeight;
                    rect = new Rectangle(x, y, textWidth, textHeight);
                    break;
                case TabLocation.Left:
                    x = bounds.Left;
                    y = nearSideLocation;
                    // On vertical sides width and height swap: the tab is TabHeight thick across
                    // and textWidth long down the side.
                    rect = new Rectangle(x, y, textHeight, textWidth);
                    break;
                case TabLocation.Right:
                    x = bounds.Right - textHeight;
                    y = nearSideLocation;
                    rect = new Rectangle(x, y, textHeight, textWidth);
                    break;

            }
            return rect;
        }

        /// <summary>
        /// 计算按钮网格界限
        /// </summary>
        private void CalcContentGridBounds()
        {
            // Starts from the whole client area and cuts one strip for each used side. The result
            // is the content rectangle, and the child sits inside its border.
            int left = ClientRectangle.Left,
                top = ClientRectangle.Top,
                right = ClientRectangle.Right,
                bottom = ClientRectangle.Bottom;
            int spaceLeft = 0, spaceTop = 0, spaceRight = 0, spaceBottom = 0;

            foreach (TabLocation loc in _usedLocations)
            {
                switch (loc)
                {
                    case TabLocation.Top:
                        // Cuts BorderWidth less than TabHeight, so the content border lies under
                        // the tab strip's inner edge. TabSpace padding goes to the child's side
                        // opposite the tabs.
                        top += TabHeight - BorderWidth;
                        spaceBottom = TabSpace;
                        break;
                    case TabLocation.Right:
                        right -= TabHeight - BorderWidth;
                        spaceLeft = TabSpace;
                        break;
                    case TabLocation.Bottom:
                        bottom -= TabHeight - BorderWidth;
                        spaceTop = TabSpace;
                        break;
                    case TabLocation.Left:
                        left += TabHeight - BorderWidth;
                        spaceRight = TabSpace;
                        break;
                }
            }

            // A ButtonGrid child gets padding, auto-sized buttons and no border of its own,
            // because this control draws the border. Any other child is only positioned and sized.
            if (_child != null && _child is ButtonGrid)
            {
                ButtonGrid itemGrid = _child as ButtonGrid;
                itemGrid.Location = new Point(left + BorderWidth, top + BorderWidth);
                // Example: a 300x200 client with Top used, TabHeight 40 and BorderWidth 2 gives
                // top=38. The grid goes at (2,40) with size (296,158), and its padding is 2 on
                // every side plus 8 at the bottom.
                itemGrid.Size = new Size(right - left - 2 * BorderWidth, bottom - top - 2 * BorderWidth);
                Padding padding = new Padding(2);
                itemGrid.Padding = new Padding(padding.Left+spaceLeft,padding.Top+ spaceTop,padding.Right + spaceRight, padding.Bottom + spaceBottom);
                itemGrid.CalcButtonAutoSize(false);
                itemGrid.BorderWidth = 0;
                itemGrid.Parent = this;
                // Layout runs again on every resize. Removing the handler before adding it keeps
                // exactly one subscription.
                itemGrid.MouseDown -= new MouseEventHandler(_itemGrid_MouseDown);
                itemGrid.MouseDown += new MouseEventHandler(_itemGrid_MouseDown);
            }
            else
            {
                Child.Location = new Point(left + BorderWidth, top + BorderWidth);
                Child.Size = new Size(right - left - 2 * BorderWidth, bottom - top - 2 * BorderWidth);
            }
        }
        /// <summary>
        /// 按钮按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _itemGrid_MouseDown(object sender, MouseEventArgs e)
        {
            Control grid = (Control)sender;
            // Turns the grid-relative click into this control's coordinates, the space in which
            // tab bounds are stored.
            Point pt = new Point(grid.Left + e.X, grid.Top + e.Y);
            for (int index = Index; index <= lastIndex; index++)
            {
                if (index > Tabs.Count - 1)
                    return;
                TabItem tab = Tabs[index];
                Rectangle bounds = tab.Bounds;
                // Each tab's hit area is stretched TabHeight toward the content. A click on the
                // grid strip next to a tab selects that tab, even though the grid covers that
                // area.
                switch (tab.TabLocation)
                {
                    case TabLocation.Top:
                        bounds.Height += TabHeight;
                        break;
                    case TabLocation.Right:
                        bounds.Offset(-TabHeight, 0);
                        bounds.Width += TabHeight;
                        break;
                    case TabLocation.Bottom:
                        bounds.Offset(0, -TabHeight);
                        bounds.Height += TabHeight;
                        break;
                    case TabLocation.Left:
                        bounds.Width += TabHeight;
                        break;
                }
                if(bounds.Contains(pt))
                {
                    SelectedTab = tab;
                    return;
                }
            }
        }

        /// <summary>
        /// 测量选项卡文本尺寸
        /// </summary>
        /// <param name="tab"></param>
        /// <returns></returns>
        public SizeF MeasureTabItemString(TabItem tab)
        {
            // Measures with the off-screen graphics, so OnResize must have created them first. The
            // 4 px added to the width is a little padding around the text.
            SizeF size = _gxGraphics.MeasureString(tab.Text, tab.Font);
            size.Width += 4;
            return size;
        }

        #endregion

        #region 重写 UserControl 方法
        /// <summary>
        /// 调整大小
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // The off-screen buffer is rebuilt to match the new client size first, because the
            // layout measures the tab texts with it; a zero-sized control gets a 1 px buffer.
            if (_gxGraphics != null)
            {
                _gxGraphics.Dispose();
            }
            if (_gxBitmap != null)
                _gxBitmap.Dispose();
            _gxBitmap = new Bitmap(Math.Max(ClientRectangle.Width, 1), Math.Max(ClientRectangle.Height, 1));
            _gxGraphics = Graphics.FromImage(_gxBitmap);
            PerformTabLayout();
        }

        /// <summary>
        /// Lays the tabs and the child out once a Child is set and the buffer exists. Without a
        /// Child, tabs keep whatever bounds they already have.
        /// </summary>
        private void PerformTabLayout()
        {
            if (Child != null && _gxGraphics != null)
            {
                CalcTabLocation();
                if(Child is ButtonGrid)
                    (Child as ButtonGrid).CacheControlBackground();
            }
            Invalidate();
        }
        /// <summary>
        /// 绘制背景
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        /// <summary>
        /// OnPaint
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = _gxGraphics;
            g.Clear(BackColor);
            // Only the current page is drawn. The count check covers a tab list that shrank after
            // layout, and tabs with empty bounds have not been placed yet.
            for (int index = Index; index <= lastIndex; index++)
            {
                if (index > Tabs.Count - 1)
                    break;
                TabItem tab = Tabs[index];
                if (!tab.Bounds.IsEmpty)
                    OnPaintTab(g, tab);
            }
            // The content border is drawn on the child's bounds, grown by BorderWidth so it lies
            // just outside the child.
            if (_child != null)
            {
                Rectangle r = _child.Bounds;
                r.Inflate(BorderWidth, BorderWidth);
                ControlPaintEx.DrawBorder(g, r, BorderWidth, BorderColor);
            }
            // Drawn last, so its line in the tab's color covers the content border along the
            // selected tab's inner edge and joins the tab to the content.
            if (_selectedTab != null)
            {
                DrawSelectedBorder(g, _selectedTab);
            }
            // The finished buffer is copied in one step. OnPaintBackground is empty because this
            // copy covers the whole client area.
            e.Graphics.DrawImage(_gxBitmap, 0, 0);

            // Drawn straight onto the screen graphics after the copy, so the buffer never holds
            // the design-time frame.
            if (Designing)
            {
                ControlPaintEx.DrawDesigningBorder(e.Graphics, new Rectangle(0, 0, Width, Height), BackColor, ForeColor);
            }
        }

        /// <summary>
        /// 绘制选中时的样式
        /// </summary>
        /// <param name="g"></param>
        private void DrawSelectedBorder(Graphics g, TabItem tab)
        {
            // Frames the tab with the content border's width and color. The switch then picks the
            // tab edge that faces the content.
            ControlPaintEx.DrawBorder(g, tab.Bounds, BorderWidth, BorderColor);
            Point ptStart = Point.Empty, ptEnd = Point.Empty;
            int halfBorder = BorderWidth / 2;

            switch (tab.TabLocation)
            {
                case TabLocation.Top:
                    ptStart = new Point(tab.Bounds.Left + BorderWidth, tab.Bounds.Bottom - halfBorder);
                    ptEnd = new Point(tab.Bounds.Right - BorderWidth, tab.Bounds.Bottom - halfBorder);
                    break;
                case TabLocation.Right:
                    ptStart = new Point(tab.Bounds.Left + halfBorder, tab.Bounds.Top + BorderWidth);
                    ptEnd = new Point(tab.Bounds.Left + halfBorder, tab.Bounds.Bottom - BorderWidth);
                    break;
                case TabLocation.Bottom:
                    ptStart = new Point(tab.Bounds.Left + BorderWidth, tab.Bounds.Top + halfBorder);
                    ptEnd = new Point(tab.Bounds.Right - BorderWidth, tab.Bounds.Top + halfBorder);
                    break;
                case TabLocation.Left:
                    ptStart = new Point(tab.Bounds.Right - halfBorder, tab.Bounds.Top + BorderWidth);
                    ptEnd = new Point(tab.Bounds.Right - halfBorder, tab.Bounds.Bottom - BorderWidth);
                    break;
            }
            // A 4 px line in the tab's own color along that inner edge hides the border there. It
            // runs BorderWidth short of each corner so the sides of the frame stay.
            using (Pen pen = new Pen(tab.BackColor, 4))
            {
                g.DrawLine(pen, ptStart.X, ptStart.Y, ptEnd.X, ptEnd.Y);
            }
        }


        /// <summary>
        /// 绘制选项卡
        /// </summary>
        /// <param name="g"></param>
        /// <param name="tab"></param>
        protected virtual void OnPaintTab(Graphics g, TabItem tab)
        {
            // Fill, then centered text, then a 1 px border one shade darker than the tab's color.
            g.FillRectangle(DrawingElement.GetSolidBrush(tab.BackColor),tab.Bounds);
            PaintTabText(g, tab);
            ControlPaintEx.DrawBorder(g, tab.Bounds, 1, ControlPaintEx.Dark(tab.BackColor));
        }

        /// <summary>
        /// 绘制选项卡文本
        /// </summary>
        /// <param name="g"></param>
        /// <param name="tab"></param>
        protected virtual void PaintTabText(Graphics g, TabItem tab)
        {
            int angle = 0;
            // Text on left and right tabs is turned 90 degrees to run along the side.
            if (tab.TabLocation == TabLocation.Left || tab.TabLocation == TabLocation.Right)
                angle = 90;
            ControlPaintEx.DrawText(g, tab.Text, tab.Font, tab.ForeColor, tab.BackColor, _middleCenterStringFormat, tab.Bounds, angle);
        }


        #endregion
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Tests only tabs on the current page. The first tab whose bounds hold the point
            // becomes selected. A click on the child control does not reach here; the grid handler
            // above covers ButtonGrid children.
            base.OnMouseDown(e);
            Point pt = new Point(e.X, e.Y);
            for (int index = Index; index <= lastIndex; index++)
            {
                if (index > Tabs.Count - 1)
                    return;
                TabItem tab = Tabs[index];
                if (tab.Bounds.Contains(pt))
                {
                    SelectedTab = tab;
                    return;
                }
            }
        }


        #region IDesignType 成员

        /// <summary>
        /// Hidden from the property grid and left out of designer code, so these values are set
        /// only at run time.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TypeGroup
        {
            get
            {
                return typeGroup;
            }
            set
            {
                typeGroup = value;
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TypeId
        {
            get
            {
                return typeId;
            }
            set
            {
                typeId = value;
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TypeName
        {
            get
            {
                return typeName;
            }
            set
            {
                typeName = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Designing
        {
            get
            {
                return designing;
            }
            set
            {
                // Repaints only on a change, to show or hide the design-time frame.
                if (designing == value)
                    return;
                designing = value;
                this.Invalidate();
            }
        }

        #endregion

        /// <summary>
        /// A grid item that also records which side it was last placed on. Layout writes that side,
        /// and painting and hit tests read it.
        /// </summary>
        public class TabItem : ButtonGrid.ButtonGridItem
        {
            private TabLocation _tabLocation = TabLocation.Top;

            /// <summary>
            ///获取或设置此选项卡的位置
            /// </summary>
            public TabLocation TabLocation
            {
                get { return _tabLocation; }
                set { _tabLocation = value; }
            }
        }

        /// <summary>
        /// A plain list of tabs. Changing its contents does not notify the control.
        /// </summary>
        public class TabItemCollections : List<TabItem>
        {
        }
    }

    /// <summary>
    /// 位置助手
    /// </summary>
    public class TabLocationHelper
    {
        public static bool hasTop(TabLocation location)
        {
            // True when location shares any bit with Top, so a combined value can report more than
            // one side.
            return !((location & TabLocation.Top) == 0);
        }
        public static bool hasRight(TabLocation location)
        {
            return !((location & TabLocation.Right) == 0);
        }
        public static bool hasBottom(TabLocation location)
        {
            return !((location & TabLocation.Bottom) == 0);
        }
        public static bool hasLeft(TabLocation location)
        {
            return !((location & TabLocation.Left) == 0);
        }
    }

    public delegate void TabButtonGridEventHandler(object sender, TabButtonGridEventArgs e);

    public class TabButtonGridEventArgs : EventArgs
    {
        /// <summary>
        /// The tab that became selected. It is null when the selection was cleared.
        /// </summary>
        private TabButtonGrid.TabItem hitItem;


        public TabButtonGrid.TabItem HitItem
        {
            get { return hitItem; }
            set { hitItem = value; }
        }

        public TabButtonGridEventArgs(TabButtonGrid.TabItem item)
        {
            hitItem = item;
        }
    }
    
    public class EventHelper
    {
        /// <summary>
        /// Both timers are static and serve one target at a time. Starting either mode replaces the
        /// stored control. These are Windows Forms timers, so ticks arrive on the UI thread.
        /// </summary>
        private static Timer tmrTime, tmrHold;

        private static ILongClick control;

        static EventHelper()
        {
            tmrTime = new Timer();
            // The long-click delay and the first hold delay are both 1 s here. StartHoldClick
            // shortens the first hold delay to 500 ms.
            tmrTime.Interval = 1000;
            tmrTime.Enabled = false;
            tmrTime.Tick += new EventHandler(tmrTime_Tick);


            tmrHold = new Timer();
            tmrHold.Interval = 1000;
            tmrHold.Enabled = false;
            tmrHold.Tick += new EventHandler(tmrHold_Tick);
        }

        public static void Dispose()
        {
            tmrTime.Enabled = false;
            tmrTime.Dispose();
            tmrHold.Enabled = false;
            tmrHold.Dispose();
        }

        private static void tmrHold_Tick(object sender, EventArgs e)
        {
            if (control != null)
            {
                // After the first hold tick, the rate rises to one OnHoldClick every 80 ms until
                // StopClick.
                tmrHold.Interval = 80;
                control.OnHoldClick();
            }
        }

        private static void tmrTime_Tick(object sender, EventArgs e)
        {
            // Disabled before the callback, so a long click fires once per StartLongClick.
            tmrTime.Enabled = false;
            if (control != null)
            {
                control.OnLongClick();
            }
        }

        /// <summary>
        /// Arms the 1 s long-click timer and cancels any hold repeat in progress.
        /// </summary>
        public static void StartLongClick(ILongClick control)
        {
            tmrTime.Enabled = true;
            tmrHold.Enabled = false;
            EventHelper.control = control;
        }
        public static void StartHoldClick(ILongClick control)
        {
            tmrTime.Enabled = false;
            tmrHold.Enabled = true;
            // The first repeat comes after 500 ms. tmrHold_Tick then shortens the interval.
            tmrHold.Interval = 500;
            EventHelper.control = control;
        }

        public static void StopClick()
        {
            tmrTime.Enabled = false;
            tmrHold.Enabled = false;
            // Clearing the target as well makes a pending tick do nothing, even if one arrives
            // after both timers are disabled.
            control = null;
        }
    }
}
