/*
 * Ordered list of grid rows that keeps two side lists, one of plain rows and one of group rows, in
 * step with the main list. Add, Remove, Insert and Clear hide the List<T> members and route to
 * AddRow, RemoveRow and InsertRow, so each change made through this type updates all three lists.
 * Calls made through a List<DataGridExRow> reference reach the base methods instead and leave the
 * side lists untouched.
 */
using System;
using System.Collections.Generic;

namespace Solvelio.Windows.Controls
{
    public class DataGridExRowCollection : List<DataGridExRow> 
    {
        List<DataGridExRow> _rows;
        List<DataGridExRow> _groupedRows;
        public DataGridExRowCollection()
        {
            _rows = new List<DataGridExRow>();
            _groupedRows = new List<DataGridExRow>();
        }

        public void Add(DataGridExRow row)
        {
            this.AddRow(row);
        }

        public void Remove(DataGridExRow row)
        {
            this.RemoveRow(row);
        }

        public void Insert(int index, DataGridExRow row)
        {
            this.InsertRow(index, row);
        }

        public void Clear()
        {
            base.Clear();
            _rows.Clear();
            _groupedRows.Clear();
        }

        
        public void AddRow(DataGridExRow row)
        {
            base.Add(row);
            if (row.IsGrouped)
            {
                _groupedRows.Add(row);
            }
            else
            {
                _rows.Add(row);
            }
        }

        public void RemoveRow(DataGridExRow row)
        {
            base.Remove(row);
            if (row.IsGrouped)
            {
                _groupedRows.Remove(row);
            }
            else
            {
                _rows.Remove(row);
            }
        }

        /// <summary>
        /// Puts the row before the first plain row whose Index exceeds index; InsertRow does the
        /// position lookup.
        /// </summary>
        public void InsertRowAfter(int index, DataGridExRow row)
        {
            this.InsertRow(index + 1, row);
        }

        /// <summary>
        /// The index argument is a row Index value, not a list position. GetInsertIndex turns it
        /// into a position twice: in the main list it looks only at plain rows, whatever kind the
        /// new row is, and in the side list it looks at rows of the new row's own kind.
        /// </summary>
        public void InsertRow(int index, DataGridExRow row)
        {
            int insertIndex = GetInsertIndex(index, this, false);
            base.Insert(insertIndex, row);
            List<DataGridExRow> list = null;
            if (row.IsGrouped)
            {
                list = _groupedRows;
            }
            else
            {
                list = _rows;
            }
            // Side lists hold rows of one kind only, so here every entry takes part in the
            // comparison.
            insertIndex = GetInsertIndex(index, list, row.IsGrouped);
            list.Insert(insertIndex, row);
        }

        /// <summary>
        /// Finds the position of the first row of the same kind with the given Index or a larger
        /// one, otherwise one past the last smaller Index.
        /// </summary>
        public static int GetInsertIndex(int index, List<DataGridExRow> list, bool isGroup)
        {
            // Example with Index values 1, 3, 5: index 4 passes 1 and 3 and stops at 5, giving 2;
            // index 3 stops at the equal row, giving 1, so the new row goes before it. Rows of the
            // other kind are skipped, and an empty list gives 0.
            int insertIndex = 0;
            for(int i = 0; i < list.Count; i ++)
            {
                if (list[i].IsGrouped == isGroup)
                {
                    if (index == list[i].Index)
                    {
                        insertIndex = i;
                        break;
                    }
                    else if (index < list[i].Index)
                    {
                        insertIndex = i;
                        break;
                    }
                    else
                    {
                        insertIndex = i + 1;
                    }
                }
            }
            if (insertIndex < 0)
            {
                insertIndex = 0;
            }
            return insertIndex;
        }
    }
}
