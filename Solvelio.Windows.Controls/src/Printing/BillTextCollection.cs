/*
 * Holds bill text entries, each with a title, text and size level, in a plain list.
 */
using System.Collections.Generic;

namespace Solvelio.Windows.Controls.Printing
{
    public class BillTextCollection:List<BillText>
    {
        public BillTextCollection()
        {

        }
    }

    public class BillText
    {
        private string _title;
        private string _text;
        private int _size;



        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public static int GetFontSize(int size)
        {
            // Each size step adds 3 to a base of 12, so size 0 gives 12 and size 2 gives 18; there
            // is no range check, so size -4 gives 0.
            return 12 + (size * 3);
        }
    }
}
