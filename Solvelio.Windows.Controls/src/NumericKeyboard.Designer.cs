namespace Solvelio.Windows.Controls {
	partial class NumericKeyboard {
		/// <summary>
		/// 設計工具所需的變數。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 清除任何使用中的資源。
		/// </summary>
		/// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 元件設計工具產生的程式碼

		/// <summary>
		/// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent() {
			this.btn7 = new Solvelio.Windows.Controls.ImageButton();
			this.btn8 = new Solvelio.Windows.Controls.ImageButton();
			this.btn9 = new Solvelio.Windows.Controls.ImageButton();
			this.btn6 = new Solvelio.Windows.Controls.ImageButton();
			this.btn5 = new Solvelio.Windows.Controls.ImageButton();
			this.btn4 = new Solvelio.Windows.Controls.ImageButton();
			this.btn3 = new Solvelio.Windows.Controls.ImageButton();
			this.btn2 = new Solvelio.Windows.Controls.ImageButton();
			this.btn1 = new Solvelio.Windows.Controls.ImageButton();
			this.btnDot = new Solvelio.Windows.Controls.ImageButton();
			this.btn00 = new Solvelio.Windows.Controls.ImageButton();
			this.btn0 = new Solvelio.Windows.Controls.ImageButton();
			this.btnBackspace = new Solvelio.Windows.Controls.ImageButton();
			this.btnMinsPlus = new Solvelio.Windows.Controls.ImageButton();
			this.btnClear = new Solvelio.Windows.Controls.ImageButton();
			this.SuspendLayout();
			// 
			// btn7
			// 
			this.btn7.Annotation = null;
			this.btn7.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btn7.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btn7.BorderWidth = 1;
			this.btn7.Image = null;
			this.btn7.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btn7.Location = new System.Drawing.Point(4, 77);
			this.btn7.Name = "btn7";
			this.btn7.Size = new System.Drawing.Size(60, 70);
			this.btn7.TabIndex = 0;
			this.btn7.Text = "7";
			this.btn7.TypeGroup = null;
			this.btn7.TypeId = null;
			this.btn7.TypeName = null;
			this.btn7.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			// 
			// btn8
			// 
			this.btn8.Annotation = null;
			this.btn8.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btn8.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btn8.BorderWidth = 1;
			this.btn8.Image = null;
			this.btn8.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btn8.Location = new System.Drawing.Point(70, 77);
			this.btn8.Name = "btn8";
			this.btn8.Size = new System.Drawing.Size(60, 70);
			this.btn8.TabIndex = 1;
			this.btn8.Text = "8";
			this.btn8.TypeGroup = null;
			this.btn8.TypeId = null;
			this.btn8.TypeName = null;
			this.btn8.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			// 
			// btn9
			// 
			this.btn9.Annotation = null;
			this.btn9.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btn9.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btn9.BorderWidth = 1;
			this.btn9.Image = null;
			this.btn9.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btn9.Location = new System.Drawing.Point(136, 77);
			this.btn9.Name = "btn9";
			this.btn9.Size = new System.Drawing.Size(60, 70);
			this.btn9.TabIndex = 2;
			this.btn9.Text = "9";
			this.btn9.TypeGroup = null;
			this.btn9.TypeId = null;
			this.btn9.TypeName = null;
			this.btn9.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			// 
			// btn6
			// 
			this.btn6.Annotation = null;
			this.btn6.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btn6.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btn6.BorderWidth = 1;
			this.btn6.Image = null;
			this.btn6.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btn6.Location = new System.Drawing.Point(136, 151);
			this.btn6.Name = "btn6";
			this.btn6.Size = new System.Drawing.Size(60, 70);
			this.btn6.TabIndex = 5;
			this.btn6.Text = "6";
			this.btn6.TypeGroup = null;
			this.btn6.TypeId = null;
			this.btn6.TypeName = null;
			this.btn6.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			// 
			// btn5
			// 
			this.btn5.Annotation = null;
			this.btn5.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btn5.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btn5.BorderWidth = 1;
			this.btn5.Image = null;
			this.btn5.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btn5.Location = new System.Drawing.Point(70, 151);
			this.btn5.Name = "btn5";
			this.btn5.Size = new System.Drawing.Size(60, 70);
			this.btn5.TabIndex = 4;
			this.btn5.Text = "5";
			this.btn5.TypeGroup = null;
			this.btn5.TypeId = null;
			this.btn5.TypeName = null;
			this.btn5.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			// 
			// btn4
			// 
			this.btn4.Annotation = null;
			this.btn4.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btn4.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btn4.BorderWidth = 1;
			this.btn4.Image = null;
			this.btn4.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btn4.Location = new System.Drawing.Point(4, 151);
			this.btn4.Name = "btn4";
			this.btn4.Size = new System.Drawing.Size(60, 70);
			this.btn4.TabIndex = 3;
			this.btn4.Text = "4";
			this.btn4.TypeGroup = null;
			this.btn4.TypeId = null;
			this.btn4.TypeName = null;
			this.btn4.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			// 
			// btn3
			// 
			this.btn3.Annotation = null;
			this.btn3.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btn3.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btn3.BorderWidth = 1;
			this.btn3.Image = null;
			this.btn3.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btn3.Location = new System.Drawing.Point(136, 226);
			this.btn3.Name = "btn3";
			this.btn3.Size = new System.Drawing.Size(60, 70);
			this.btn3.TabIndex = 8;
			this.btn3.Text = "3";
			this.btn3.TypeGroup = null;
			this.btn3.TypeId = null;
			this.btn3.TypeName = null;
			this.btn3.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			// 
			// btn2
			// 
			this.btn2.Annotation = null;
			this.btn2.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btn2.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btn2.BorderWidth = 1;
			this.btn2.Image = null;
			this.btn2.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btn2.Location = new System.Drawing.Point(70, 226);
			this.btn2.Name = "btn2";
			this.btn2.Size = new System.Drawing.Size(60, 70);
			this.btn2.TabIndex = 7;
			this.btn2.Text = "2";
			this.btn2.TypeGroup = null;
			this.btn2.TypeId = null;
			this.btn2.TypeName = null;
			this.btn2.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			// 
			// btn1
			// 
			this.btn1.Annotation = null;
			this.btn1.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btn1.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btn1.BorderWidth = 1;
			this.btn1.Image = null;
			this.btn1.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btn1.Location = new System.Drawing.Point(4, 226);
			this.btn1.Name = "btn1";
			this.btn1.Size = new System.Drawing.Size(60, 70);
			this.btn1.TabIndex = 6;
			this.btn1.Text = "1";
			this.btn1.TypeGroup = null;
			this.btn1.TypeId = null;
			this.btn1.TypeName = null;
			this.btn1.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			// 
			// btnDot
			// 
			this.btnDot.Annotation = null;
			this.btnDot.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btnDot.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btnDot.BorderWidth = 1;
			this.btnDot.Image = null;
			this.btnDot.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btnDot.Location = new System.Drawing.Point(136, 300);
			this.btnDot.Name = "btnDot";
			this.btnDot.Size = new System.Drawing.Size(60, 70);
			this.btnDot.TabIndex = 11;
			this.btnDot.Text = ".";
			this.btnDot.TypeGroup = null;
			this.btnDot.TypeId = null;
			this.btnDot.TypeName = null;
			this.btnDot.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			// 
			// btn00
			// 
			this.btn00.Annotation = null;
			this.btn00.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btn00.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btn00.BorderWidth = 1;
			this.btn00.Image = null;
			this.btn00.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btn00.Location = new System.Drawing.Point(70, 300);
			this.btn00.Name = "btn00";
			this.btn00.Size = new System.Drawing.Size(60, 70);
			this.btn00.TabIndex = 10;
			this.btn00.Text = "00";
			this.btn00.TypeGroup = null;
			this.btn00.TypeId = null;
			this.btn00.TypeName = null;
			this.btn00.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			// 
			// btn0
			// 
			this.btn0.Annotation = null;
			this.btn0.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btn0.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btn0.BorderWidth = 1;
			this.btn0.Image = null;
			this.btn0.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btn0.Location = new System.Drawing.Point(4, 300);
			this.btn0.Name = "btn0";
			this.btn0.Size = new System.Drawing.Size(60, 70);
			this.btn0.TabIndex = 9;
			this.btn0.Text = "0";
			this.btn0.TypeGroup = null;
			this.btn0.TypeId = null;
			this.btn0.TypeName = null;
			this.btn0.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			// 
			// btnBackspace
			// 
			this.btnBackspace.Annotation = "Backspace";
			this.btnBackspace.AnnotationFont = new System.Drawing.Font("Arial", 8F);
			this.btnBackspace.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btnBackspace.BorderWidth = 1;
			this.btnBackspace.Image = null;
			this.btnBackspace.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btnBackspace.Location = new System.Drawing.Point(136, 3);
			this.btnBackspace.Name = "btnBackspace";
			this.btnBackspace.Size = new System.Drawing.Size(60, 70);
			this.btnBackspace.TabIndex = 14;
			this.btnBackspace.Text = "B";
			this.btnBackspace.TypeGroup = null;
			this.btnBackspace.TypeId = null;
			this.btnBackspace.TypeName = null;
			this.btnBackspace.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			this.btnBackspace.Click += new System.EventHandler(this.btnBackspace_Click);
			// 
			// btnMinsPlus
			// 
			this.btnMinsPlus.Annotation = "  ";
			this.btnMinsPlus.AnnotationFont = new System.Drawing.Font("Arial", 10F);
			this.btnMinsPlus.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btnMinsPlus.BorderWidth = 1;
			this.btnMinsPlus.Image = null;
			this.btnMinsPlus.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btnMinsPlus.Location = new System.Drawing.Point(70, 3);
			this.btnMinsPlus.Name = "btnMinsPlus";
			this.btnMinsPlus.Size = new System.Drawing.Size(60, 70);
			this.btnMinsPlus.TabIndex = 13;
			this.btnMinsPlus.Text = "+/-";
			this.btnMinsPlus.TypeGroup = null;
			this.btnMinsPlus.TypeId = null;
			this.btnMinsPlus.TypeName = null;
			this.btnMinsPlus.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			this.btnMinsPlus.Click += new System.EventHandler(this.btnMinsPlus_Click);
			// 
			// btnClear
			// 
			this.btnClear.Annotation = "Clear";
			this.btnClear.AnnotationFont = new System.Drawing.Font("Arial", 8F);
			this.btnClear.AnnotationForeColor = System.Drawing.SystemColors.ControlText;
			this.btnClear.BorderWidth = 1;
			this.btnClear.Image = null;
			this.btnClear.ImageLayout = Solvelio.Windows.Controls.ImagePosition.Top;
			this.btnClear.Location = new System.Drawing.Point(4, 3);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(60, 70);
			this.btnClear.TabIndex = 12;
			this.btnClear.Text = "C";
			this.btnClear.TypeGroup = null;
			this.btnClear.TypeId = null;
			this.btnClear.TypeName = null;
			this.btnClear.VisualStyle = Solvelio.Windows.Drawing.VisualStyle.Default;
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// NumericKeyboard
			// 
			this.Controls.Add(this.btnBackspace);
			this.Controls.Add(this.btnMinsPlus);
			this.Controls.Add(this.btnClear);
			this.Controls.Add(this.btnDot);
			this.Controls.Add(this.btn00);
			this.Controls.Add(this.btn0);
			this.Controls.Add(this.btn3);
			this.Controls.Add(this.btn2);
			this.Controls.Add(this.btn1);
			this.Controls.Add(this.btn6);
			this.Controls.Add(this.btn5);
			this.Controls.Add(this.btn4);
			this.Controls.Add(this.btn9);
			this.Controls.Add(this.btn8);
			this.Controls.Add(this.btn7);
			this.Name = "NumericKeyboard";
			this.Size = new System.Drawing.Size(200, 374);
			this.ResumeLayout(false);

		}

		#endregion

		public ImageButton btn7;
		public ImageButton btn8;
		public ImageButton btn9;
		public ImageButton btn6;
		public ImageButton btn5;
		public ImageButton btn4;
		public ImageButton btn3;
		public ImageButton btn2;
		public ImageButton btn1;
		public ImageButton btnDot;
		public ImageButton btn00;
		public ImageButton btn0;
		public ImageButton btnBackspace;
		public ImageButton btnMinsPlus;
		public ImageButton btnClear;

	}
}
