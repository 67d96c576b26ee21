/*
 * Renders a receipt's item table into a bitmap by reading the rows of a bound list through
 * per-column property descriptors. Setting DataSource gets a CurrencyManager from the control's
 * BindingContext, and each column mapping is resolved to a PropertyDescriptor by its source field
 * name. Update paints into a fixed-height scratch bitmap and then copies the used height into
 * Content. Paint draws, from top to bottom, a summary (a SummaryPaint handler or the Texts), a
 * header row, a dashed line, one line per list item, another dashed line and an optional
 * TotalPaint section. Column widths come from each column's WidthPortion out of RowSize.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using Solvelio.Windows.Controls.Printing;
using Solvelio.Windows.Drawing;

namespace Solvelio.Windows.Controls.Printing
{
	/// <summary>
	/// BillContent 打印小票的内容体
	/// </summary>
	public class BillBody:UserControl
	{

		private object _dataSource;
		
		/// <summary>
		/// Scratch surface, MAX_CONTENT_HEIGHT pixels tall, that Update recreates and Paint draws
		/// into before the used part is copied to _content.
		/// </summary>
		protected Bitmap gxBitmap;

		protected Graphics gxGraphics;

		/// <summary>
		/// Fixed height of the scratch bitmap, so a bill can use at most this many pixels of
		/// height.
		/// </summary>
		public const int MAX_CONTENT_HEIGHT = 4096;

		/// <summary>
		/// Final image, cropped to the painted height; it is replaced on each Paint.
		/// </summary>
		private Image _content;
		private Padding _padding = new Padding(0);
		
		/// <summary>
		/// Columns keyed by upper-cased field name, so lookups elsewhere use "NAME", "DISCOUNT" and
		/// so on.
		/// </summary>
		private Dictionary<string, BillContentColumn> _mappings = new Dictionary<string, BillContentColumn>();		

		/// <summary>
		/// Gives the row count and the row objects to Paint and GetColumnValue; it stays null until
		/// DataSource is set.
		/// </summary>
		private CurrencyManager _cm;

		private static StringFormat _leftCenterStringFormat;
		private static StringFormat _rightCenterStringFormat;
		/// <summary>
		/// Divisor for column widths: a column gets WidthPortion/RowSize of ClientWidth.
		/// </summary>
		private int _rowSize = 48;
		private bool _drawSplitLine = true;
		private bool _isDiscountOff = false;
		private BillTextCollection texts = new BillTextCollection();

		/// <summary>
		/// Occurs when Summary Paint
		/// </summary>
		public event BillPaintEventHandler SummaryPaint;

		/// <summary>
		/// Occurs when Total Paint
		/// </summary>
		public event BillPaintEventHandler TotalPaint;

		public BillTextCollection Texts{
			get{return this.texts;}set{this.texts = value;}
		}

		/// <summary>
		/// body width, except Padding.Left and Padding.Right
		/// </summary>
		public int ClientWidth{
			get{return this.Width - this.Padding.Left - this.Padding.Right;}
		}

		/// <summary>
		/// whether draw split dot line or not
		/// </summary>
		public bool DrawSplitLine{
			get{return _drawSplitLine;}set{_drawSplitLine = value;}
		}

		/// <summary>
		/// no discount value
		/// </summary>
		public decimal NoDiscountValue{
			// Builds 100.00 (10000 with scale 2); a row whose discount equals this is treated as
			// undiscounted.
			get{return new decimal(10000, 0, 0, false, 2);}
		}

		/// <summary>
		/// if is discount off, discount value equal (NoDiscountValue - discount)
		/// </summary>
		public bool IsDiscountOff{
			// When true, a discount of 85 is printed as 15%.
			get{return _isDiscountOff;}set{_isDiscountOff = value;}
		}

		/// <summary>
		/// total number of row size
		/// </summary>
		public int RowSize{
			get{return _rowSize;}set{_rowSize = value;}
		}

		public Image Content	{
			// Paints only on first access; later reads return the cached image until Update is
			// called again.
			get{if(_content == null)Update();return _content;}			
		}

		/// <summary>
		/// Shadows the inherited Control.Padding, so ClientWidth and all drawing use this field's
		/// value.
		/// </summary>
		public Padding Padding{
			get{return _padding;}set{_padding = value;}
		}
		
		public object DataSource	{
			
			// Binding also re-resolves every column's descriptor against the new source's item
			// properties.
			set{BindDataSource(value);}
			get{return _dataSource;}
		}

		/// <summary>
		/// Shared formats: both center text vertically; one aligns it left (Near), the other right
		/// (Far).
		/// </summary>
		static BillBody()
		{
			_leftCenterStringFormat = new StringFormat( );
			_leftCenterStringFormat.Alignment = StringAlignment.Near;
			_leftCenterStringFormat.LineAlignment = StringAlignment.Center;
			
			_rightCenterStringFormat = new StringFormat( );
			_rightCenterStringFormat.Alignment = StringAlignment.Far;
			_rightCenterStringFormat.LineAlignment = StringAlignment.Center;
		}
		
		public BillBody()
		{
			// Name's portion is not used in width calculation, because CalculateColumnWidth gives
			// Name whatever width is left.
			SetMapping("Name", "Name", "Name", 18);
			SetMapping("Discount", "Discount", "Dsc", 8);
			SetMapping("Price", "Price", "Price", 7);
			// A portion of 0 gives this column no width; PaintRow only reads it to decide how to
			// merge columns.
			SetMapping("OriginalPrice", "OriginalPrice", "OriginalPrice", 0);
			SetMapping("Qty", "Qty", "Qty", 7);
			SetMapping("Amount", "Amount", "Amount", 8);
			
			this.BackColor = Color.White;
			this.ForeColor = Color.Black;
			this.Width = 384;

			this.Font = new Font(BillDocument.DEFAULT_FONTNAME, 14, FontStyle.Regular);
		}

		/// <summary>
		/// Keys are upper-cased, so "qty" and "Qty" update the same column; an existing column is
		/// changed in place and descriptors are re-resolved at once.
		/// </summary>
		public void SetMapping(string fieldName, string srcFieldName, string headerText, int widthProtion){
			string key = fieldName.ToUpperInvariant();
			if(_mappings.ContainsKey(key)){
				_mappings[key].SrcFieldName = srcFieldName;
				_mappings[key].HeaderText = headerText;
				_mappings[key].WidthPortion = widthProtion;
				ResetMappings();
				return;
			}

			BillContentColumn column = new BillContentColumn();
			column.FieldName = key;
			column.SrcFieldName = srcFieldName;
			column.HeaderText = headerText;
			column.WidthPortion = widthProtion;
			
			_mappings.Add(key, column);
			ResetMappings();
		}

		private void BindDataSource(object dataSource){
			// _cm must be assigned before ResetMappings so descriptors come from the new source's
			// properties.
			_cm = BindingContext[dataSource] as CurrencyManager;
			ResetMappings();
			_dataSource = dataSource;
		}

		private void ResetMappings(){
			// Without a bound manager, previously resolved descriptors stay unchanged; a source
			// field name the item properties lack yields a null PropDesc.
			if(_cm != null){
				PropertyDescriptorCollection props = _cm.GetItemProperties();
				foreach(KeyValuePair<string, BillContentColumn> pair in _mappings)
					 pair.Value.PropDesc = props[pair.Value.SrcFieldName];
			}
		}
		
		/// <summary>
		/// Paint GDI Graphics 
		/// </summary>
		public void Update(){
			if(gxGraphics != null)
				gxGraphics.Dispose();
			if(gxBitmap != null)
				gxBitmap.Dispose();
			
			// The scratch height does not depend on the row count; Paint later crops to the height
			// it really used.
			gxBitmap = new Bitmap(this.Width, MAX_CONTENT_HEIGHT);
			gxGraphics = Graphics.FromImage(gxBitmap);
						
			Paint(gxGraphics);			
		}

		/// <summary>
		/// Paint Graphics
		/// </summary>
		protected virtual void Paint(Graphics graphics){
			
			// Checked before any drawing, so a missing source throws instead of yielding a blank
			// image.
			if(DataSource == null){
				throw new ArgumentNullException("DataSource", "BillContent.DataSource can not be null");
			}

			//Update Column Width
			CalculateColumnWidth();
			
			graphics.Clear(BackColor);
			
			int y = Padding.Top;
			if(SummaryPaint != null){
				// The handler returns the height it drew, which is added to y; PaintSummary
				// instead returns the new absolute y, which is why it is assigned.
				y += SummaryPaint(this, new BillPaintEventArgs(graphics, 
					new Rectangle(Padding.Left, y, this.ClientWidth, 0), y));
			}else{
				// Without a hook the body's own Texts are the summary.
				y = PaintSummary(graphics, y);
			}

			//draw rowheader
			y += PaintRowHeader(graphics, y);

			//draw split line
			if(DrawSplitLine)
				y += PaintSplitLine(graphics, y);

			//draw detail
			for(int i=0; i<_cm.Count; i++){				
				// Each row's height is the height of its name text, so rows can differ in height.
				y += PaintRow(graphics, y, i);
			}

			//draw split line
			if(DrawSplitLine)
				y += PaintSplitLine(graphics, y);

			//total paint
			if(TotalPaint != null){
				y+=TotalPaint(this, new BillPaintEventArgs(graphics, 
					new Rectangle(Padding.Left, y, this.ClientWidth, 0), y));
			}
			
			// y now holds the full painted height; the copy below draws the whole scratch bitmap
			// into a Width×y bitmap, which keeps only its top y pixels.
			y += Padding.Bottom;
			
			if(_content != null){_content.Dispose();}
			_content = new Bitmap(Width, y);
			Graphics g = Graphics.FromImage(_content);
			try{
				g.DrawImage(gxBitmap, 0, 0);
			}finally{
				if(g != null){g.Dispose();}
			}
		}

		protected int PaintSplitLine(Graphics graphics, int y){
			Pen pen = new Pen(Color.Black);
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			// The dashed line is drawn one pixel below y, and the method always reports 2 pixels
			// used.
			y = y +1;
			graphics.DrawLine(pen, Padding.Left, y, Padding.Left + ClientWidth, y);
			pen.Dispose();
			return 2;
		}

		protected virtual int PaintRowHeader(Graphics graphics, int y){
			SizeF sizeF = graphics.MeasureString(_mappings["NAME"].HeaderText, Font);
			// All headers share the height measured for the Name header text.
			int height = (int)sizeF.Height;

			//Name
			Rectangle rect = new Rectangle(Padding.Left, y, _mappings["NAME"].Width, height);
			graphics.DrawString(_mappings["NAME"].HeaderText, Font, DrawingElement.GetSolidBrush(ForeColor), rect, _leftCenterStringFormat);
			//Discount
			rect = new Rectangle(rect.Right, rect.Top, _mappings["DISCOUNT"].Width, rect.Height);
			graphics.DrawString(_mappings["DISCOUNT"].HeaderText, this.Font, DrawingElement.GetSolidBrush(this.ForeColor), rect, _rightCenterStringFormat);
			//Price
			rect = new Rectangle(rect.Right, rect.Top, _mappings["PRICE"].Width, rect.Height);
			graphics.DrawString(_mappings["PRICE"].HeaderText, this.Font, DrawingElement.GetSolidBrush(this.ForeColor), rect, _rightCenterStringFormat);
			//Qty
			rect = new Rectangle(rect.Right, rect.Top, _mappings["QTY"].Width, rect.Height);
			graphics.DrawString(_mappings["QTY"].HeaderText, this.Font, DrawingElement.GetSolidBrush(this.ForeColor), rect, _rightCenterStringFormat);
			//Amount
			rect = new Rectangle(rect.Right, rect.Top, _mappings["AMOUNT"].Width, rect.Height);
			graphics.DrawString(_mappings["AMOUNT"].HeaderText, this.Font, DrawingElement.GetSolidBrush(this.ForeColor), rect, _rightCenterStringFormat);

			// Each header rectangle starts at the previous one's Right, so columns follow the
			// widths from CalculateColumnWidth.
			return rect.Height;
		}
		
		protected virtual int PaintRow(Graphics graphics, int y, int rowNum){
			string name = Convert.ToString(GetColumnValue("NAME", rowNum));
			decimal discount = Convert.ToDecimal(GetColumnValue("DISCOUNT", rowNum));
			decimal price = Convert.ToDecimal(GetColumnValue("PRICE", rowNum));
			decimal qty = Convert.ToDecimal(GetColumnValue("QTY", rowNum));
			decimal amount = Convert.ToDecimal(GetColumnValue("AMOUNT", rowNum));

			decimal originalPrice = price;
			// Original price is optional; when its field is unresolved it defaults to price, which
			// counts as "price unchanged" below.
			if(_mappings["ORIGINALPRICE"].PropDesc != null){
				originalPrice = Convert.ToDecimal(GetColumnValue("ORIGINALPRICE", rowNum));
			}
			
			SizeF sizeF = graphics.MeasureString(name, this.Font);
			int height = (int) sizeF.Height;
			
			Rectangle rect;
			
			int nameWidth = _mappings["NAME"].Width;
			bool drawDiscount = true;
			bool drawPrice = true;
			bool drawQty = true;
			
			// With default widths (Name 144, Discount 64, Price 56, Qty 56), an undiscounted row's
			// name spans 208 px. If qty is 1, price equals originalPrice and the name is wider
			// than 208, the name also takes Price (264 px). If it is wider than 264, it takes Qty
			// too (320 px), leaving only Amount.
			if(discount == NoDiscountValue){
				if(qty == 1 && price == originalPrice && sizeF.Width > _mappings["NAME"].Width + _mappings["DISCOUNT"].Width){
					if(sizeF.Width > _mappings["NAME"].Width + _mappings["DISCOUNT"].Width + _mappings["PRICE"].Width){
						nameWidth = nameWidth + _mappings["DISCOUNT"].Width + _mappings["PRICE"].Width + _mappings["QTY"].Width;
						drawDiscount = false;
						drawPrice = false;
						drawQty = false;
					}else{
						nameWidth = nameWidth + _mappings["DISCOUNT"].Width + _mappings["PRICE"].Width;
						drawDiscount = false;
						drawPrice = false;					
					}
				}else{
					nameWidth = nameWidth + _mappings["DISCOUNT"].Width;
					drawDiscount = false;
				}
			}

			// Because every later rectangle starts at rect.Right, widening the name moves the
			// remaining columns to their usual x positions.
			rect = new Rectangle(Padding.Left, y, nameWidth, height);
			graphics.DrawString(name, this.Font, DrawingElement.GetSolidBrush(this.ForeColor), rect, _leftCenterStringFormat);
			
			if(drawDiscount){
				rect = new Rectangle(rect.Right, rect.Top, _mappings["DISCOUNT"].Width, rect.Height);
				discount = this.IsDiscountOff ? (NoDiscountValue - discount) : discount;
				graphics.DrawString(GetNumberText(discount) + "%", this.Font, DrawingElement.GetSolidBrush(this.ForeColor), rect, _rightCenterStringFormat);
			}

			if(drawPrice){
				rect = new Rectangle(rect.Right, rect.Top, _mappings["PRICE"].Width, rect.Height);
				graphics.DrawString(FormatNumber(price).ToString(), this.Font, DrawingElement.GetSolidBrush(this.ForeColor), rect, _rightCenterStringFormat);
			}

			if(drawQty){
				rect = new Rectangle(rect.Right, rect.Top, _mappings["QTY"].Width, rect.Height);
				graphics.DrawString(GetNumberText(qty), this.Font, DrawingElement.GetSolidBrush(this.ForeColor), rect, _rightCenterStringFormat);
			}
			
			rect = new Rectangle(rect.Right, rect.Top, _mappings["AMOUNT"].Width, rect.Height);
			graphics.DrawString(FormatNumber(amount).ToString(), this.Font, DrawingElement.GetSolidBrush(this.ForeColor), rect, _rightCenterStringFormat);

			
			return rect.Height;
		}

		private void DrawString(Graphics graphics, string text, int height, StringFormat sf, ref Rectangle rect){
			// Renders at a fixed 24pt into a bitmap the size of the measured text, then stretches
			// it into rect at twice the given height; rect.Height is updated through ref so the
			// caller sees the doubled height.
			Font font = new Font(Font.Name, 24, FontStyle.Regular);
			SizeF sizeString = graphics.MeasureString(text, font);
			int h = (int) sizeString.Height;
			int width = (int) graphics.MeasureString(text, font).Width;
			
			Bitmap gxBitmap = new Bitmap(width, h);
			try{
				Graphics gxGraphics = Graphics.FromImage(gxBitmap);
				try{
					gxGraphics.Clear(this.BackColor);
					Rectangle layoutRect = new Rectangle(0, 0, rect.Width, h);
					
					gxGraphics.DrawString(text, font, DrawingElement.GetSolidBrush(this.ForeColor), layoutRect, sf);
				}finally{
					if(gxGraphics != null){gxGraphics.Dispose();}
				}
				
				height = height * 2;
				rect.Height = height;
				Rectangle rectDest = new Rectangle(rect.X, rect.Y, rect.Width, height);
				Rectangle rectSrc = new Rectangle(0, 0, gxBitmap.Width, gxBitmap.Height);
				graphics.DrawImage(gxBitmap, rect, rectSrc,GraphicsUnit.Pixel);
			}finally{
				if(gxBitmap != null){gxBitmap.Dispose();}
			}
		}

		/// <summary>
		/// paint Summary
		/// </summary>
		protected virtual int PaintSummary(Graphics graphics, int y){			
			foreach(BillText desc in texts){
				// The font size comes from each entry's Size; the row height is measured from
				// Text, not Title.
				Font font = new Font(Font.Name, BillText.GetFontSize(desc.Size), FontStyle.Regular);
				SizeF sizeTitle = graphics.MeasureString(desc.Text, font);
				Rectangle rect = new Rectangle(Padding.Left, y, ClientWidth, (int)sizeTitle.Height);
				
				// Title is drawn left and Text right, inside the same full-width rectangle.
				graphics.DrawString(desc.Title, font, DrawingElement.GetSolidBrush(this.ForeColor), rect, _leftCenterStringFormat);
				graphics.DrawString(desc.Text, font, DrawingElement.GetSolidBrush(this.ForeColor), rect, _rightCenterStringFormat);
				font.Dispose();
				
				y = y + rect.Height;
			}
			
			return y;
		}
		
		/// <summary>
		/// Whole numbers print without decimals (2.00 → "2"); others go through FormatNumber (1.5 →
		/// "1.50"). Whole numbers outside the Int32 range make Convert.ToInt32 throw
		/// OverflowException.
		/// </summary>
		private string GetNumberText(decimal number){
			decimal fraction = number - decimal.Truncate(number);
			string text = string.Empty;
			if(fraction == 0)
				text = Convert.ToInt32(number).ToString();
			else
				text = FormatNumber(number).ToString();
			
			return text;
		}

		/// <summary>
		/// fieldName must be an upper-cased key. An unknown key throws ArgumentException, and a
		/// column whose source field was not resolved throws NullReferenceException.
		/// </summary>
		private object GetColumnValue(string fieldName, int rowNum){
			if(!_mappings.ContainsKey(fieldName))
				throw new ArgumentException("field[" + fieldName + "] not exist");

			if(_mappings[fieldName].PropDesc == null)
				throw new NullReferenceException("field[" + fieldName + "]'s PropDesc is null.");

			return _mappings[fieldName].PropDesc.GetValue(_cm.List[rowNum]);
		}

		private void CalculateColumnWidth(){
			// Defaults with Width 384, no padding and RowSize 48: 8×384/48 = 64 for Discount and
			// Amount, and 7×384/48 = 56 for Price and Qty.
			_mappings["DISCOUNT"].Width = _mappings["DISCOUNT"].WidthPortion * this.ClientWidth / RowSize;
			_mappings["PRICE"].Width = _mappings["PRICE"].WidthPortion * this.ClientWidth / RowSize;	
			_mappings["QTY"].Width = _mappings["QTY"].WidthPortion * this.ClientWidth / RowSize;	
			_mappings["AMOUNT"].Width = _mappings["AMOUNT"].WidthPortion * this.ClientWidth / RowSize;
			// Name takes the remainder (384−64−56−56−64 = 144), which also absorbs the pixels lost
			// to integer division.
			_mappings["NAME"].Width = this.ClientWidth - _mappings["DISCOUNT"].Width - _mappings["PRICE"].Width - _mappings["QTY"].Width - _mappings["AMOUNT"].Width;
		}
		
		/// <summary>
		/// Appending zeros gives the value at least two decimal places before rounding, so ToString
		/// shows two decimals. For example, 3 becomes "3.00" → 3.00, and 2.345 becomes "2.34500",
		/// which rounds away from zero to 2.35.
		/// </summary>
		public static decimal FormatNumber(decimal dDec) 
		{
			string text;
			if(dDec.ToString(CultureInfo.InvariantCulture).IndexOf('.') >= 0) 
				text = dDec.ToString(CultureInfo.InvariantCulture) + "00"; 
			else
				text = dDec.ToString(CultureInfo.InvariantCulture) + ".00";

			return Math.Round(decimal.Parse(text, CultureInfo.InvariantCulture), 2, MidpointRounding.AwayFromZero);		
 		} 

		protected override void Dispose( bool disposing )
		{
			if (disposing) 
			{				
				// Update always creates gxGraphics together with gxBitmap, so both are disposed
				// when the bitmap exists.
				if(gxBitmap != null){
					gxGraphics.Dispose();
					gxBitmap.Dispose();
				}
				if(_content != null){
					_content.Dispose();
				}
			}
			base.Dispose(disposing); 
		}
	}

	/// <summary>
	/// BillContentColumn
	/// </summary>
	public class BillContentColumn{
		/// <summary>
		/// Holds one column's mapping: its source field, header text and width portion, plus the
		/// resolved descriptor and the pixel Width that CalculateColumnWidth sets before each
		/// paint.
		/// </summary>
		string _fieldName;
		string _srcFieldName;
		int _width;
		System.ComponentModel.PropertyDescriptor _propdesc;
		int _widthPortion;
		string _headerText;

		public string HeaderText	{
			get{return _headerText;}set{_headerText = value;}
		}

		public int WidthPortion	{
			get{return _widthPortion;}set{_widthPortion = value;}
		}
		
		public string FieldName	{
			get{return _fieldName;}set{_fieldName = value;}
		}

		public string SrcFieldName	{
			get{return _srcFieldName;}set{_srcFieldName = value;}
		}

		public PropertyDescriptor PropDesc	{
			get{return _propdesc;}set{_propdesc = value;}
		}

		public int Width	{
			get{return _width;}set{_width = value;}
		}
		
		public BillContentColumn(){}
	}
}
