/*
 * Draws a check box, or a slider switch when ViewMode is Slider, into an offscreen bitmap and then
 * copies that bitmap to the screen in one step. OnResize creates the bitmap and its Graphics, and
 * OnPaint draws into them the background, then the box or slider, then the text. Two fields hold
 * the check state, bChecked and checkState, and the Checked and CheckState setters keep them in
 * step. Setting either property raises CheckStateChanged through OnCheckStateChanged. When
 * AutoCheck is on, a mouse press toggles both fields directly and marks the event as pending, and
 * the next mouse release raises it.
 */
using System;
using System.Runtime.CompilerServices;
using Solvelio.Windows.Drawing;
using System.Windows.Forms;
using System.Drawing;
using Solvelio.Design.Serialization;
using System.ComponentModel;

namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// Check box drawn entirely by the control into an offscreen bitmap, shown either as a box or
    /// as a slider switch depending on ViewMode.
    /// </summary>
    [System.ComponentModel.DefaultEvent("CheckStateChanged")]
    [System.ComponentModel.Designer(typeof(System.Windows.Forms.Design.ControlDesigner))]
    [System.ComponentModel.DefaultProperty("Text")]
    public class CheckBoxEx : Control, IDesignType
    {
        /// <summary>
        /// Raised from OnCheckStateChanged, which runs from the CheckState setter (and so also from
        /// Checked) and from OnMouseUp after a press that toggled the state.
        /// </summary>
        public event EventHandler CheckStateChanged;
        /// <summary>
        /// Raised by OnGotFocus and OnLostFocus below; subscribers reach these through a CheckBoxEx
        /// reference.
        /// </summary>
        public event EventHandler GotFocus;
        public event EventHandler LostFocus;

        public CheckBoxEx()
        {
            Padding = new Padding(4);
            bChecked = false;
            foreColor = SystemColors.ControlText;
            // Empty makes the BackColor getter follow the parent's color.
            backColor = Color.Empty;

            // Built from ForeColor so the ForeColor setter always has a brush and a pen to
            // dispose.
            textBrush = new SolidBrush(ForeColor);
            forePen = new Pen(ForeColor);

            // Unchecked pairs with bChecked false, so the two state fields start in step.
            checkState = CheckState.Unchecked;
            autoCheck = true;
            raiseEvent = false;
            Font = new Font("Tahoma", 9, FontStyle.Regular);
            // Width 100 with Height still 0 gives OnResize a zero height, so it skips the buffer;
            // setting Height to 28 next creates the 100x28 bitmap that OnPaint needs.
            Width = 100;
            Height = 28;
        }

        /// <summary>
        /// Changing the mode also changes the default BoxSize, because the BoxSize getter switches
        /// on ViewMode.
        /// </summary>
        public CheckBoxViewMode ViewMode
        {
            get
            {
                return viewMode;
            }
            set
            {
                viewMode = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("padding of control.")]
        public new Padding Padding
        {
            get
            {
                return base.Padding;
            }
            set
            {
                base.Padding = value;
            }
        }

        public Color SliderColor
        {
            get
            {
                return sliderColor;
            }
            set
            {
                sliderColor = value;
                Invalidate();
            }
        }

        public Color CheckedColor
        {
            get
            {
                return checkedColor;
            }
            set
            {
                checkedColor = value;
                Invalidate();
            }
        }

        public Size BoxSize
        {
            get
            {
                // Works on a local copy, so the defaulting and clamping below never overwrite the
                // stored field.
                Size boxSize = this.boxSize;
                // An empty stored size means "use the default": 18x18 or 48x18 on a primary screen
                // 600 pixels high or less, else 24x24 or 60x24.
                if (this.boxSize.IsEmpty)
                {
                    switch (ViewMode)
                    {
                        case CheckBoxViewMode.CheckBox:
                            {
                                var bounds = Screen.PrimaryScreen.Bounds;
                                if (bounds.Height <= 600)
                                {
                                    boxSize = DEFAULT_CHECKBOX_SIZE_800X600;
                                }
                                else
                                {
                                    boxSize = DEFAULT_CHECKBOX_SIZE;
                                }
                            }
                            break;
                        case CheckBoxViewMode.Slider:
                            {
                                var bounds = Screen.PrimaryScreen.Bounds;
                                if (bounds.Height <= 600)
                                {
                                    boxSize = DEFAULT_SLIDERBOX_SIZE_800X600;
                                }
                                else
                                {
                                    boxSize = DEFAULT_SLIDERBOX_SIZE;
                                }
                            }
                            break;

                    }
                }

                // Keeps the box within the control height less 4 pixels; e.g. Height 20 turns a
                // 60x24 slider into a 16x16 square.
                if (this.Height - 4 < boxSize.Height)
                {
                    boxSize = new Size(Height - 4, Height - 4);
                }
                return boxSize;
            }
            set
            {
                // Assigning Size.Empty goes back to the screen-based defaults; no other value is
                // checked.
                boxSize = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The check-box defaults are shared with GetDefaultBoxSize; the slider defaults are read
        /// only by BoxSize.
        /// </summary>
        internal static Size DEFAULT_CHECKBOX_SIZE = new Size(24, 24);
        private static Size DEFAULT_SLIDERBOX_SIZE = new Size(60, 24);

        internal static Size DEFAULT_CHECKBOX_SIZE_800X600 = new Size(18, 18);
        private static Size DEFAULT_SLIDERBOX_SIZE_800X600 = new Size(48, 18);

        /// <summary>
        /// Text color while disabled; the slider border switches to Color.Gray directly instead.
        /// </summary>
        private static Color UnEnabledColor = Color.Gray;

        /// <summary>
        /// Returns only the check-box default, with no regard to ViewMode or to the control-height
        /// clamp in BoxSize; e.g. a primary screen 768 pixels high gives 24x24.
        /// </summary>
        public static Size GetDefaultBoxSize()
        {
            var bounds = Screen.PrimaryScreen.Bounds;
            if (bounds.Height <= 600)
            {
                return DEFAULT_CHECKBOX_SIZE_800X600;
            }
            else
            {
                return DEFAULT_CHECKBOX_SIZE;
            }
        }

        /// <summary>
        /// Used as the border width in ControlPaintEx.DrawBorder and as the separator pen width;
        /// half of it offsets the separator line beside the slider.
        /// </summary>
        public int BoxBorder
        {
            get
            {
                return boxBorder;
            }
            set
            {
                boxBorder = value;
                Invalidate();
            }
        }

        public override Color ForeColor
        {
            get
            {
                return foreColor;
            }
            set
            {
                // Brush and pen are rebuilt only on a real change, and the old ones released.
                if (foreColor != value)
                {
                    foreColor = value;
                    textBrush.Dispose();
                    forePen.Dispose();
                    textBrush = new SolidBrush(foreColor);
                    forePen = new Pen(foreColor);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// When false, mouse presses neither toggle nor raise CheckStateChanged, but code can still
        /// set Checked or CheckState.
        /// </summary>
        public bool AutoCheck
        {
            get
            {
                return autoCheck;
            }
            set
            {
                if (autoCheck != value)
                {
                    autoCheck = value;
                }
            }
        }

        public override Color BackColor
        {
            get
            {
                // An empty back color inherits the parent's color; with no parent Color.Empty is
                // returned.
                if (backColor == Color.Empty && Parent != null)
                {
                    return Parent.BackColor;
                }
                return backColor;
            }
            set
            {
                backColor = value;
                Invalidate();
            }
        }

        public CheckState CheckState
        {
            get
            {
                return checkState;
            }
            set
            {
                // Assigning the current value does nothing: no repaint and no event.
                if (checkState != value)
                {
                    checkState = value;

                    // Indeterminate counts as unchecked for Checked.
                    if (checkState == System.Windows.Forms.CheckState.Checked)
                    {
                        bChecked = true;
                    }
                    else if (checkState == System.Windows.Forms.CheckState.Unchecked)
                    {
                        bChecked = false;
                    }
                    else
                    {
                        bChecked = false;
                    }
                    Invalidate();
                    // Raised with null event args, as are the mouse and focus events below.
                    OnCheckStateChanged(null);
                }
            }
        }

        public bool Checked
        {
            get
            {
                return bChecked;
            }
            set
            {
                // Indeterminate already leaves bChecked false, so Checked = false from
                // Indeterminate returns here with no change, and CheckState stays Indeterminate.
                if (bChecked != value)
                {
                    // The field is set first so the CheckState setter, which raises the event,
                    // sees a consistent value.
                    bChecked = value;
                    if (bChecked == true)
                    {
                        CheckState = CheckState.Checked;
                    }
                    else
                    {
                        CheckState = CheckState.Unchecked;
                    }
                    Invalidate();
                }
            }
        }

        protected virtual void OnCheckStateChanged(EventArgs e)
        {
            // Validation runs only outside design mode, before handlers are called.
            if (!DesignTimeSupport.IsDesignMode)
            {
                ValidationManager.CheckValidation();
            }
            if (CheckStateChanged != null)
            {
                CheckStateChanged(this, e);
            }
        }

        /// <summary>
        /// Repaints so that the gray colors used for the disabled state appear or clear.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            Invalidate();
            base.OnEnabledChanged(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Padding padding = Padding;
            // Content area inside the padding; the box sits at its top-left and the text follows
            // after an 8-pixel margin.
            Rectangle clientRect = new Rectangle(padding.Left, padding.Top, ClientRectangle.Width - padding.Left - padding.Right, ClientRectangle.Height - padding.Top - padding.Bottom);

            // Example: Padding 4, a 100x28 control and a 24x24 box give clientRect (4,4,92,20),
            // rectCheck (4,4,24,24) and rectText (36,4,60,20); the box is not clipped to the
            // client height.
            Rectangle rectCheck = new Rectangle(clientRect.Left, clientRect.Top, BoxSize.Width, BoxSize.Height);
            Rectangle rectText = new Rectangle(rectCheck.Right + BOX_TEXT_MARGIN, rectCheck.Top, clientRect.Width - rectCheck.Width - BOX_TEXT_MARGIN, clientRect.Height);

            SolidBrush brushBackColor = new SolidBrush(BackColor);
            // All drawing goes to gxOff, which OnResize creates; a paint before the first positive
            // resize would find it null.
            gxOff.FillRectangle(brushBackColor, 0, 0, Width, Height);
            brushBackColor.Dispose();
            if (viewMode == CheckBoxViewMode.Slider)
            {
                // draw border.
                Color drawColor = sliderColor;
                // Gray is used for the border and for the unchecked slider; the checked slider
                // below is filled with sliderColor whatever Enabled is.
                if (!Enabled)
                {
                    drawColor = Color.Gray;
                }
                Rectangle borderRect = rectCheck;
                // Shrunk by one pixel so the border pen stays inside the box.
                borderRect.Inflate(-1, -1);
                using (Pen boderPen = new Pen(drawColor, boxBorder))
                {
                    ControlPaintEx.DrawBorder(gxOff, borderRect, boxBorder, drawColor);
                    if (Checked == true)
                    {
                        // Checked fill is inset a further 4 pixels from the border.
                        borderRect.Inflate(-4, -4);
                        // Example: a 60x24 box shrinks to 58x22 for the border, then to 50x14 for
                        // this fill.
                        gxOff.FillRectangle(DrawingElement.GetSolidBrush(CheckedColor), borderRect);
                    }
                }

                // draw slider.
                using (Pen penBackColor = new Pen(BackColor, boxBorder))
                {
                    // The slider is always sliderWidth (12) pixels wide and as tall as the box.
                    Rectangle sliderRect = Rectangle.Empty;
                    // Half the border width; the separator line is drawn this far outside the
                    // slider so it covers the border seam.
                    int bordLineWidth = boxBorder / 2 ;

                    if (Checked)
                    {
                        // Checked puts the slider against the right end, unchecked against the
                        // left.
                        sliderRect = new Rectangle(rectCheck.Right - sliderWidth, rectCheck.Top, sliderWidth, rectCheck.Height);

    
                        gxOff.FillRectangle(DrawingElement.GetSolidBrush(this.sliderColor), sliderRect);
                        gxOff.DrawLine(penBackColor, sliderRect.Left - bordLineWidth, sliderRect.Top, sliderRect.Left - bordLineWidth, sliderRect.Bottom);
                    }
                    else
                    {
                        // Example: with rectCheck (4,4,60,24) the slider spans x 4 to 16, and the
                        // separator line goes at x 17.
                        sliderRect = new Rectangle(rectCheck.Left, rectCheck.Top, sliderWidth, rectCheck.Height);

               
                        gxOff.FillRectangle(DrawingElement.GetSolidBrush(drawColor), sliderRect);
                        gxOff.DrawLine(penBackColor, sliderRect.Right + bordLineWidth, sliderRect.Top, sliderRect.Right + bordLineWidth, sliderRect.Bottom);
                    }
                }
            }
            else
            {
                // In box mode the pen comes from sliderColor, not ForeColor; Checked and Enabled
                // are passed through for ControlPaintEx to draw the mark and the disabled look.
                ControlPaintEx.DrawCheckBox(gxOff, DrawingElement.GetPen(sliderColor), rectCheck, Checked, Enabled);
            }

            // The brush is rebuilt on every paint and replaces the one the ForeColor setter made,
            // so the disabled color takes effect without any property change.
            textBrush.Dispose();
            if (Enabled == true)
            {
                textBrush = new SolidBrush(ForeColor);
            }
            else
            {
                textBrush = new SolidBrush(UnEnabledColor);
            }

            // Measured with the offscreen Graphics, the same one the string is drawn with.
            SizeF textSize = gxOff.MeasureString(Text, Font);
            // Text is centred on the box only when it fits both the text width and the box height;
            // otherwise it starts at the box top.
            if (textSize.Width < rectText.Width && textSize.Height < rectCheck.Height)
            {
                rectText.Height = (int)textSize.Height;
                // Example: box top 4, box height 24, text height 14 gives top = 4 + (24 - 14) / 2
                // = 9.
                int top = rectCheck.Top + (rectCheck.Height - rectText.Height) / 2;
                rectText = new Rectangle(rectText.Left, top, rectText.Width, rectText.Height);
            }
            // Text is laid out inside rectText, so in the uncentred case it can use the full
            // content height.
            gxOff.DrawString(Text, Font, textBrush, rectText);
            // Copies the finished frame in one step; OnPaintBackground is empty so the screen is
            // not cleared first.
            e.Graphics.DrawImage(m_bmpOffscreen, 0, 0);
        }

        /// <summary>
        /// OnPaint fills the whole bitmap with the back color itself, so no separate background
        /// pass is needed.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A disabled control still passes the press to the base handler but takes no focus and
            // does not toggle.
            if (!Enabled)
            {
                return;
            }
            Focus();
            // Cleared on every press so a release only raises the event for a press that actually
            // toggled.
            raiseEvent = false;
            if (autoCheck == true)
            {
                // From Indeterminate bChecked is false, so a press moves the state to Checked.
                if (bChecked == true)
                {
                    // Fields are changed directly, bypassing the CheckState setter, so the event
                    // waits for mouse up.
                    checkState = System.Windows.Forms.CheckState.Unchecked;
                }
                else
                {
                    checkState = System.Windows.Forms.CheckState.Checked;
                }

                bChecked = !bChecked;
                raiseEvent = true;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Raises the event wherever the pointer is released, as long as the preceding press
            // toggled the state.
            if (raiseEvent == true)
            {
                OnCheckStateChanged(null);
            }
            raiseEvent = false;
            base.OnMouseUp(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A zero width or height cannot make a bitmap, so the old buffer is kept until a
            // positive size arrives.
            if (Width > 0 && Height > 0)
            {
                // The Graphics is released before the bitmap it draws on.
                if (gxOff != null)
                {
                    gxOff.Dispose();
                }
                if (m_bmpOffscreen != null)
                {
                    m_bmpOffscreen.Dispose();
                }
                // The bitmap matches the control size exactly, which is the area OnPaint fills and
                // copies.
                m_bmpOffscreen = new Bitmap(Width, Height);
                gxOff = Graphics.FromImage(m_bmpOffscreen);
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Only this class's event is raised here.
            if (GotFocus != null)
            {
                GotFocus(this, null);
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (LostFocus != null)
            {
                LostFocus(this, null);
            }
        }

        private const int BOX_TEXT_MARGIN = 8;
        /// <summary>
        /// The bitmap and gxOff are replaced together in OnResize; gxOff always draws into the
        /// current m_bmpOffscreen.
        /// </summary>
        private Bitmap m_bmpOffscreen;
        /// <summary>
        /// bChecked and checkState are kept in step by the two setters and by OnMouseDown;
        /// Indeterminate pairs with false.
        /// </summary>
        private bool bChecked;
        private Size boxSize = Size.Empty;
        private Brush textBrush;
        private Graphics gxOff;
        private Color backColor;
        private Color foreColor;
        private System.Windows.Forms.CheckState checkState;
        private Color sliderColor = Color.Black;
        private Color checkedColor = Color.Blue;
        private int boxBorder = 2;
        private Pen forePen;
        /// <summary>
        /// Fixed slider width; no property sets it.
        /// </summary>
        private int sliderWidth = 12;
        private bool autoCheck;
        /// <summary>
        /// Set only by a press that toggled the state, and cleared by the next mouse release after
        /// it raises the event.
        /// </summary>
        private bool raiseEvent;
        private CheckBoxViewMode viewMode;

        /// <summary>
        /// These IDesignType members only store values; they are hidden from designer serialization
        /// and from the property grid.
        /// </summary>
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

        /// <summary>
        /// Nothing in this class reads this flag; OnCheckStateChanged uses
        /// DesignTimeSupport.IsDesignMode instead.
        /// </summary>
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

        private string typeGroup;
        private string typeId;
        private string typeName;
        private bool designing;
    }
}
