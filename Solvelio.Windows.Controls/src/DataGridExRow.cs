/*
 * Rows for the extended grid. A plain row records its position, whether it is a group row and a
 * free tag. A grouped row also keeps a key/value table whose entries can be accumulated with Sum
 * or Count. Aggregation goes through the three-argument Add, called once for each contributing
 * value; the two-argument Add and the indexer store values directly.
 */
using System;
using System.Collections;

namespace Solvelio.Windows.Controls
{
    public class DataGridExRow 
    {
        public int Index;
        public bool IsGrouped;
        public object Tag;

        public override string ToString()
        {
            // Gives text such as "3,True,", because a null Tag formats as empty.
            return string.Format("{0},{1},{2}", Index, IsGrouped, Tag);
        }
    }

    public class DataGridExGroupedRow : DataGridExRow 
    {
        protected Hashtable _values = new Hashtable();

        public object this[object key]
        {
            get { return _values[key]; }
            set { _values[key] = value; }
        }

        public void Add(object key, object value)
        {
            // Hashtable.Add throws on a key that is already present; the indexer overwrites
            // instead.
            this._values.Add(key, value);
        }

        /// <summary>
        /// Sum: adding 5 and then 2.5 leaves 7.5 as a decimal. Count: the first call stores 1
        /// whatever the value, and each later call adds 1. Any other aggregate keeps the first
        /// value and ignores later ones.
        /// </summary>
        public void Add(object key, object value, AggregateEnum aggregate)
        {
            if (_values.ContainsKey(key))
            {
                switch (aggregate)
                {
                    case AggregateEnum.Sum:
                        // Convert.ToDecimal turns a null value into 0, so a null adds nothing to
                        // the sum.
                        _values[key] = Convert.ToDecimal(value) + Convert.ToDecimal(_values[key]);
                        break;
                    case AggregateEnum.Count:
                        _values[key] = Convert.ToInt32(_values[key]) + 1;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (aggregate)
                {
                    case AggregateEnum.Count:
                        _values.Add(key, 1);
                        break;
                    default:
                        _values.Add(key, value);
                        break;
                }
            }
        }
        
        public bool ContainsKey(object key)
        {
            return this._values.ContainsKey(key);
        }

        public override string ToString()
        {
            string s = base.ToString();
            // Appends "[key:value,...]" with a trailing comma, in the Hashtable's enumeration
            // order.
            if (_values != null)
            {
                s += "[";
                foreach (DictionaryEntry de in _values)
                {
                    s += string.Format("{0}:{1},", de.Key, de.Value);
                }
                s += "]";
            }
            return s;
        }


    }
}
