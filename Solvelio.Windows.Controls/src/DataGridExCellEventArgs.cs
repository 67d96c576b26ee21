/*
 * Carries a grid cell's row index and column mapping name to handlers of a cell event, either
 * through the two-argument constructor or the settable properties.
 */
using System;

namespace Solvelio.Windows.Controls {
    public class DataGridExCellEventArgs : EventArgs {
        private int _rowIndex;
        private string _columnMappingName;

        public string ColumnMappingName {
            get {
                return _columnMappingName;
            }
            set {
                _columnMappingName = value;
            }
        }
        public int RowIndex {
            get {
                return _rowIndex;
            }
            set {
                _rowIndex = value;
            }
        }

        /// <summary>
        /// The parameterless form leaves RowIndex at 0 and ColumnMappingName null until they are
        /// set.
        /// </summary>
        public DataGridExCellEventArgs() {
        }

        public DataGridExCellEventArgs(int rowIndex, string columnName) {
            _rowIndex = rowIndex;
            _columnMappingName = columnName;
        }
    }

    /// <summary>
    /// Handler signature that receives the sender and the cell arguments.
    /// </summary>
    public delegate void DataGridExCellEventHandler(object sender, DataGridExCellEventArgs e);
}
