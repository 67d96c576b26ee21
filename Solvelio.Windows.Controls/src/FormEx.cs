/*
 * A borderless base form that keeps every live instance in a static list and shares static state
 * across forms: the active form, the last loaded and deactivated forms, and one overlay form. At
 * load it scales itself and its child controls down when the size set in code is larger than the
 * primary screen. On activation it may show the shared OverlayForm when the form leaves more than
 * 200 px of screen free. All painting goes through DrawControl, optionally into a cached bitmap,
 * and draws the background image, then either a plain border or a dialog header, then raises
 * Paint. It also carries designer type metadata and saves and restores its appearance settings
 * through a PropertyList.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Globalization;

using System.Threading;
using Solvelio.Windows.Drawing;
using Solvelio.Design.Serialization;


namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// 窗体基类，CurrentActiveForm是当前活动的窗体，是一个轻量级的窗体类。
    /// </summary>
    /// <remarks>
    /// FormEx 可以跟随屏幕尺寸进行尺寸、字体等的变化。
    /// </remarks>
    public class FormEx : Form, IDesignType, IProperty, IDrawToImage
    {
        #region Instances static属性

        /// <summary>
        /// Forms are added in the constructor and removed only in Dispose(true), so a form that is
        /// never disposed stays in the list.
        /// </summary>
        static bool showOverlayForm = false;
        static List<FormEx> instances = new List<FormEx>();

        /// <summary>
        /// 获取窗体列表。
        /// </summary>
        public static List<FormEx> Instances
        {
            get { return FormEx.instances; }
            // Replacing the list does not carry existing forms over; only forms constructed
            // afterwards are added to the new list.
            set { FormEx.instances = value; }
        }

        /// <summary>
        /// A free per-form property bag, kept apart from the fixed set that GetProperties and
        /// SetProperties handle.
        /// </summary>
        public PropertyList ExtensionProperties
        {
            get { return extensionProperties; }
            set { extensionProperties = value; }
        }

        #endregion 

        //20060906    
        static FormEx currentActiveForm = null;
        /// <summary>
        /// 确定是否显示背景半透明覆盖窗体。
        /// </summary>
        public static bool IsShowOverlayForm
        {
            get { return showOverlayForm; }
            set
            {
                FormEx.showOverlayForm = value;
                // Turning the overlay off hides it at once; turning it on takes effect only at the
                // next OnActivated.
                if (!showOverlayForm)
                {
                    FormEx.overlayForm.Hide();
                }
            }
        }
        /// <summary>
        /// 获取或设置图片。
        /// </summary>
        [Description("the image of form")]
        [Category("Appearance")]
        public System.Drawing.Image Image
        {
            get { return this.image; }
            set 
            {
                this.image = value;
            }
        }

        /// <summary>
        /// 获取或设置是否锁定窗体。
        /// </summary>
        public bool Locked
        {
            get { return locked; }
            set { locked = value; }
        }
        /// <summary>
        /// 对话框标题字体
        /// </summary>
        public Font TitleFont
        {
            get { return titleFont; }
            set { titleFont = value; this.Invalidate(); }
        }
        /// <summary>
        /// Set it to true to always use Theme style
        /// </summary>
        [Description("true, use theme style; otherwise, false.")]
        [Category("Appearance")]
        public bool UseThemeStyle
        {
            get { return useThemeStyle; }
            set { useThemeStyle = value; }
        }

        #region ShowDialogBorder 属性

        private bool showDialogBorder;
        private int borderWidth;
        private bool locked;
        private System.Drawing.Image image;

        /// <summary>
        /// 确定窗体是否是对话框样式。
        /// </summary>
        [Category("Appearance")]
        public bool ShowDialogBorder
        {
            get { return showDialogBorder; }
            set
            {
                showDialogBorder = value;
                this.Invalidate();
            }
        }


        [Category("Appearance")]
        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; this.Invalidate(); }
        }

        [Category("Appearance")]
        public Color BorderColor
        {
            get { return this.borderColor; }
            set { this.borderColor = value; this.Invalidate(); }
        }

        [Category("Appearance")]
        public Color HeaderColor
        {
            get { return this._headercolor; }
            set { this._headercolor = value; this.Invalidate(); }
        }
        #endregion 

        /// <summary>
        /// 表示触发负载事件。
        /// </summary>
        public static event EventHandler GlobalLoad;
        /// <summary>
        /// 表示触发关闭事件。
        /// </summary>
        public static event EventHandler GlobalClosing;

        /// <summary>
        /// These hidden Size and ClientSize setters record the requested size in settedSize for
        /// ScaleForm. A Size set through a Form-typed reference skips the hidden property and is
        /// not recorded. ClientSize set that way still reaches SetClientSizeCore below.
        /// </summary>
        public new Size ClientSize
        {
            get { return base.ClientSize; }
            set { base.ClientSize = value; settedSize = value; }
        }

        public new Size Size
        {
            get { return base.Size; }
            set { base.Size = value; settedSize = value; }
        }

        protected override void SetClientSizeCore(int x, int y)
        {
            base.SetClientSizeCore(x, y);
            this.settedSize = new Size(x, y);
        }

        static FormEx()
        {
            // Static field initializers, including the null assignment below, run before this
            // body, so overlayForm ends up holding this single shared instance.
            overlayForm = new OverlayForm();
        }
        // keep instance to paint background.
        static OverlayForm overlayForm = null;

        /// <summary>
        /// The size last asked for by code or the designer; ScaleForm compares it with the screen
        /// and then overwrites it with the scaled size.
        /// </summary>
        private Size settedSize;

        private static DateTime lastUserOperateTime = DateTime.Now;
        private static Form lastLoadForm = null;
        private static Form lastDeactivateForm = null;
        private static Form overLayFormOwner = null;
        private PropertyList extensionProperties = new PropertyList();

        /// <summary>
        /// 构造一个窗体对象。
        /// </summary>
        public FormEx()
        {
            // Without system chrome, the caption and border come entirely from DrawControl.
            this.FormBorderStyle = FormBorderStyle.None;
            instances.Add(this);
        }

        /// <summary>
        /// Defaults to en-US whatever the machine's culture is; the value is only stored here.
        /// </summary>
        private static CultureInfo currentCulture = new CultureInfo("en-US");
        /// <summary>
        /// 获取或设置当前的区域信息。
        /// </summary>
        public static CultureInfo CurrentCulture
        {
            get { return currentCulture; }
            set
            {
                currentCulture = value;
            }
        }

        /// <summary>
        /// 获取或设置当前活动的窗体。
        /// </summary>
        public static FormEx CurrentActiveForm
        {
            get { return currentActiveForm; }
            set { currentActiveForm = value; }
        }

        /// <summary>
        /// 当窗口加载后触发。
        /// </summary>
        /// <param name="e">事件参数。</param>
        protected override void OnLoad(EventArgs e)
        {
            // GlobalLoad runs before scaling and before base.OnLoad raises Load, so global
            // subscribers see the unscaled form ahead of the form's own Load handlers.
            if (GlobalLoad != null)
            {
                GlobalLoad(this, e);
            }
            ScaleForm();
            base.OnLoad(e);
            lastLoadForm = this;

        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (GlobalClosing != null)
            {
                // The same CancelEventArgs is passed on, so a global subscriber can set Cancel
                // before the form's own Closing handlers run.
                GlobalClosing(this, e);
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// 当窗口关闭后触发。
        /// </summary>
        /// <param name="e">事件参数。</param>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The shared overlay is hidden whenever any FormEx closes, whichever form showed it.
            overlayForm.Hide();
        }
        /// <summary>
        /// 当窗口失去焦点后触发。
        /// </summary>
        /// <param name="e">事件参数。</param>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            lastDeactivateForm = this;
        }

        /// <summary>
        /// 当窗口获得焦点后触发。
        /// </summary>
        /// <param name="e">事件参数。</param>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (FormEx.IsShowOverlayForm)
            {
                // The overlay is used only when the form leaves more than 200 px free in either
                // direction. Example: on a 1920x1080 screen, a 1800x1000 form leaves 120 and 80
                // px, so no overlay is shown.
                if ((Screen.PrimaryScreen.Bounds.Height - this.Height > 200
                    || Screen.PrimaryScreen.Bounds.Width - this.Width > 200))
                {
                    // Nothing is done when this form is already the active form, owns the overlay,
                    // and the overlay is visible. Show is requested only if the active form or the
                    // owner changed; otherwise the overlay is just redrawn.
                    if (currentActiveForm != this || !overlayForm.Visible ||
                        overLayFormOwner != this)
                    {
                        ShowOverlayForm(currentActiveForm != this || overLayFormOwner != this);
                    }
                }
            }
            // Updated last, so the checks above compare against the form that was active before
            // this one.
            currentActiveForm = this;
        }

        #region 标题相关的 属性
        /// <summary>
        /// Title position for the SolvelioX dialog style; ScaleFont moves titleY to 6 when the form
        /// itself is scaled.
        /// </summary>
        int titleX = 10;

        int titleY = 10;


        #endregion


        /// <summary>
        /// Copied from the static switch at construction, so changing ENABLE_CACHE later affects
        /// only forms created afterwards.
        /// </summary>
        protected bool enableCache = FormEx.ENABLE_CACHE;
        Color _headercolor = Color.FromArgb(88, 119, 178);
        private Color borderColor = SystemColors.ActiveCaption;

        private bool useThemeStyle = true;
        private Font titleFont = new Font("Arial", 28, FontStyle.Regular);

        public static bool ENABLE_CACHE = false;

        /// <summary>
        /// 按屏幕尺寸缩放窗体。
        /// </summary>
        public virtual void ScaleForm()
        {
            int currentScreenWidth = Screen.PrimaryScreen.Bounds.Width;
            int currentScreenHeight = Screen.PrimaryScreen.Bounds.Height;
            int designWidth = this.settedSize.Width;

            int designHeight = this.settedSize.Height;

            // Scaling happens only when a set dimension reaches at least screen size + 10. A form
            // whose size was never set has zeros here and returns.
            if (designWidth < currentScreenWidth + 10
                && designHeight < currentScreenHeight + 10)
            {
                return;
            }


            // Factors are capped at 1, so forms are only ever shrunk. Example: a 2000x1000 design
            // on a 1920x1080 screen gives factorX 0.96, while factorY 1.08 is capped to 1.
            decimal factorX = currentScreenWidth * 1.00m / designWidth;

            decimal factorY = currentScreenHeight * 1.00m / designHeight;


            if (factorX > 1)
            {
                factorX = 1;
            }
            if (factorY > 1)
            {
                factorY = 1;
            }
            // When the real size no longer matches the set size, the form is made screen-sized and
            // only its children are scaled. Otherwise ScaleControlEx scales the form itself and
            // recurses into its children.
            if (designWidth != this.Width || designHeight != this.Height)
            {
                this.Size = new Size(currentScreenWidth, currentScreenHeight);

                foreach (Control c in this.Controls)
                {
                    this.ScaleControlEx(c, factorX, factorY);
                }
            }
            else
            {
                this.ScaleControlEx(this, factorX, factorY);
            }
            // Recording the scaled size means a later call compares against it rather than the
            // original design size.
            this.settedSize = this.Size;
        }

        /// <summary>
        /// Lower bound for scaled fonts in ScaleFont.
        /// </summary>
        int minFontSize = 9;
        /// <summary>
        /// 201201 当Control存在父子关系时，需要先行处理父Control，以免重叠。
        /// </summary>
        protected virtual void ScaleControlEx(Control control, decimal factorX, decimal factorY)
        {
            //记录大小和位置。
            Size s = control.Size;

            // The original size and location are captured first because the branches below change
            // Left or Top before computing the width or height from the old right or bottom
            // margin.
            Point p = control.Location;


            // Three horizontal cases. Without a Right anchor, left and width are scaled. With
            // Right but not Left, the right margin is scaled and the control keeps that distance
            // from the parent's edge. With both anchors, left and the right margin are scaled and
            // the width fills the gap. Example with both anchors: parent width 1000, left 100,
            // width 300, factor 0.5 gives left 50, right margin 300 and width 650.
            if ((control.Anchor & AnchorStyles.Right) != AnchorStyles.Right)
            {
                //Down Left
                control.Width = (int)(control.Width * factorX);
                control.Left = (int)(control.Left * factorX);
            }
            else if ((control.Anchor & AnchorStyles.Left) != AnchorStyles.Left)
            {
                //Up Right
                control.Width = (int)(control.Width * factorX);
                control.Left = control.Parent.Width - (int)((control.Parent.Width
                    - (p.X + s.Width)) * factorX) - control.Width;

            }
            else
            {
                //up left, resize.
                control.Left = (int)(control.Left * factorX);
                control.Width = control.Parent.Width - (int)((control.Parent.Width
                    - (p.X + s.Width)) * factorX) - control.Left;

            }


            // The vertical cases mirror the horizontal ones, using the Top and Bottom anchors and
            // factorY.
            if ((control.Anchor & AnchorStyles.Bottom) != AnchorStyles.Bottom)
            {
                //up
                control.Height = (int)(control.Height * factorY);
                control.Top = (int)(control.Top * factorY);
            }
            else if ((control.Anchor & AnchorStyles.Top) != AnchorStyles.Top)
            {
                control.Height = (int)(control.Height * factorY);
                control.Top = control.Parent.Height - (int)((control.Parent.Height
                    - (p.Y + s.Height)) * factorY) - control.Height;

            }
            else
            {
                control.Top = (int)(control.Top * factorY);
                control.Height = control.Parent.Height - (int)((control.Parent.Height
                    - (p.Y + s.Height)) * factorY) - control.Top;

            }

            // Minimums apply after scaling: CheckBoxEx keeps at least its default box height plus
            // 4, other controls have no height floor, and every control keeps a width of at least
            // 18.
            if (control.Height < GetMinHeight(control))
            {
                control.Height = GetMinHeight(control);
            }
            if (control.Width < GetMinWidth(control))
            {
                control.Width = GetMinWidth(control);
            }
            //Font
            ScaleFont(control, factorX, factorY);
            // Children of a TextBoxEx are not scaled.
            if (control is TextBoxEx)
            {
                return;
            }
            // Recursing after the control itself is resized lets each child's margin formulas use
            // its parent's already-scaled size.
            foreach (Control subControl in control.Controls)
            {

                ScaleControlEx(subControl, factorX, factorY);
            }


        }

        /// <summary>
        /// 获得最小的高度限制。
        /// </summary>
        protected virtual int GetMinHeight(Control control)
        {
            int h = 0;
            if (control is CheckBoxEx)
            {
                h = CheckBoxEx.GetDefaultBoxSize().Height + 4;
            }
            return h;
        }

        /// <summary>
        /// 获得最小的宽度限制。
        /// </summary>
        protected virtual int GetMinWidth(Control control)
        {
            return 18;
        }
        /// <summary>
        /// 按比例修改控件字体
        /// </summary>
        /// <param name="control">将改变字体的控件</param>
        protected virtual void ScaleFont(Control control, decimal factorX, decimal factorY)
        {
            if (control is FormEx)
            {
                // The form itself gets a fixed 24 pt font whatever the factor, and panels keep
                // theirs.
                control.Font = new Font(control.Font.Name, 24f, FontStyle.Regular);
                titleY = 6;
                return;
            }
            if (control is Panel)
            {
                return;
            }

            try
            {
                // Only factorY sets the font size, with the result truncated to an int. Fonts
                // shrinking from above 14 pt to below 14 pt are made bold, and no font goes below
                // minFontSize. Example: 16 pt at 0.8 becomes 12 pt bold; 10 pt at 0.8 becomes 8,
                // raised to 9.
                int targetSize = (int)((decimal)control.Font.Size * factorY);
                FontStyle style = control.Font.Style;
                if (control.Font.Size > 14 && targetSize < 14
                    && (control.Font.Style & FontStyle.Bold) != FontStyle.Bold)
                {
                    style = style | FontStyle.Bold;
                }
                if (targetSize < this.minFontSize)
                {
                    targetSize = this.minFontSize;
                }
                control.Font = new Font(control.Font.Name, targetSize, style);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 当窗体被激活的时候，显示背影半透明窗口。调用这个函数来显示背影半透明窗口。
        /// </summary>
        /// <param name="invokeShow">调用Show显示窗口</param>
        /// <remarks>
        /// 如果错过Load事件，需要需要Overlay，可以今调用这个函数。
        /// </remarks>
        protected virtual void ShowOverlayForm(bool invokeShow)
        {
            if (!IsShowOverlayForm)
            {
                return;
            }
            if (Screen.PrimaryScreen.Bounds.Height - this.Height > 200
                || Screen.PrimaryScreen.Bounds.Width - this.Width > 200)
            {
                // Pending window messages, including outstanding paints, are processed before the
                // overlay prepares its background.
                Application.DoEvents();

                overlayForm.PrepareBackground();

                // Invalidate followed by Update repaints the overlay immediately, whether or not
                // it is shown.
                overlayForm.Invalidate();
                overlayForm.Update();
                if (invokeShow)
                {
                    // Ownership is recorded only when this form actually shows the overlay, which
                    // OnActivated checks later.
                    overLayFormOwner = this;
                    overlayForm.Show();
                }
            }
        }
        /// <summary>
        /// 使内容都放在一起，减少刷新。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        bool isPainting = false;

        /// <summary>
        /// 当窗口绘画时触发
        /// </summary>
        /// <param name="e">绘图参数</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // A paint re-entered on the UI thread is left to the one already drawing.
            if (isPainting)
            {
                return;
            }
            isPainting = true;
            // The flag is reset in finally, so an exception while drawing does not block every
            // later paint.
            try
            {
                DrawControl(e.Graphics);
            }
            finally
            {
                isPainting = false;
            }
        }
        /// <summary>
        /// 自定义绘画Background
        /// </summary>
        /// <param name="graphics"></param>
        protected virtual void DrawBackground(Graphics graphics)
        {
            graphics.Clear(this.BackColor);

            if (this.image != null)
            {
                // The image is stretched from its full source size over the whole form size, not
                // only the client area.
                Rectangle targetRect = new Rectangle(0, 0, this.Width, this.Height); 
                Rectangle srcRect = new Rectangle(0,0,image.Width,image.Height);  
                graphics.DrawImage(this.image, targetRect, srcRect, GraphicsUnit.Pixel);
            } 
        }

        Image imagePaint;
        /// <summary>
        /// Cache image for paint dialog background and border.
        /// </summary>
        public Image DrawingBoardImage
        {
            get { return imagePaint; }
        }

        /// <summary>
        /// In cached mode this holds a Graphics on the cached bitmap. Otherwise it holds whatever
        /// Graphics the last DrawControl call received.
        /// </summary>
        Graphics gxPaint;
        public Graphics DrawingBoardGraphics
        {
            get { return gxPaint; }
        }

        public void DrawControl()
        {
            // In cached mode this redraws the bitmap without copying it anywhere, because the
            // target passed in is the cache's own Graphics.
            DrawControl(DrawingBoardGraphics);
        }

        public void DrawControl(Graphics graphics)
        {
            if (enableCache)
            {
                // The bitmap is rebuilt only when the form's size changes, and the old Graphics
                // and bitmap are disposed first.
                if (imagePaint == null || imagePaint.Size != this.Size)
                {
                    if (gxPaint != null)
                    {
                        gxPaint.Dispose();
                    }
                    if (imagePaint != null)
                    {
                        imagePaint.Dispose();
                    }
                    imagePaint = new Bitmap(this.Width, this.Height);
                    gxPaint = Graphics.FromImage(imagePaint);
                }

            }
            else
            {
                gxPaint = graphics;
            }

            if (!showDialogBorder)
            {
                DrawBackground(gxPaint);
                ControlPaintEx.DrawBorder(gxPaint, this.ClientRectangle, borderWidth, borderColor);
            }
            else
            {
                Graphics g = gxPaint;

                DrawBackground(g);

                // The SolvelioX style draws the title with TitleFont at titleX and titleY. Other
                // styles use HeaderColor and fixed white 10 pt Tahoma bold at (10, 5).
                if (VisualStyleManager.VisualStyle == VisualStyle.SolvelioX)
                {
                    ControlPaintEx.DrawDialogBorder(g, 
                        this.Text,this.BackColor, this.ForeColor, 
                        TitleFont, 
                        this.ClientRectangle,titleX, titleY);
                }
                else
                {
                    ControlPaintEx.DrawDialogBorder(g, this.HeaderColor, this.BackColor, this.ClientRectangle);

                    Font f = new Font("Tahoma", 10f, FontStyle.Bold);
                    using (Brush brush = new SolidBrush(Color.White))
                    {
                        g.DrawString(this.Text, f, brush, 10, 5);
                    }
                    f.Dispose();
                }

            }
            // base.OnPaint raises the form's Paint event on the same surface, after the background
            // and border are drawn.
            base.OnPaint(new PaintEventArgs(gxPaint, this.ClientRectangle));

            // The bitmap is copied to the target only in cached mode; otherwise everything was
            // already drawn directly on the target.
            if (graphics != null && graphics != gxPaint)
            {
                graphics.DrawImage(imagePaint, this.ClientRectangle, new Rectangle(0, 0, imagePaint.Width, imagePaint.Height), GraphicsUnit.Pixel);
            }

        }
        /// <summary>
        /// 释放资源，这里主要是为了释放资源缓存。
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The cache and the instance-list entry are released only on an explicit Dispose, not
            // on finalization.
            if (disposing)
            {
                if (gxPaint != null)
                {
                    gxPaint.Dispose();
                }
                if (imagePaint != null)
                {
                    imagePaint.Dispose();
                }
                FormEx.instances.Remove(this);
            }
            base.Dispose(disposing);
        }

        #region 圆角矩形

        /// <summary>
        /// 获取圆角矩形的路径
        /// </summary>
        /// <param name="r">矩形大小</param>
        /// <param name="radius">圆角半径</param>
        /// <param name="corners">圆角位置</param>
        /// <returns>返回圆角矩形的路径</returns>
        public GraphicsPath RoundRectangle(Rectangle r, int radius, FormEx.Corners corners)
        {
            GraphicsPath path = new GraphicsPath();

            // Each flagged corner is drawn as an arc with a bounding square of side 2*radius. Its
            // two adjoining edges are shortened by that diameter, and unflagged corners stay
            // square. Example: radius 5 with NorthWest only starts the top edge at Left+10 and
            // adds one arc at the top left. The caller owns and must dispose the returned path.
            int diameter = radius * 2;

            int northWestArc = (corners & FormEx.Corners.NorthWest) == FormEx.Corners.NorthWest ? diameter : 0;
            int northEastArc = (corners & FormEx.Corners.NorthEast) == FormEx.Corners.NorthEast ? diameter : 0;
            int southEastArc = (corners & FormEx.Corners.SouthEast) == FormEx.Corners.SouthEast ? diameter : 0;
            int southWestArc = (corners & FormEx.Corners.SouthWest) == FormEx.Corners.SouthWest ? diameter : 0;

            path.AddLine(r.Left + northWestArc, r.Top, r.Right - northEastArc, r.Top);

            if (northEastArc > 0)
            {
                path.AddArc(Rectangle.FromLTRB(r.Right - northEastArc, r.Top, r.Right, r.Top + northEastArc), -90, 90);
            }

            path.AddLine(r.Right, r.Top + northEastArc, r.Right, r.Bottom - southEastArc);

            if (southEastArc > 0)
            {
                path.AddArc(Rectangle.FromLTRB(r.Right - southEastArc, r.Bottom - southEastArc, r.Right, r.Bottom), 0, 90);
            }

            path.AddLine(r.Right - southEastArc, r.Bottom, r.Left + southWestArc, r.Bottom);

            if (southWestArc > 0)
            {
                path.AddArc(Rectangle.FromLTRB(r.Left, r.Bottom - southWestArc, r.Left + southWestArc, r.Bottom), 90, 90);
            }
            path.AddLine(r.Left, r.Bottom - southWestArc, r.Left, r.Top + northWestArc);

            if (northWestArc > 0)
            {
                path.AddArc(Rectangle.FromLTRB(r.Left, r.Top, r.Left + northWestArc, r.Top + northWestArc), 180, 90);
            }

            path.CloseFigure();

            return path;
        }


        /// <summary>
        /// 指定圆角的位置
        /// </summary>
        public enum Corners
        {
            /// <summary>
            /// Each corner is a separate bit, so corners combine with | and are tested with &amp;;
            /// None gives a plain rectangle.
            /// </summary>
            None = 0,
            NorthWest = 2,
            NorthEast = 4,
            SouthEast = 8,
            SouthWest = 16,
            All = NorthWest | NorthEast | SouthEast | SouthWest,
            North = NorthWest | NorthEast,
            South = SouthEast | SouthWest,
            East = NorthEast | SouthEast,
            West = NorthWest | SouthWest,
        }

        #endregion


        #region IDesignType Members
        private string typeGroup;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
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
        private string typeId;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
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
        private string typeName;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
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

        private bool designing;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Designing
        {
            get
            {
                return designing;
            }
            set
            {
                designing = value;
            }
        }
        #endregion
        #region IProperty Members


        public PropertyList GetProperties()
        {
            // Takes a snapshot of six appearance settings. Colors are wrapped in SerializerColor
            // and the image is stored as a string through DesignSerializeHelper.
            PropertyList properties = new PropertyList();
            properties.Add(new Property("BorderWidth", this.BorderWidth));
            properties.Add(new Property("BorderColor", new SerializerColor(this.BorderColor)));
            properties.Add(new Property("HeaderColor", new SerializerColor(this.HeaderColor)));
            properties.Add(new Property("ShowDialogBorder", this.ShowDialogBorder));
            properties.Add(new Property("Image", DesignSerializeHelper.ImageToString(this.Image)));
            properties.Add(new Property("UseThemeStyle", this.UseThemeStyle));
            return properties;
        }

        public void SetProperties(PropertyList properties)
        {

            // Each key is read with the current value as the default, so missing entries keep the
            // present settings. BorderWidth and UseThemeStyle are cast directly and need the
            // stored types, while ShowDialogBorder goes through Convert and also accepts text such
            // as "True". The setters invalidate, so restoring triggers a repaint.
            this.BorderWidth = (int)properties.GetValue("BorderWidth", this.BorderWidth);
            this.BorderColor = ((SerializerColor)properties.GetValue("BorderColor", new SerializerColor(this.BorderColor))).ToColor();
            this.HeaderColor = ((SerializerColor)properties.GetValue("HeaderColor", new SerializerColor(this.HeaderColor))).ToColor();
            this.ShowDialogBorder = Convert.ToBoolean(properties.GetValue("ShowDialogBorder", this.ShowDialogBorder));
            string imageString = (string)properties.GetValue("Image", string.Empty);
            this.Image = DesignSerializeHelper.StringToImage(imageString);
            this.UseThemeStyle = (bool)properties.GetValue("UseThemeStyle", this.UseThemeStyle);
        }

        #endregion
    }
}
