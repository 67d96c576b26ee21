/*
 * A touch-style numeric keypad whose fifteen image buttons, laid out five rows by three columns,
 * edit a string Value and raise ValueChanged on every assignment. Digit, 00 and separator buttons
 * append their text, while Clear, +/- and Backspace run edit commands. Both kinds first raise
 * KeyboardButtonClick, so a subscriber can set Handled and suppress the default edit. When the
 * top-level FormEx is designing, clicks are ignored and button mouse events are re-raised on the
 * keyboard itself. Colors and fonts set on the keyboard are pushed to every button, and resizing
 * or changing MarginX/MarginY redraws the grid.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using Solvelio.Design.Serialization;
using Solvelio.Windows.Drawing;

namespace Solvelio.Windows.Controls {
	public partial class NumericKeyboard : BorderPanel, IProperty {
		public NumericKeyboard() {
			this.InitializeComponent();

			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.BorderWidth = 2;

			// The order of this list is the layout order, filled row by row three at a time, and
			// its first three entries are the command buttons.
			this._childControls.Add(this.btnClear);
			this._childControls.Add(this.btnMinsPlus);
			this._childControls.Add(this.btnBackspace);
			this._childControls.Add(this.btn7);
			this._childControls.Add(this.btn8);
			this._childControls.Add(this.btn9);
			this._childControls.Add(this.btn4);
			this._childControls.Add(this.btn5);
			this._childControls.Add(this.btn6);
			this._childControls.Add(this.btn1);
			this._childControls.Add(this.btn2);
			this._childControls.Add(this.btn3);
			this._childControls.Add(this.btn0);
			this._childControls.Add(this.btn00);
			this._childControls.Add(this.btnDot);

			int counter = 0;
			foreach (Control child in this._childControls) {
				// The first three children already have their own Click handlers from
				// InitializeComponent, so only the digit and separator buttons get the appending
				// handler.
				if (counter >= 3)
					child.Click += new EventHandler(this.control_Click);
				counter++;
				child.MouseDown += new MouseEventHandler(this.control_MouseDown);
				child.MouseMove += new MouseEventHandler(this.control_MouseMove);
				child.MouseUp += new MouseEventHandler(this.control_MouseUp);
			}

			// These are assigned after the list is filled so that the setters copy the fonts and
			// color onto every button.
			this.Font = new Font("Arial", 15, FontStyle.Regular);
			this.AnnotationFont = new Font("Arial", 8, FontStyle.Regular);
			this.AnnotationForeColor = SystemColors.ControlText;
		}

		private List<Control> _childControls = new List<Control>();

		/// <summary>
		/// In design mode, a mouse event on a button is re-raised as the keyboard's own event,
		/// offset by the button's Left and Top. It is always reported as a Left button with one
		/// click.
		/// </summary>
		void control_MouseUp(object sender, MouseEventArgs e) {
			if (this.TopLevelControl is FormEx && ((FormEx)this.TopLevelControl).Designing) {
				int x = ((Control)sender).Left + e.X;
				int y = ((Control)sender).Top + e.Y;
				this.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
			}
		}

		void control_MouseMove(object sender, MouseEventArgs e) {
			if (this.TopLevelControl is FormEx && ((FormEx)this.TopLevelControl).Designing) {
				int x = ((Control)sender).Left + e.X;
				int y = ((Control)sender).Top + e.Y;
				this.OnMouseMove(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
			}
		}

		void control_MouseDown(object sender, MouseEventArgs e) {
			if (this.TopLevelControl is FormEx && ((FormEx)this.TopLevelControl).Designing) {
				int x = ((Control)sender).Left + e.X;
				int y = ((Control)sender).Top + e.Y;
				this.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
			}
		}

		protected override void OnParentChanged(EventArgs e) {
			base.OnParentChanged(e);
		}

		/// <summary>
		/// Passes the button's text as Data. A handler that sets Handled stops the append;
		/// otherwise, for example, Value "12" plus the 00 button gives "1200".
		/// </summary>
		private void control_Click(object sender, EventArgs e) {
			// 設計時不用觸發此事件
			if (this.TopLevelControl is FormEx && ((FormEx)this.TopLevelControl).Designing) {
				return;
			}

			string v = ((Control)sender).Text;
			KeyboardEventArgs ee = new KeyboardEventArgs { Data = v };
			if (this.KeyboardButtonClickEventHandler != null) {
				KeyboardButtonClickEventHandler(this, ee);
			}
			if (ee.Handled) {
				return;
			}
			this.Value += v;
		}

		public void ResetValue() {
			this.Value = string.Empty;
		}

		#region IMarginable 成員

		int marginLeft, marginTop;
		int marginX = 2;
		public int MarginX {
			get {
				return marginX;
			}
			// Each margin setter lays out at once, so SetProperties lays out twice.
			set {
				this.marginX = value;
				this.Layout();
			}
		}

		int marginY = 2;
		public int MarginY {
			get {
				return marginY;
			}
			set {
				this.marginY = value;
				this.Layout();
			}
		}

		#endregion

		#region IValue 成員

		private string _value = string.Empty;

		public string Value {
			get {
				return this._value;
			}
			set {
				// ValueChanged fires on every assignment, including one that keeps the same text.
				this._value = value;
				if (this.ValueChangedEventHandler != null) {
					this.ValueChangedEventHandler(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Handlers are kept in the component's Events list under this key object.
		/// </summary>
		object valueChangedObj = new object();
		public event EventHandler ValueChanged {
			add {
				this.Events.AddHandler(valueChangedObj, value);
			}
			remove {
				this.Events.RemoveHandler(valueChangedObj, value);
			}
		}
		internal EventHandler ValueChangedEventHandler {
			get {
				return this.Events[valueChangedObj] as EventHandler;
			}
		}

		#endregion

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			this.Layout();
		}

		/// <summary>
		/// Splits the client area (size minus the border on both sides) into 3 by 5 equal cells
		/// with margins around and between them, then centers the leftover pixels.
		/// </summary>
		private void Layout() {
			int count = 3;
			int row = 5;

			int clientWidth = this.Width - this.BorderWidth * 2;
			int clientHeight = this.Height - this.BorderWidth * 2;

			// For the designer size 200x374 with border 2 and margins 2, the client area is
			// 196x370. Button width is (196-8)/3 = 62 and height is (370-12)/5 = 71. The offsets
			// are (196-186-4)/2 = 3 and (370-355-8)/2 = 3, so the first button starts at (5, 5).
			int btnWidth = (clientWidth - ((count + 1) * this.MarginX)) / count;
			int btnHeight = (clientHeight - ((row + 1) * this.MarginY)) / row;

			System.Drawing.Size btnSize = new Size(btnWidth, btnHeight);

			marginLeft = (clientWidth - (count * btnWidth) - (count - 1) * this.MarginX) / 2;
			marginTop = (clientHeight - (row * btnHeight) - (row - 1) * this.MarginY) / 2;
			int x = marginLeft + this.BorderWidth;
			int y = marginTop + this.BorderWidth;
			int xi = 0;

			// After every third control, x returns to the left edge and y moves down one row.
			foreach (Control ctl in this._childControls) {
				ctl.Bounds = new Rectangle(x, y, btnSize.Width, btnSize.Height);

				xi++;
				if (xi == count) {
					xi = 0;
					x = marginLeft + this.BorderWidth;
					y += btnSize.Height + this.MarginY;
				}
				else {
					x += btnSize.Width + this.MarginX;
				}
			}
		}

		#region ColorSceme 成員

		private System.Drawing.Color _foreColor;
		/// <summary>
		/// The value is stored in a field and copied to each button; base.ForeColor is not set.
		/// </summary>
		public new Color ForeColor {
			get {
				return this._foreColor;
			}
			set {
				this._foreColor = value;
				this.SuspendLayout();
				foreach (Control ctl in this._childControls) {
					ctl.ForeColor = value;
				}
				this.ResumeLayout(false);
			}
		}

		public new Color BackColor {
			get {
				return base.BackColor;
			}
			set {
				base.BackColor = value;
				this.SuspendLayout();
				foreach (Control ctl in this._childControls) {
					ctl.BackColor = value;
				}
				this.ResumeLayout(false);
			}
		}

		private System.Drawing.Font _font;
		/// <summary>
		/// Like ForeColor, this is kept in a field and pushed to the buttons without setting
		/// base.Font.
		/// </summary>
		public new Font Font {
			get {
				return this._font;
			}
			set {
				this._font = value;
				this.SuspendLayout();
				foreach (Control ctl in this._childControls) {
					ctl.Font = value;
				}
				this.ResumeLayout(false);
			}
		}

		private System.Drawing.Color _annotationForeColor;
		public Color AnnotationForeColor {
			get {
				return this._annotationForeColor;
			}
			set {
				this._annotationForeColor = value;
				this.SuspendLayout();
				// Casts each child to ImageButton. This holds because the list holds only the
				// designer's ImageButtons.
				foreach (ImageButton ctl in this._childControls) {
					ctl.AnnotationForeColor = value;
				}
				this.ResumeLayout(false);
			}
		}

		private System.Drawing.Font _annotationFont;
		public Font AnnotationFont {
			get {
				return this._annotationFont;
			}
			set {
				this._annotationFont = value;
				this.SuspendLayout();
				foreach (ImageButton ctl in this._childControls) {
					ctl.AnnotationFont = value;
				}
				this.ResumeLayout(false);
			}
		}

		#endregion

		#region IProperties 成員

		public PropertyList GetProperties() {
			PropertyList pl = base.GetProperties();
			pl.Add(new Property("MarginX", this.MarginX));
			pl.Add(new Property("MarginY", this.MarginY));
			return pl;
		}

		public void SetProperties(PropertyList properties) {
			base.SetProperties(properties);

			this.MarginX = (int)properties.GetValue("MarginX", this.MarginX);
			this.MarginY = (int)properties.GetValue("MarginY", this.MarginY);
		}

		#endregion

		private void btnClear_Click(object sender, EventArgs e) {
			// 設計時不用觸發此事件
			if (this.TopLevelControl is FormEx && ((FormEx)this.TopLevelControl).Designing) {
				return;
			}
			if (this.PreprocessCommand(KeyboardEventArgs.COMMAND_CLEAR)) {
				return;
			}
			this.ResetValue();
		}

		private void btnMinsPlus_Click(object sender, EventArgs e) {
			// 設計時不用觸發此事件
			if (this.TopLevelControl is FormEx && ((FormEx)this.TopLevelControl).Designing) {
				return;
			}
			if (this.PreprocessCommand(KeyboardEventArgs.COMMAND_MINSPLUS)) {
				return;
			}
			// Toggles a leading minus: "12" becomes "-12" and "-12" becomes "12". An empty Value
			// is left alone.
			if (this.Value.Length == 0) {
				return;
			}
			string v = this.Value.Substring(0, 1);
			if (v == "-") {
				this.Value = this.Value.Substring(1, this.Value.Length - 1);
			}
			else {
				this.Value = "-" + this.Value;
			}
		}

		private void btnBackspace_Click(object sender, EventArgs e) {
			// 設計時不用觸發此事件
			if (this.TopLevelControl is FormEx && ((FormEx)this.TopLevelControl).Designing) {
				return;
			}
			if (this.PreprocessCommand(KeyboardEventArgs.COMMAND_BACKSPACE)) {
				return;
			}
			if (this.Value.Length == 0) {
				return;
			}
			// Removing the last digit of a negative number leaves a lone "-" (for example "-5"
			// becomes "-"), so that is cleared to empty and ValueChanged fires twice.
			this.Value = this.Value.Substring(0, this.Value.Length - 1);
			if (this.Value == "-") {
				this.Value = string.Empty;
			}
		}

		/// <summary>
		/// Raises KeyboardButtonClick with only Command set and returns whether a handler marked it
		/// Handled, which makes the caller skip its default edit.
		/// </summary>
		private bool PreprocessCommand(string command) {
			KeyboardEventArgs ee = new KeyboardEventArgs { Command = command };
			if (this.KeyboardButtonClickEventHandler != null) {
				KeyboardButtonClickEventHandler(this, ee);
			}
			return ee.Handled;
		}

		/// <summary>
		/// The decimal separator is just the dot button's text, so changing it changes what that
		/// button appends.
		/// </summary>
		public string NumberDecimalSeparator {
			get {
				return this.btnDot.Text;
			}
			set {
				this.btnDot.Text = value;
			}
		}

		object keyboardButtonClickObj = new object();
		public event KeyboardButtonClickEventHandler KeyboardButtonClick {
			add {
				this.Events.AddHandler(keyboardButtonClickObj, value);
			}
			remove {
				this.Events.RemoveHandler(keyboardButtonClickObj, value);
			}
		}
		internal KeyboardButtonClickEventHandler KeyboardButtonClickEventHandler {
			get {
				return this.Events[keyboardButtonClickObj] as KeyboardButtonClickEventHandler;
			}
		}
	}

	/// <summary>
	/// For character buttons only Data is set. For Clear, +/- and Backspace only Command is set, to
	/// one of these constants.
	/// </summary>
	public class KeyboardEventArgs : EventArgs {
		public const string COMMAND_CLEAR = "Clear";
		public const string COMMAND_BACKSPACE = "Backspace";
		public const string COMMAND_MINSPLUS = "MinsPlus";

		private string _data;
		private string _command;
		private bool _handled;

		public bool Handled {
			get { return _handled; }
			set { _handled = value; }
		}

		public string Command {
			get { return _command; }
			set { _command = value; }
		}

		public string Data {
			get { return _data; }
			set { _data = value; }
		}
	}

	public delegate void KeyboardButtonClickEventHandler(object sender, KeyboardEventArgs e);
}
