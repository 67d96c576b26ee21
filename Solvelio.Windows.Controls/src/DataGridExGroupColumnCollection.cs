/*
 * Typed list of group columns built on CollectionBase. Each method passes straight to the inner
 * List, so index range checks, ordering and duplicate handling are those of the underlying list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Solvelio.Windows.Controls
{
    public class DataGridExGroupColumnCollection : CollectionBase
    {
        public DataGridExGroupColumn this[int index]
        {
            get
            {
                // The as-cast gives null, rather than throwing, when the stored item is not a
                // group column.
                return List[index] as DataGridExGroupColumn;
            }
            set
            {
                List[index] = value;
            }
        }

        public void Add(DataGridExGroupColumn item)
        {
            List.Add(item);
        }

        public void Inset(int index, DataGridExGroupColumn item)
        {
            // Shifts later items up. An index past Count is rejected by the inner list.
            List.Insert(index, item);
        }

        public int IndexOf(DataGridExGroupColumn item)
        {
            return List.IndexOf(item);
        }

        public void Remove(DataGridExGroupColumn item)
        {
            // CollectionBase throws an ArgumentException when the item is not in the list.
            List.Remove(item);
        }

        public bool Contains(DataGridExGroupColumn item)
        {
            return List.Contains(item);
        }
    }
}
