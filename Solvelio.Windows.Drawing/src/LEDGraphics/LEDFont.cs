/*
 * Draws text as dot-matrix glyphs by reading a raw font file into memory and setting single pixels
 * on a Bitmap or on locked BitmapData. The cell width and height, a rotation flag and whether
 * two-byte GB2312 indexing is used all come from the file name when an instance is built. The file
 * bytes are read after that. DrawString and DrawChar turn each character into a glyph index, find
 * that glyph's column-packed bytes in the buffer and plot its set bits. They return the advance
 * width that MeasureString and GetWidth also use. The static SetPixel, DrawRectangle and
 * DrawTriangle helpers all share the static BlackBackgroundWhiteText colour switch.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;

namespace Solvelio.Windows.Drawing.LEDGraphics
{
    public class LEDFont
    {
        static string applicationStartupPath = Application.StartupPath;
        /// <summary>
        /// The constructor overwrites this default with its argument before anything reads it.
        /// </summary>
        string fileName = applicationStartupPath + "/NR6X12.fnt";
        /// <summary>
        /// Holds the whole file image; glyph n starts at byte n times the per-glyph length worked
        /// out in DrawChar.
        /// </summary>
        byte[] fontBuffer;
        /// <summary>
        /// Both sizes are replaced by the numbers parsed from the file name.
        /// </summary>
        int charWidth = 8;
        int charHeight = 16;
        /// <summary>
        /// IndexOf subtracts 48 minus this value, so at 48 the glyph index equals the character
        /// code.
        /// </summary>
        int startOfZero = 48;

        FontRevolveAngle revolveAngle;

        public const char YUAN_SIGN = '￥';
        /// <summary>
        /// Static, so it switches the plotting colour for every instance and every SetPixel
        /// overload at once: true plots white, false plots black.
        /// </summary>
        public static bool BlackBackgroundWhiteText = false;
        const int BYTE_LENGTH = 8;
        /// <summary>
        /// Bytes per pixel assumed by the BitmapData SetPixel, a 24-bit RGB layout.
        /// </summary>
        const int COLOR_LENGTH = 3;
        const int CHAR_MARGIN = 0;

        public const int DOT_WIDTH = 2;
        public const int DOT_CHAR_SIZE = 2;

        /// <summary>
        /// Codes 16 through 20 get zero advance in GetWidth, so they are drawn in the same cell as
        /// the next character.
        /// </summary>
        public const int SPE_START_TOP = 16;

        public const int SPE_END = 20;

        /// <summary>
        /// Each string pairs a zero-width code from 17 to 19 with code 5, so both glyphs overlay in
        /// one cell.
        /// </summary>
        public static readonly string YUAN_PER_KG = '\x13'.ToString() + '\x5'.ToString();
        public static readonly string DOLLAR_PER_KG = '\x12'.ToString() + '\x5'.ToString();
        public static readonly string EURO_PER_KG = '\x11'.ToString() + '\x5'.ToString();

        public const char DOT = '.';

        /// <summary>
        /// Turns on GB2312 two-byte indexing in IndexOf.
        /// </summary>
        bool isSBC;

        public bool IsSBC
        {
            get { return isSBC; }
            set { isSBC = value; }
        }

        public Size CharSize
        {
            get
            {
                return new Size( charWidth, charHeight );
            }
        }

        public FontRevolveAngle RevolveAngle
        {
            get { return revolveAngle; }
            set { revolveAngle = value; }
        }

        /// <summary>
        /// Parsing comes first, so a name the parser cannot read throws before the file is opened.
        /// </summary>
        public LEDFont(string fileName)
        {
            this.fileName = fileName;
            ReadPropertiesFromFileName();
            fontBuffer = ReadFontFile();
        }

        /// <summary>
        /// Reads the cell size from the digits around the last X of the name. For ABC8X16R.fnt the
        /// extension is dropped, the trailing R selects Right90, the backward scan stops at C, and
        /// 8X16 gives width 8 and height 16.
        /// </summary>
        private void ReadPropertiesFromFileName()
        {
            string fileName = this.fileName;
            FileInfo fi = new FileInfo( fileName );
            string name = fi.Name.Substring( 0, fi.Name.Length - fi.Extension.Length );
            char tailChar = name[name.Length - 1];

            switch(tailChar)
            {
                case 'R' :
                    this.revolveAngle = FontRevolveAngle.Right90;
                    name = name.Substring( 0, name.Length - 1 );
                    break;
            }

            int start = 0;
            bool isFirst = true;

            // Walks backward over digits, allowing one X or x; start ends at the leftmost digit
            // reached, and a second letter ends the scan.
            for (int i = name.Length - 1; i >= 0; i--)
            {
                char currChar = name[i];
                if (currChar < '0' || currChar > '9')
                {
                    if (isFirst && ( currChar == 'X' || currChar == 'x') )
                    {
                        isFirst = false;
                    }
                    else 
                    {
                        break;
                    }
                }
                else
                {
                    start = i;
                }
            }
            string pixel = name.Substring(start, name.Length - start);
            string[] parts = pixel.ToUpper().Split(new char[] {'X'});
            // A name without an 'X' leaves only one part, and indexing parts[1] then throws.
            this.charWidth = Convert.ToInt32(parts[0]);
            this.charHeight = Convert.ToInt32(parts[1]);

            // Tests the whole path, case-insensitively, so CHINESE anywhere in a folder name also
            // turns this on.
            isSBC = fileName.ToUpper().Contains("CHINESE");
        }

        private byte[] ReadFontFile()
        {
            string fileName = this.fileName;
            byte[] result = null;
            using (BinaryReader reader = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                try
                {
                    // The buffer is always this fixed size; bytes past what the read fills stay
                    // zero, and file content beyond it is never read.
                    const int BUFFER_SIZE = 2000 * 1024;

                    byte[] buffer = new byte[BUFFER_SIZE];
                    reader.Read(buffer, 0, buffer.Length);

                    result = buffer;
                }
                catch (EndOfStreamException e)
                {
                    // When this exception is caught, result stays null and so does fontBuffer.
                    Console.WriteLine("{0} caught and ignored. Using default values.",
                        e.GetType().Name);
                }
            }
            return result;
        }

        /// <summary>
        /// Adds each character's returned width to x so glyphs sit side by side; y never changes.
        /// </summary>
        public void DrawString(Bitmap bmp, string text, int x, int y)
        {
            foreach(char ch in text)
            {
                x += DrawChar(bmp, ch, x, y);
            }
        }

        /// <summary>
        /// In Chinese mode a two-byte GB2312 code becomes a zone index and a one-byte code keeps
        /// its value; otherwise the yuan sign maps to glyph 0x7F and every other character keeps
        /// its code.
        /// </summary>
        public int IndexOf(char ch)
        {
            int result = 0;
            if (isSBC)
            {
                byte[] bytes = Encoding.GetEncoding("gb2312").GetBytes(ch.ToString());
                if (bytes.Length == 2)
                {
                    result = this.GetChineseCodeGB2312(bytes[0], bytes[1]);
                }
                else
                {
                    result = ch;
                }
            }
            else 
            {
                if (ch == YUAN_SIGN)
                {
                    result = 0x7f;
                }
                else
                {
                    result = ch;
                }
            }

            return result - (48 - this.startOfZero);
        }

        /// <summary>
        /// GB2312 rows and cells both start at 0xA1 (161) with 94 cells per row; bytes 0xB0 0xA1
        /// give 15 * 94 + 0 = 1410.
        /// </summary>
        int GetChineseCodeGB2312(int highByte, int lowByte)
        {
            return (((highByte - 161) * 94) + (lowByte - 161));
        }

        public static void SetPixel( Bitmap bmp, int x, int y )
        {
            // Pixels outside the bitmap on any side are clipped.
            if (x < 0 || x >= bmp.Width)
                return;
            if (y < 0 || y >= bmp.Height)
                return;
            bmp.SetPixel(x,y, BlackBackgroundWhiteText ? Color.White : Color.Black);
        }

        /// <summary>
        /// Expects bits locked at three bytes per pixel. The offset is Stride * y + x * 3, so with
        /// stride 300 the pixel (2, 1) starts at byte 306, and all three channel bytes get the same
        /// value.
        /// </summary>
        public unsafe static void SetPixel(BitmapData bmpData, int x, int y)
        {
            if (x < 0 || x >= bmpData.Width) return;
            if (y < 0 || y >= bmpData.Height) return;
            
            byte* cp8 = (byte*)bmpData.Scan0;
            cp8 += bmpData.Stride * y + x * COLOR_LENGTH;
            for (int i = 0; i < COLOR_LENGTH; i++)
            {
                *cp8 = BlackBackgroundWhiteText ? (byte)255 : (byte)0;
                cp8++;
            }
        }

        /// <summary>
        /// Dispatches on the runtime type; any other object is ignored and nothing is drawn.
        /// </summary>
        public static void SetPixel( object bmp, int x, int y )
        {
            if ( bmp is Bitmap )
            {
                SetPixel( bmp as Bitmap, x, y );
                return;
            }
            
            if ( bmp is BitmapData )
            {
                SetPixel( bmp as BitmapData, x, y );
                return;
            }
        }

        public static Size GetSizeOfBmp( object bmp )
        {
            if ( bmp is Bitmap )
            {
                return ( bmp as Bitmap ).Size;
            }
            if ( bmp is BitmapData )
            {
                return new Size( ( bmp as BitmapData ).Width, ( bmp as BitmapData ).Height );
            }
            // Any other type yields an empty size.
            return Size.Empty;
        }

        public static void DrawTriangle(object bmp, TriangleInfo triangleInfo)
        {
            DrawTriangle(bmp, triangleInfo.Bounds, triangleInfo.Direction);
        }

        /// <summary>
        /// For Right and Left, height is the depth along x and vertexWidth the tip's length. Bounds
        /// 0,0,3,7 give depth 3, tip 3, y 2 and x 2. The Right fill then covers columns 2, 1 and 0
        /// with 3, 5 and 7 pixels, which is exactly the bounds.
        /// </summary>
        public static void DrawTriangle(object bmp, Rectangle bounds, TriangleDirections direction)
        {
            int vertexWidth = 0;
            int height = 0;
            int x = 0, y = 0;
            switch (direction)
            {
                case TriangleDirections.Right:
                case TriangleDirections.Left:
                    height = bounds.Width;
                    vertexWidth = bounds.Height - 2 * (height - 1);
                    y = bounds.Top + height - 1;
                    x = direction == TriangleDirections.Left ? bounds.Left : bounds.Right - 1;
                    break;
                case TriangleDirections.Bottom:
                case TriangleDirections.Top:
                default:
                    height = bounds.Height;
                    vertexWidth = bounds.Width - 2 * (height - 1);
                    y = bounds.Left + height - 1;
                    x = direction == TriangleDirections.Top ? bounds.Top : bounds.Bottom;
                    break;
            }
            DrawTriangle(bmp, x, y, vertexWidth, height, direction);
        }

        /// <summary>
        /// Only Right plots: column x - i gets a run starting at row y - i that grows by two per
        /// column, so the tip is at x. Any other direction draws nothing.
        /// </summary>
        public static void DrawTriangle(object bmp, int x, int y, int vertexWidth, int height, TriangleDirections direction)
        {
            int w = vertexWidth;
            switch (direction)
            {
                case TriangleDirections.Right:
                    for (int i = 0; i < height; i++)
                    {
                        int h = y - i;
                        for (int j = 0; j < w; j++)
                        {
                            SetPixel(bmp, x - i, h + j);
                        }
                        w += 2;
                    }
                    break;
            }
        }

        /// <summary>
        /// The right and bottom edges land at x + width - 1 and y + height - 1; corner pixels are
        /// set twice.
        /// </summary>
        public static void DrawRectangle(object bmp, int x, int y, int width, int height)
        {
            const int PIXEL_W = 1;
            for (int i = 0; i < height; i++)
            {
                SetPixel(bmp, x, y + i);
                SetPixel(bmp, x + width - PIXEL_W, y + i);
            }
            for (int j = 0; j < width; j++)
            {
                SetPixel(bmp, x + j, y);
                SetPixel(bmp, x + j, y + height - PIXEL_W);
            }
        }

        public static void DrawRectangle(object bmp, Rectangle rect)
        {
            DrawRectangle(bmp, rect.Left, rect.Top, rect.Width, rect.Height);
        }

        /// <summary>
        /// With charHeight 16 and y 0 this fills columns x+1 and x+2 in rows 13, 12 and 11, and
        /// returns 4 to match GetWidth for a dot.
        /// </summary>
        public int DrawDot(object bmp, int x, int y)
        {
            y = y + this.charHeight;
            for (int j = 0; j < 3; j++)
            {
                SetPixel(bmp, x + 1, y - j - 3);
                SetPixel(bmp, x + 2, y - j - 3);
            }
            return 4;
        }

        /// <summary>
        /// Uses the same widths DrawString advances by, and always reports charHeight as the
        /// height.
        /// </summary>
        public Size MeasureString(string s)
        {
            int result = 0;
            foreach (char ch in s)
            {
                result += GetWidth(ch);
            }
            return new Size(result, this.charHeight);
        }

        public int GetWidth(char ch)
        {
            if (ch == DOT)
            {
                return 4;
            }
            else if (ch >= SPE_START_TOP && ch <= SPE_END)
            {
                return 0;
            }

            return this.charWidth;
        }

        /// <summary>
        /// Each glyph column takes height / 8 bytes, rounded up, and the most significant bit plots
        /// the bottom row. In a 6x12 font a glyph is 12 bytes, so index 3 reads bytes 36 through
        /// 47.
        /// </summary>
        public int DrawChar(object bmp, char ch, int x, int y)
        {
            if (ch == DOT)
            {
                return DrawDot(bmp, x, y);
            }
            byte[] fontBuffer = this.fontBuffer;
            int width = charWidth;
            int height = charHeight;

            int index = IndexOf(ch);
            // A negative index draws a hollow box one pixel inside the cell instead of a glyph.
            if (index < 0)
            {
                DrawRectangle(bmp, x + 1, y + 1, width - 2, height - 2);
                return width;
            }
            int bytesPerColumn = height / BYTE_LENGTH;
            if (height % BYTE_LENGTH != 0)
            {
                bytesPerColumn++;
            }
            int lenPerChar = bytesPerColumn * width;
            int startIndex = index * lenPerChar;
            int endIndex = startIndex + lenPerChar - 1;

            int pixelX = x;
            // After this decrement, pixelY starts at the cell's bottom row (original y + height -
            // 1) and climbs to the original y.
            y--;
            int pixelY = y + height;
            int lineCount = 0;
            for (int i = startIndex; i <= endIndex; i++)
            {
                byte bits = fontBuffer[i];
                int mask = 0x80;
                for (int j = 0; j < BYTE_LENGTH; j++)
                {
                    bool isEmpty = (bits & mask) == 0;
                    if (!isEmpty)
                    {
                        SetPixel( bmp , pixelX, pixelY);
                    }

                    mask /= 2;
                    pixelY--;
                    lineCount++;
                    // Once a column is full, the current byte's remaining bits are skipped and the
                    // next byte starts a new column; with height 12 the second byte uses only its
                    // top 4 bits.
                    if (lineCount >= height)
                    {
                        pixelY = y + height;
                        pixelX++;
                        lineCount = 0;
                        break;
                    }
                }
            }
            return GetWidth(ch);
        }
    }

    /// <summary>
    /// Set to Right90 when the file name ends in R; otherwise it stays Default.
    /// </summary>
    public enum FontRevolveAngle
    { 
        Default = 0,
        Right90 = 1,
        Left90 = 2,
        Right180 = 3
    }

    public delegate void LedGraphicPaintEventHandler(object sender, LedGraphicPaintEventArgs e);

    public enum TriangleDirections
    {
        Top,
        Right,
        Bottom,
        Left
    }
}
