/*
 * Presents an on-screen keyboard with a text box above it in a borderless, top-most window that
 * spans the primary screen's width and sits against its bottom edge. The Keyboard control is given
 * a TargetControl, which is the form's own text box unless a caller replaces it. It raises
 * ButtonClick, and OnButtonClick reacts only to the Esc and Enter commands. Those either hide a
 * shared instance and raise Hidden, or close the form with Cancel or OK. Two lazily created shared
 * instances exist: the one from GetShowInstance is hidden rather than closed, while any other
 * instance closes. Layout is set in the constructor, adjusted whenever the keyboard changes size,
 * and adjusted again on load to leave room for the caption painted at the left.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Solvelio.Windows.Drawing;

namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// keyboard entry form
    /// </summary>
    public class KeyboardForm : FormEx
    {
        private IContainer components;
        /// <summary>
        /// Created in InitializeComponent and docked to the bottom; its Height and WorkingArea
        /// drive every layout calculation of the form.
        /// </summary>
        private Keyboard   keyboard;

        /// <summary>
        /// 
        /// </summary>
        protected TextBox  tbxInput;
        /// <summary>
        /// Releases the resources used by the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the text box and keyboard at fixed design sizes, 600 by 240 in total; the
        /// constructor then replaces width, height and position through ChangeSize.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbxInput = new System.Windows.Forms.TextBox();
            this.keyboard = new Solvelio.Windows.Controls.Keyboard();
            this.SuspendLayout();
            // 
            // tbxInput
            // 
            this.tbxInput.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
            this.tbxInput.Location = new System.Drawing.Point(76, 0);
            this.tbxInput.Name = "tbxInput";
            this.tbxInput.Size = new System.Drawing.Size(524, 45);
            this.tbxInput.TabIndex = 0;
            // 
            // keyboard
            // 
            this.keyboard.Capslock = false;
            this.keyboard.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.keyboard.InputMethod = "";
            this.keyboard.Location = new System.Drawing.Point(0, 45);
            this.keyboard.Name = "keyboard";
            this.keyboard.RawInput = "";
            this.keyboard.Shift = false;
            this.keyboard.Size = new System.Drawing.Size(600, 195);
            this.keyboard.TabIndex = 1;
            this.keyboard.TargetControl = null;
            this.keyboard.Text = "keyboard1";
            this.keyboard.WordsCurrentPage = 0;
            this.keyboard.WordsForeColor = System.Drawing.Color.White;
            this.keyboard.ButtonClick += new Solvelio.Windows.Controls.KeyboardButtonClickEventHandler(this.keyboard_ButtonClick);
            // 
            // KeyboardForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(600, 240);
            this.ControlBox = false;
            this.Controls.Add(this.tbxInput);
            this.Controls.Add(this.keyboard);
            this.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Regular);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "KeyboardForm";
            this.Text = "Keyboard Input";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// is close when enter is clicked.
        /// </summary>
        public bool IsEnterClose
        {
            get
            {

                return isEnterClose;
            }

            set
            {
                isEnterClose = value;
            }
        }

        #region International form, multithreading problems.
        /// <summary>
        /// Guards creation of both shared instances; GetInstance and GetShowInstance check their
        /// field, lock, and check again, so two threads arriving together build one form per field.
        /// </summary>
        private static object    lockHelper = new object();
        private static KeyboardForm     instance;
        /// <summary>
        /// The instance that Esc hides instead of closing and that Enter leaves open; OnButtonClick
        /// compares itself against this field to choose that path.
        /// </summary>
        private static KeyboardForm     showInstance;

        /// <summary>    
        /// 
        /// </summary>
        /// <returns></returns>
        public static KeyboardForm GetInstance()
        {
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        instance = new KeyboardForm();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static KeyboardForm GetShowInstance()
        {
            if (showInstance == null)
            {
                lock (lockHelper)
                {
                    if (showInstance == null)
                    {
                        showInstance = new KeyboardForm();
                    }
                }
            }
            return showInstance;
        }

        #endregion
        /// <summary>
        /// event is hidden event.
        /// </summary>
        public event EventHandler Hidden;

        /// <summary>
        /// 
        /// </summary>
        public Keyboard Keyboard
        {
            get { return keyboard; }
        }
		
        #region TargetControl Property
        /// <summary>
        /// 
        /// </summary>
        public Control TargetControl
        {
            get { return keyboard.TargetControl; }
            set 
            {
                // Only a repeat assignment on a visible form is skipped; reassigning the same
                // control while the form is hidden still refocuses it.
                if (keyboard.TargetControl == value && this.Visible)
                {
                    return;
                }

                keyboard.TargetControl = value;
                // Focus goes to the new target through the getter, which reads it back from the
                // keyboard.
                TargetControl.Focus();
            }
        }

        #endregion

        private int textWidth;
        /// <summary>
        /// Defaults to true, so Enter ends the entry unless a caller turns it off through
        /// IsEnterClose.
        /// </summary>
        private bool isEnterClose = true;
        /// <summary>
        /// 
        /// </summary>
        public KeyboardForm()
        {
            InitializeComponent();
            // Manual placement keeps the Top computed by ChangeSize instead of letting the
            // framework position the window.
            this.StartPosition = FormStartPosition.Manual;

            tbxInput.BorderStyle = BorderStyle.FixedSingle;

            keyboard.AutoHeight = true;
            // The design is loaded before ChangeSize runs, because ChangeSize reads the keyboard's
            // Height and WorkingArea.
            keyboard.LoadDesign();
            keyboard.SizeChangedEx += keyboard_SizeChangedEx;

            ChangeSize();

            // Copied after LoadDesign so the form background matches the keyboard's colour once
            // its design is applied.
            this.BackColor = keyboard.BackColor;
			
			
            // The form is not yet visible here, so the setter always assigns the text box as
            // target and focuses it.
            TargetControl = tbxInput;
        }

        void keyboard_SizeChangedEx(object sender, EventArgs e)
        {
            this.SuspendLayout();
            // Keeps the bottom edge on the primary screen's bottom as the keyboard grows or
            // shrinks while left and width stay; e.g. keyboard 195 plus text box 45 plus 4 gives
            // 244, so on a screen 768 high the top becomes 524.
            int height = keyboard.Height + this.tbxInput.Height + 4;
            this.Bounds = new Rectangle(this.Left, Screen.PrimaryScreen.Bounds.Height - height, this.Width, height);
            this.ResumeLayout(false);
        }

        
        /// <summary>
        /// 
        /// </summary>
        protected void ChangeSize()
        {
            //Width
            this.SuspendLayout();
            // Spans the full primary screen width and stacks the text box over the keyboard with
            // no extra gap, unlike the 4-pixel margin added in keyboard_SizeChangedEx.
            this.Width = Screen.PrimaryScreen.Bounds.Width;

            //Height
            this.Height = keyboard.Height + this.tbxInput.Height;

            //Position
            this.Top = Screen.PrimaryScreen.Bounds.Height - this.Height;

            // Aligns the input box with the keyboard's working area, 4 pixels to its left; OnLoad
            // later narrows it to make room for the caption.
            tbxInput.Left = keyboard.WorkingArea.Left - 4;
            tbxInput.Width = keyboard.WorkingArea.Width;
            this.ResumeLayout(false);
        }

        #region Event handler methods==========================================
        /// <summary>
        /// Forwards to the virtual OnButtonClick so derived forms can extend the Esc and Enter
        /// handling.
        /// </summary>
        private void keyboard_ButtonClick(object sender, KeyboardEventArgs e)
        {
            OnButtonClick(e);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnButtonClick(KeyboardEventArgs e)
        {
            // Esc and Enter both restore the form's own text box as target and reset the keyboard
            // before the form goes away, so the next use starts from the text box; any other
            // command is ignored here.
            if (e.Command == "Esc")
            {
                TargetControl = tbxInput;
                keyboard.Reset();

                // The shared show instance is only hidden, so it can be shown again, and Hidden
                // tells listeners; every other instance closes with Cancel.
                if (this == showInstance)
                {
                    Hide();
                    OnHide();
                    return;
                }

                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }

            // With IsEnterClose false, Enter falls through and nothing happens here.
            if (e.Command == "Enter" && isEnterClose)
            {
                TargetControl = tbxInput;
                keyboard.Reset();

                // The show instance stays visible after Enter; only other instances close with OK.
                if (this == showInstance)
                {
                    return;
                }

                DialogResult = DialogResult.OK;
                Close();
                return;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        protected virtual void OnHide()
        {
            if (Hidden != null)
            {
                Hidden(this, EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Raises the Load event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Measures the caption, Text, in the form's font; OnPaint draws it to the left of the
            // input box.
            using (Graphics graphics = this.CreateGraphics())
            {
                textWidth = (int)graphics.MeasureString(this.Text, this.Font).Width;
            }

            // Clears any keyboard button still marked as pressed so it is not drawn held down when
            // the form appears.
            if (keyboard.MouseDownedButton != null)
            {
                keyboard.MouseDownedButton.IsMouseDown = false;
                keyboard.MouseDownedButton = null;
            }
            // Shifts the input box right past the caption and shrinks it by the same amount; e.g.
            // WorkingArea.Left 20, width 560 and a caption 150 wide give Left 174 and Width 406.
            tbxInput.Left = keyboard.WorkingArea.Left + (textWidth + 4);
            tbxInput.Width = keyboard.WorkingArea.Width - (textWidth + 4);
        }

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics graphics = e.Graphics;
            // Drawn at WorkingArea.Left - 4, the left edge ChangeSize first gave the text box, so
            // the caption fills the space OnLoad cleared.
            graphics.DrawString(this.Text, this.Font, DrawingElement.GetSolidBrush(this.ForeColor), keyboard.WorkingArea.Left - 4, 4);
        }
    }
}
