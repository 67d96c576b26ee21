/*
 * Panel with a title label docked at its top. Clicking the label toggles Collapsed, which shrinks
 * the panel to the label's height and later restores the height saved when it collapsed; the label
 * itself holds the collapsed flag, the title text and the colors.
 */
namespace Solvelio.Windows.Controls
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using Solvelio.Windows.Drawing;
	using Solvelio.Windows.EventHandling;

	#region CollapsePanel

	public class CollapsePanel : Panel
	{

		private CollapsePanelTitleLabel titleLabel;

		public Color TitleLabelBackColor
		{
			get { return this.titleLabel.BackColor; }
			set 
			{
				this.titleLabel.BackColor = value;
				// The label's border color is derived from its back color through
				// ControlPaintEx.DarkDark.
				this.titleLabel.BorderColor = ControlPaintEx.DarkDark( value );
				
			}
		}


		public Color TitleLabelForeColor
		{
			get { return this.titleLabel.ForeColor; }
			set { this.titleLabel.ForeColor = value; }
		}

		public string Title
		{
			get { return this.titleLabel.Text; }
			set { this.titleLabel.Text = value; }
		}

		int _height;
		public bool Collapsed
		{
			get { return this.titleLabel.Collapsed; }
			set 
			{
				// Returning on an unchanged value keeps a repeated collapse from overwriting
				// _height with the collapsed height.
				if ( this.titleLabel.Collapsed == value )
				{
					return;
				}
				this.titleLabel.Collapsed = value;

				if ( this.titleLabel.Collapsed )
				{
					_height = Height;
					this.Height = this.titleLabel.Height;
				}
				else
				{
					this.Height = _height;
				}
			}
		}

		public CollapsePanel()
		{
			InitializeComponent ();
		}

		private void InitializeComponent ()
		{
			this.titleLabel = new CollapsePanelTitleLabel();
			this.titleLabel.Size = new Size(328, 43);
			this.titleLabel.Font = new Font( "Arial", 10, FontStyle.Bold );
			this.titleLabel.Dock = DockStyle.Top;
			this.titleLabel.Click += new EventHandler(titleLabel_Click);

			this.Controls.Add( this.titleLabel );
		}

		
		private void titleLabel_Click(object sender, EventArgs e)
		{
			Collapsed = !Collapsed;
		}		
	}
	#endregion CollapsePanel
}
