/*
 * Holds the settings for one grouped grid column: its name, the aggregate to apply and,
 * optionally, a property descriptor. The column style can only be read through the getter, so it
 * is set from within the assembly or by a subclass.
 */
using System.ComponentModel;

namespace Solvelio.Windows.Controls
{
    public class DataGridExGroupColumn
    {
        public string ColumnName;
        public AggregateEnum Aggregate;
        protected internal DataGridExColumnStyle column;
        protected PropertyDescriptor _propdesc;

        public PropertyDescriptor Propdesc
        {
            get { return _propdesc; }
            set { _propdesc = value; }
        }
        
        protected internal DataGridExColumnStyle Column
        {
            get { return column; }
        }

        /// <summary>
        /// Aggregate keeps the enum's default value with this constructor.
        /// </summary>
        public DataGridExGroupColumn(string columnName)
        {
            this.ColumnName = columnName;
        }

        public DataGridExGroupColumn(string columnName, AggregateEnum aggregate)
        {
            this.ColumnName = columnName;
            this.Aggregate = aggregate;
        }
    }
}
