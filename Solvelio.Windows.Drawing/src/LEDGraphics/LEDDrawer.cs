/*
 * Draws text onto an LED bitmap one character at a time, using bitmap fonts that share a single
 * character height. GetFont sends each character to one of three LEDFont slots: codes 0 to 20 go
 * to SpecialFont, codes 127 and above (except U+FFE5) go to SBCFont, and all others go to Font.
 * MeasureString adds up per-character widths. The rectangle overload of DrawString uses those same
 * widths to right-align, center or clip text inside a box. ToSBC and ToDBC convert between
 * half-width ASCII and full-width forms using the fixed offset 65248.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace Solvelio.Windows.Drawing.LEDGraphics
{
    /// <summary>
    /// LEDDrawer类，LED绘制器
    /// </summary>
    public class LEDDrawer
    {
        private static string applicationStartupPath = Application.StartupPath;
        private LEDFont font = null;
        /// <summary>
        /// Size.Height is the height MeasureString reports for every string.
        /// </summary>
        public Size Size { get; set; }

        public LEDFont SBCFont { get; set; }

        public LEDFont Font { get; set; }

        public LEDFont SpecialFont { get; set; }

        public LEDDrawer(Size size)
        {
            Size = size;
        }

        /// <summary>
        /// Puts the loaded font into Font or SBCFont according to its IsSBC flag, replacing
        /// whatever was there before. SpecialFont is never assigned here.
        /// </summary>
        public Size LoadFile(string filePath)
        {
            var font = new LEDFont(filePath);
            if (!font.IsSBC) this.Font = font;
            else this.SBCFont = font;
            return font.CharSize;
        }

        /// <summary>
        /// MeasureString(string s)方法
        /// </summary>
        public Size MeasureString(string s)
        {
            // Characters with no font in their slot add no width. The height always comes from
            // Size, never from the fonts. For example, "ab" with two 6-pixel glyphs measures 12 ×
            // Size.Height.
            int wid = 0;
            foreach (var ch in s)
            {
                var font = GetFont(ch);

                if (font == null)
                {
                    wid += 0;
                    continue;
                }

                wid += font.GetWidth(ch);
            }

            return new Size(wid, Size.Height);
        }

        /// <summary>
        /// GetFont(char c)方法
        /// </summary>
        public LEDFont GetFont(char c)
        {
            // The special-character test runs after the SBC choice and overrides it. Without it,
            // codes 0 to 20 (all below 127) would go to Font. The result is null when the chosen
            // slot was never assigned.
            bool isSbc = IsSbcChar(c);

            var font = isSbc ? SBCFont : Font;

            if (IsSpecialChar(c)) font = SpecialFont;

            return font;
        }

        /// <summary>
        /// DrawString(object bmp, string s, int x, int y)方法
        /// </summary>
        public void DrawString(object bmp, string s, int x, int y)
        {
            // Nothing is clipped here: each character is drawn at the current x, and x then moves
            // right by the width DrawChar returns.
            if (string.IsNullOrEmpty(s)) return;

            foreach (char ch in s)
            {
                x += DrawChar(bmp, ch, x, y);
            }
        }

        /// <summary>
        /// DrawString(object bmp, string s, Rectangle rect, StringAlignment lineAlignment)方法
        /// </summary>
        public void DrawString(object bmp, string s, Rectangle rect, StringAlignment lineAlignment)
        {
            if (string.IsNullOrEmpty(s)) return;

            int x = 0;
            int y = rect.Top;
            bool outrange = false;

            // Walks the string from its last character backwards, subtracting each width from
            // rect.Right and drawing at the new x, so the last glyph ends exactly at the right
            // edge. Example: rect Left 0, Right 56, 8-pixel glyphs. For seven characters x runs
            // 48, 40, …, 0 and all of them fit. An eighth character would land at -8, which sets
            // outrange.
            if (lineAlignment == StringAlignment.Far)
            {
                x = rect.Right;

                for (int i = s.Length-1; i >= 0; i--)
                {
                    char ch = s[i];
                    var font = GetFont(ch);
                    if (font != null)
                    {
                        x -= font.GetWidth(ch);
                        if (x < rect.Left)
                        {
                            outrange = true;
                            break;
                        }
                        font.DrawChar(bmp, ch, x, y);
                    }
                }

                //超范围则清除矩形内容，滚动显示
                if (outrange && bmp is System.Drawing.Bitmap)
                {
                    // For a Bitmap target, the drawn text is erased (one character height, in
                    // the background colour) and redrawn left-aligned, so the start of the string shows instead of
                    // its end. BitmapData targets keep the right-aligned result with the left part
                    // cut.
                    var rectClr = rect;
                    // Only one character height is cleared, starting at rect.Top, even if the
                    // rectangle is taller.
                    rectClr.Height = Size.Height;
                    using (var g = System.Drawing.Graphics.FromImage(bmp as System.Drawing.Bitmap))
                    {
                        using (var backgroundBrush = new SolidBrush(LEDFont.BlackBackgroundWhiteText ? Color.Black : Color.White))
                        {
                            g.FillRectangle(backgroundBrush, rectClr);
                        }
                    }


                    // Near alignment draws from the left edge and stops before the first glyph
                    // that would pass rect.Right, so the tail of the string is cut instead of the
                    // head.
                    DrawString(bmp, s, rect, StringAlignment.Near);
                }      
            }
            else if (lineAlignment == StringAlignment.Center)
            {
                //文字宽度小于矩形宽则居中显示
                var size = MeasureString(s);
                // Example: rect.Width 64 and text width 40 give x2 = 12, so the box becomes X+12
                // with width 40 and the Near pass draws it centered. Text as wide as the box or
                // wider keeps the original box and is clipped on the right.
                if (size.Width < rect.Width)
                {
                    var x2 = (rect.Width - size.Width) / 2;

                    rect = new Rectangle(rect.X + x2, rect.Y, size.Width, rect.Height);
                }

                DrawString(bmp, s, rect, StringAlignment.Near);
            }
            else
            {
                // Stops at the first character whose right edge would pass rect.Right. Characters
                // without a font are skipped and do not advance x.
                x = rect.Left;
                foreach (char ch in s)
                {
                    var font = GetFont(ch);
                    if (font != null)
                    {
                        if (x + font.GetWidth(ch) > rect.Right)
                        {
                            outrange = true;
                            break;
                        }
                       
                        x += DrawChar(bmp, ch, x, y);
                    }
                }
            }
        }

        /// <summary>
        /// DrawChar(object bmp, char c, int x, int y)方法
        /// </summary>
        public int DrawChar(object bmp, char c, int x, int y)
        {
            // The return value is the horizontal advance; 0 when no font exists, so the caller's x
            // stays put.
            var font = GetFont(c);

            if (font == null) return 0;

            return font.DrawChar(bmp, c, x, y);

        }

        /// <summary>
        /// IsSbcChar(char ch)方法
        /// </summary>
        public static bool IsSbcChar(char ch)
        {
            // U+FFE5 is kept out of the SBC set so it is drawn by Font. Every other code from 127
            // up counts as SBC, including Latin-1 letters.
            if (ch == 65509) return false; //￥符号使用yuan.f全角。
            else return ch >= 127;
        }

        /// <summary>
        /// IsSpecialChar(char ch)方法
        /// </summary>
        public static bool IsSpecialChar(char ch)
        {
            // Covers codes 0 through 20 inclusive.
            return ch <= 20;
        }

        /// <summary>
        /// 全角半角转换
        /// </summary>
        public static string ToSBC(string input)
        {
            //半角转全角：
            char[] c = input.ToCharArray();
            // Space (32) becomes 12288, and every other code below 127 is shifted up by 65248. For
            // example, 'A' (65) becomes 65313. Control codes are shifted too, so 10 becomes 65258.
            // Codes from 127 up are unchanged. A null input throws.
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 32)
                {
                    c[i] = (char)12288;
                    continue;
                }
                if (c[i] < 127)
                    c[i] = (char)(c[i] + 65248);
            }
            return new string(c);
        }

        /// <summary>
        /// 全角半角转换
        /// </summary>
        public static string ToDBC(string input)
        {
            char[] c = input.ToCharArray();
            // Inverse of ToSBC: 12288 becomes 32, and 65281 through 65374 shift down by 65248, so
            // 65313 becomes 'A'. A round trip through both methods restores only space and codes
            // 33 to 126.
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                    continue;
                }
                if (c[i] > 65280 && c[i] < 65375)
                    c[i] = (char)(c[i] - 65248);
            }
            return new string(c);
        }
    }
}
