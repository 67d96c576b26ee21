/*
 * Paints one text cell: it reads the bound value, lets ColumnPaint handlers change the text or
 * take over drawing, then fills the background and draws the text. The three Paint overloads form
 * a chain, each calling the next, so a subclass can override the step it needs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Solvelio.Windows.Drawing;
using System.Drawing.Design;
namespace Solvelio.Windows.Controls
{
    public class DataGridExTextBoxColumn : DataGridExColumnStyle
    {
        private string _textFormat;
        public string TextFormat
        {
            get { return _textFormat; }
            set { _textFormat = value; }
        }

        public DataGridExTextBoxColumn()
        {
        }

        public DataGridExTextBoxColumn(string mapping, string headerText)
            : base(mapping, headerText)
        {
        }

        public override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {

            string cellTextValue = string.Empty;
            try
            {
                // Convert.ToString turns a null value into an empty string. An unresolved
                // MappingName leaves _propdesc null and lands in the catch below, while a bad row
                // index still propagates.
                cellTextValue = Convert.ToString(this._propdesc.GetValue(source.List[rowNum]));
            }
            catch (NullReferenceException e)
            {
                // Rethrows with the mapping name in the message and the original exception kept as
                // the inner exception.
                throw new System.NullReferenceException(string.Format("Column[{0}] may not exsit.", this.MappingName), e);
            }


            Paint(g, bounds, cellTextValue, rowNum);

        }
        public virtual void Paint(Graphics g, Rectangle bounds, string value, int rowNum)
        {
            bool handled = false;
            // A handler may replace the text and may set Handled to suppress the default
            // background and text drawing.
            if (this.ColumnPaintEventHandler != null)
            {
                DataGridExColumnPaintEventArgs ee = new DataGridExColumnPaintEventArgs(g, bounds, value, rowNum);
                this.ColumnPaintEventHandler(this, ee);
                handled = ee.Handled;
                value = ee.Text;
            }

            if (handled) return;

            this.Paint(g, bounds, value, rowNum, this.GetBackColorToPaint(rowNum), this.GetForeColorToPaint(rowNum));

        }




        public virtual void Paint(Graphics g, Rectangle bounds, string value, int rowNum, Color backColor, Color foreColor)
        {
            if (!string.IsNullOrEmpty(this.TextFormat))
            {
                try
                {
                    // The value fills {0}; for example, "[{0}]" turns "5" into "[5]". A malformed
                    // format is swallowed and the text is left unchanged.
                    value = string.Format(this.TextFormat, value);
                }
                catch
                {
                }
            }

            if (this._lineNum != 0 && !string.IsNullOrEmpty(this.HeaderText))
            {
                value = this.HeaderText + ": " + value;
            }
            // Fills the background first so that the text is drawn on top of it.
            g.FillRectangle(DrawingElement.GetSolidBrush(backColor), bounds);

            this.Owner._render.DrawCellText(g, value, this.Font, foreColor, bounds, _stringFormat);
        }
    }
}
