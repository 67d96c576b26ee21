/*
 * Draws a battery gauge: a percentage label, a bordered bar filled in proportion to charge, and a
 * terminal nub, with a charging icon over the bar while charging. UpdateBatteryLife copies the
 * platform power status into two cache fields and invalidates the control. OnPaint then reads
 * those caches through the BatteryChargeStatus and BatteryLifePercent properties. It renders
 * everything into an offscreen bitmap, which OnResize recreates at client size, and copies that
 * bitmap to the screen. The three colour properties keep their values in the pen and brushes
 * OnPaint uses, and GetProperties/SetProperties carry those colours through a PropertyList.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Solvelio.Design.Serialization;
using Solvelio.Windows.Controls.Properties;
using Solvelio.Windows.Drawing;

namespace Solvelio.Windows.Controls
{
	public class BatteryLife : Control, IDesignType, IProperty
	{
		/// <summary>
		/// Charge percentage at or below which the bar is filled red; backed by lowValue, which
		/// defaults to 20.
		/// </summary>
		protected int LowValue
		{
			get
			{
				return this.lowValue;
			}
			set
			{
				this.lowValue = value;
			}
		}

		/// <summary>
		/// Setting Size away from the control's empty default raises OnResize, which creates the
		/// offscreen bitmap and graphics that OnPaint draws on; the colours given here are the
		/// defaults the ShouldSerialize and Reset methods compare against.
		/// </summary>
		public BatteryLife()
		{
			base.Size = new Size(66, 12);
			this.Font = new Font("Arial", 10f, FontStyle.Regular);
			this.brushPercentage = new SolidBrush(Color.LightSlateGray);
			this.penBorderColor = new Pen(Color.Black);
			this.brushStatusBarColor = new SolidBrush(SystemColors.Highlight);
			this.UpdateBatteryLife();
		}

		/// <summary>
		/// Passes false so the finalizer leaves the managed GDI objects alone and only base cleanup
		/// runs.
		/// </summary>
		~BatteryLife()
		{
			this.Dispose(false);
		}

		public new void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Guarded by disposed, so a second call does nothing; base.Dispose runs in finally even if
		/// releasing one of the objects throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				try
				{
					if (disposing)
					{
						this.bitmap.Dispose();
						this.graphics.Dispose();
						this.penBorderColor.Dispose();
						this.brushStatusBarColor.Dispose();
						this.brushPercentage.Dispose();
					}
					this.disposed = true;
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
		}

		/// <summary>
		/// Left empty because OnPaint fills the whole client area from the bitmap, so a separate
		/// erase is not needed.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			BatteryChargeStatus batteryChargeStatus = this.BatteryChargeStatus;
			bool designMode = this.DesignMode;
			int percent;
			// In the designer a fixed 75% preview is drawn instead of the live value.
			if (designMode)
			{
				percent = 75;
			}
			else
			{
				percent = this.BatteryLifePercent;
			}
			// An Unknown status at run time is drawn as a full charging battery.
			if (!designMode && batteryChargeStatus == BatteryChargeStatus.Unknown)
			{
				batteryChargeStatus = BatteryChargeStatus.Charging;
				percent = 100;
			}
			string text = percent.ToString() + "% ";
			e.Graphics.MeasureString(text, this.Font);
			int nubWidth = 4;
			int height = base.ClientRectangle.Height;
			int nubHeight = height / 2;
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Far;
			stringFormat.LineAlignment = StringAlignment.Center;
			// The label width is measured on the widest text, "100% ", so the bar keeps one
			// position whatever the percentage; with a 66x12 client and a 30 px label the bar is
			// 32 px wide from x 30, and the 4x6 nub sits at x 62, y 3.
			SizeF labelSize = this.graphics.MeasureString("100% ", this.Font);
			Rectangle labelRect = new Rectangle(0, 0, (int)labelSize.Width, base.ClientRectangle.Height);
			Rectangle barRect = new Rectangle(labelRect.Right, 0, base.ClientRectangle.Width - labelRect.Width - nubWidth, base.ClientRectangle.Height);
			Rectangle nubRect = new Rectangle(barRect.Right, (base.ClientRectangle.Height - nubHeight) / 2, nubWidth, nubHeight);
			SolidBrush solidBrush = new SolidBrush(this.BackColor);
			this.graphics.FillRectangle(solidBrush, 0, 0, this.Width, this.Height);
			solidBrush.Dispose();
			this.graphics.DrawString(text, this.Font, this.brushPercentage, labelRect, stringFormat);
			stringFormat.Dispose();
			Brush brush = null;
			// Charging forces a full white bar under the icon; otherwise the bar is red at or
			// below LowValue, else it uses the StatusBarColor brush.
			if (batteryChargeStatus == BatteryChargeStatus.Charging)
			{
				percent = 100;
				brush = DrawingElement.GetSolidBrush(Color.White);
			}
			else if (percent <= this.LowValue)
			{
				brush = new SolidBrush(Color.Red);
			}
			else
			{
				brush = this.brushStatusBarColor;
			}
			// The fill is inset border+1 = 2 px on every side and scaled by percent/100. A 40 px bar
			// gives a 36 px inner width, so 75% fills 27 px.
			this.graphics.FillRectangle(brush, barRect.X + (this._borderSize + 1), barRect.Y + (this._borderSize + 1), Convert.ToInt32((barRect.Width - (this._borderSize + 1) * 2) * (percent / 100f)), barRect.Height - (this._borderSize + 1) * 2);
			if (brush != this.brushStatusBarColor)
			{
				brush.Dispose();
			}
			// Width and height minus one keep the 1 px outline inside the bar rectangle.
			this.graphics.DrawRectangle(this.penBorderColor, barRect.X, barRect.Y, barRect.Width - 1, barRect.Height - 1);
			// Starting one pixel left makes the nub outline share the bar outline's right edge
			// column.
			this.graphics.DrawRectangle(this.penBorderColor, nubRect.X - 1, nubRect.Y, nubRect.Width - 1, nubRect.Height - 1);
			if (batteryChargeStatus == BatteryChargeStatus.Charging)
			{
				Image charging = Resources.charging;
				Rectangle iconRect = new Rectangle(0, 0, charging.Width, charging.Height);
				// The icon is centred in the bar, and SetColorKey makes its white pixels
				// transparent so the bar shows through.
				Rectangle destRect = new Rectangle(barRect.Left + (barRect.Width - iconRect.Width) / 2, (barRect.Height - iconRect.Height) / 2, iconRect.Width, iconRect.Height);
				System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
				imageAttributes.SetColorKey(Color.White, Color.White);
				this.graphics.DrawImage(charging, destRect, 0, 0, iconRect.Width, iconRect.Height, GraphicsUnit.Pixel, imageAttributes);
				imageAttributes.Dispose();
			}
			// This is the only draw to the screen; everything above draws into the offscreen
			// bitmap.
			e.Graphics.DrawImage(this.bitmap, 0, 0);
			base.OnPaint(e);
		}

		/// <summary>
		/// The offscreen buffer must match the client size (at least 1 px), and the old bitmap and
		/// graphics are released before being replaced.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if (this.bitmap != null)
			{
				this.bitmap.Dispose();
			}
			if (this.graphics != null)
			{
				this.graphics.Dispose();
			}
			this.bitmap = new Bitmap(Math.Max(base.ClientRectangle.Width, 1), Math.Max(base.ClientRectangle.Height, 1));
			this.graphics = Graphics.FromImage(this.bitmap);
			this.Invalidate();
			base.OnResize(e);
		}

		/// <summary>
		/// Returns false and marks the status Unknown when no power status is available, or true
		/// after refreshing both caches; either way it invalidates so OnPaint shows the new values.
		/// </summary>
		public bool UpdateBatteryLife()
		{
			if (this.powerStatus == null)
			{
				// The platform does not report its power status, so it is taken as unknown.
				this.batteryChargeStatusCache = BatteryChargeStatus.Unknown;
				this.Invalidate();
				return false;
			}
			float batteryLifePercent = this.powerStatus.BatteryLifePercent;
			// The value is a 0–1 fraction, scaled and capped at 100 (0.47 gives 47).
			if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 2)
			{
				float percent = batteryLifePercent * 100f;
				percent = Math.Min(percent, 100f);
				this.batteryLifePercentCache = Convert.ToByte(percent);
			}
			else
			{
				this.batteryLifePercentCache = Convert.ToByte(Math.Min(batteryLifePercent * 100f, 100f));
			}
			this.batteryChargeStatusCache = this.powerStatus.BatteryChargeStatus;
			this.Invalidate();
			return true;
		}

		/// <summary>
		/// Hidden from the designer and from serialization; OnPaint draws its own percentage text
		/// and never reads Text.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		[Description("The color used to display the battery life percentage.")]
		[Category("Appearance")]
		public override Color ForeColor
		{
			// Backed by the percentage brush, so OnPaint picks up a new colour without the brush
			// being rebuilt; base.ForeColor is also set so the base control's change handling
			// runs.
			get
			{
				if (this.brushPercentage != null)
				{
					return this.brushPercentage.Color;
				}
				return Color.Empty;
			}
			set
			{
				if (this.brushPercentage != null)
				{
					this.brushPercentage.Color = value;
				}
				else
				{
					this.brushPercentage = new SolidBrush(value);
				}
				base.ForeColor = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The designer writes ForeColor only when it differs from the constructor default, which
		/// ResetForeColor restores; the BorderColor and StatusBarColor pairs below follow the same
		/// pattern.
		/// </summary>
		public bool ShouldSerializeForeColor()
		{
			return this.ForeColor != Color.LightSlateGray;
		}

		public override void ResetForeColor()
		{
			this.ForeColor = Color.LightSlateGray;
		}

		[Category("Appearance")]
		[Description("The color used to display the 1 pixel border around the control.")]
		public Color BorderColor
		{
			get
			{
				if (this.penBorderColor != null)
				{
					return this.penBorderColor.Color;
				}
				return Color.Empty;
			}
			set
			{
				if (this.penBorderColor != null)
				{
					this.penBorderColor.Color = value;
				}
				else
				{
					this.penBorderColor = new Pen(value);
				}
				this.Invalidate();
			}
		}

		public bool ShouldSerializeBorderColor()
		{
			return this.BorderColor != Color.Black;
		}

		public void ResetBorderColor()
		{
			this.BorderColor = Color.Black;
		}

		[Category("Appearance")]
		[Description("The color used to display the status bar representing the percentage of battery life.")]
		public Color StatusBarColor
		{
			get
			{
				if (this.brushStatusBarColor != null)
				{
					return this.brushStatusBarColor.Color;
				}
				return Color.Empty;
			}
			set
			{
				if (this.brushStatusBarColor != null)
				{
					this.brushStatusBarColor.Color = value;
				}
				else
				{
					this.brushStatusBarColor = new SolidBrush(value);
				}
				this.Invalidate();
			}
		}

		public bool ShouldSerializeStatusBarColor()
		{
			return this.StatusBarColor != SystemColors.Highlight;
		}

		public void ResetStatusBarColor()
		{
			this.StatusBarColor = SystemColors.Highlight;
		}

		/// <summary>
		/// Returns the cached status, or Unknown when onDesktop is set, which OnPaint draws as a
		/// full charging battery.
		/// </summary>
		[Browsable(false)]
		public BatteryChargeStatus BatteryChargeStatus
		{
			get
			{
				if (BatteryLife.onDesktop)
				{
					return BatteryChargeStatus.Unknown;
				}
				return this.batteryChargeStatusCache;
			}
		}

		/// <summary>
		/// Returns 255 when onDesktop is set, otherwise the cached 0–100 value written by
		/// UpdateBatteryLife.
		/// </summary>
		[Browsable(false)]
		public byte BatteryLifePercent
		{
			get
			{
				if (BatteryLife.onDesktop)
				{
					return byte.MaxValue;
				}
				return this.batteryLifePercentCache;
			}
		}

		[Browsable(false)]
		public string TypeGroup
		{
			get
			{
				return this.typeGroup;
			}
			set
			{
				this.typeGroup = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string TypeId
		{
			get
			{
				return this.typeId;
			}
			set
			{
				this.typeId = value;
			}
		}

		[Browsable(false)]
		public string TypeName
		{
			get
			{
				return this.typeName;
			}
			set
			{
				this.typeName = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool Designing
		{
			get
			{
				return this.designing;
			}
			set
			{
				this.designing = value;
			}
		}

		/// <summary>
		/// These key names must match the ones SetProperties reads back.
		/// </summary>
		public PropertyList GetProperties()
		{
			return new PropertyList
			{
				new Property("ForeColor", new SerializerColor(this.ForeColor)),
				new Property("BorderColor", new SerializerColor(this.BorderColor)),
				new Property("StatusBarColor", new SerializerColor(this.StatusBarColor))
			};
		}

		/// <summary>
		/// A missing key falls back to the current colour, so an absent entry leaves that colour
		/// unchanged; a stored value of another type makes the cast throw.
		/// </summary>
		public void SetProperties(PropertyList properties)
		{
			SerializerColor serializerColor = (SerializerColor)properties.GetValue("ForeColor", new SerializerColor(this.ForeColor));
			this.ForeColor = serializerColor.ToColor();
			serializerColor = (SerializerColor)properties.GetValue("BorderColor", new SerializerColor(this.BorderColor));
			this.BorderColor = serializerColor.ToColor();
			serializerColor = (SerializerColor)properties.GetValue("StatusBarColor", new SerializerColor(this.StatusBarColor));
			this.StatusBarColor = serializerColor.ToColor();
		}

		private static bool onDesktop;

		/// <summary>
		/// Read once per instance; null makes UpdateBatteryLife report the status as Unknown.
		/// </summary>
		private PowerStatus powerStatus = ReadPowerStatus();

		/// <summary>
		/// Null where the platform cannot report it (Mono throws NotImplementedException).
		/// </summary>
		private static PowerStatus ReadPowerStatus()
		{
			try
			{
				return SystemInformation.PowerStatus;
			}
			catch (NotImplementedException)
			{
				return null;
			}
		}

		/// <summary>
		/// Both caches are written only by UpdateBatteryLife; the status starts as Unknown until
		/// the first successful update.
		/// </summary>
		private byte batteryLifePercentCache;

		private BatteryChargeStatus batteryChargeStatusCache = BatteryChargeStatus.Unknown;

		/// <summary>
		/// Border width; OnPaint insets the bar fill by this value plus one pixel on every side.
		/// </summary>
		private byte _borderSize = 1;

		/// <summary>
		/// Offscreen buffer sized by OnResize; the graphics field draws into it, and the two are
		/// replaced together.
		/// </summary>
		private Bitmap bitmap;

		private Graphics graphics;

		private Pen penBorderColor;

		private SolidBrush brushStatusBarColor;

		private SolidBrush lowValueStatusBarColor;

		private SolidBrush brushPercentage;

		private bool disposed;

		private int lowValue = 20;

		/// <summary>
		/// Backing stores for TypeGroup, TypeId, TypeName and Designing.
		/// </summary>
		private string typeGroup;

		private string typeId;

		private string typeName;

		private bool designing;
	}
}
