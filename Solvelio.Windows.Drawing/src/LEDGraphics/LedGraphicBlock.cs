/*
 * Holds the placement, text and per-line layout settings of one block on an LED panel; it only
 * stores values and draws nothing itself.
 */
using System.Drawing;


namespace Solvelio.Windows.Drawing.LEDGraphics {  
    /// <summary>
    /// 代表显示在LED面板上的单个区块
    /// </summary>

    public class LedGraphicBlock
    {


        private Rectangle bounds;
        private string name;
        private string text;
        /// <summary>
        /// Defaults to true, while lineAlignment starts at StringAlignment.Near and lineHeight at
        /// 0.
        /// </summary>
        private bool showUnit = true;
        private int lineHeight;
        private StringAlignment lineAlignment;
     
        /// <summary>
        /// 是否显示单位，主要用于SegmentBlock
        /// </summary>
        public bool ShowUnit
        {
            get { return showUnit; }
            set { showUnit = value; }
        }

        /// <summary>
        /// 每一行的相对位置
        /// </summary>
        public StringAlignment LineAlignment
        {
            get { return lineAlignment; }
            set { lineAlignment = value; }
        }
        /// <summary>
        /// 每一行的高度，为0时使用区块的高度
        /// </summary>
        public int LineHeight
        {
            // A stored 0 falls back to the current block height: with Bounds height 24 the getter
            // returns 24 until LineHeight is set, say to 12. Setting 0 again restores the
            // fallback.
            get { return lineHeight == 0 ? bounds.Height : lineHeight; }
            set { lineHeight = value; }
        }

        /// <summary>
        /// 区块显示的文字
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// 区块在面板上的大小及位置
        /// </summary>
        public Rectangle Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        /// <summary>
        /// 区块名
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
