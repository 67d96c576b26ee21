/*
 * Keeps a DataGridEx's column styles in an ordered list whose add, insert and remove methods stamp
 * each added column with the owning grid and raise ColumnAddedOrRemoved after every change.
 * Columns can also be looked up by mapping name.
 */
using System;
using System.Collections.Generic;

namespace Solvelio.Windows.Controls
{
    public class DataGridExColumnCollection : List<DataGridExColumnStyle>
    {
        public event EventHandler ColumnAddedOrRemoved;
        /// <summary>
        /// These methods hide the List members rather than override them. Owner is set and the
        /// event raised only when the call is made through this type.
        /// </summary>
        public new void Add(DataGridExColumnStyle item)
        {
            item.Owner = _owner;
            base.Add(item);
            RaiseChanged();
        }
        public new void Insert(int index, DataGridExColumnStyle item)
        {
            item.Owner = _owner;
            base.Insert(index, item);
            RaiseChanged();
        }
        public new void Remove(DataGridExColumnStyle item)
        {
            base.Remove(item);
            RaiseChanged();
        }
        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            RaiseChanged();
        }
        /// <summary>
        /// Raises the event even when nothing matched and the returned count is 0.
        /// </summary>
        public new int RemoveAll(Predicate<DataGridExColumnStyle> match)
        {
            int count = base.RemoveAll(match);
            RaiseChanged();
            return count;
        }
        public new void Clear()
        {
            base.Clear();
            RaiseChanged();
        }
        private void RaiseChanged()
        {
            if (ColumnAddedOrRemoved != null)
            {
                ColumnAddedOrRemoved(this, EventArgs.Empty);                
            }
        }

        internal DataGridEx _owner;

        /// <summary>
        /// Case-insensitive search by MappingName that returns the first match in list order, or
        /// null when none matches.
        /// </summary>
        public DataGridExColumnStyle this[string mappingName]

        {
            get {
                foreach (DataGridExColumnStyle column in this)
                {
                    if (string.Compare(mappingName, column.MappingName, true) == 0)
                    {
                        return column;
                    }
                }
                return null;
            }

        }

    }
}
