/*
 * Holds a start and an end index as two public fields, set together by the constructor.
 */
namespace Solvelio.Windows.Controls
{
    public struct PageRange
    {
        public int StartIndex;
        public int EndIndex;

        public PageRange(int startIndex, int endIndex)
        {
            this.StartIndex = startIndex;
            this.EndIndex = endIndex;
        }
    }
}
