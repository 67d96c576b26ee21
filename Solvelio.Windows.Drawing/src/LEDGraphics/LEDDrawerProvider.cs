/*
 * Keeps one LEDDrawer per character height, built from every file in the Font folder beside the
 * executable, and forwards measure and draw requests to the drawer whose height matches the
 * requested line height. Initialize must run before GetInstance, which otherwise returns null.
 * Each Initialize call builds a fresh instance and reads all font files again. Every measure or
 * draw call throws when no font of the requested height was loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Windows.Forms;


namespace Solvelio.Windows.Drawing.LEDGraphics
{
    public class LEDDrawerProvider
    {
        private static string applicationStartupPath = Application.StartupPath;
        /// <summary>
        /// Computed once, when the type is first used.
        /// </summary>
        private static string folder = applicationStartupPath + "/Font";
        private static LEDDrawerProvider instance;

        /// <summary>
        /// Initialize()方法
        /// </summary>
        public static void Initialize()
        {
            // Replaces any earlier instance, so references obtained before this call keep the old
            // fonts.
            instance = new LEDDrawerProvider();
        }

        /// <summary>
        /// GetInstance()方法
        /// </summary>
        public static LEDDrawerProvider GetInstance()
        {
            return instance;
        }

        private Dictionary<int, LEDDrawer> drawers = new Dictionary<int, LEDDrawer>();
        private LEDDrawerProvider()
        {
            LoadFonts();
        }

        /// <summary>
        /// LoadFonts()方法
        /// </summary>
        public void LoadFonts()
        {
            // Every file in the folder is parsed as an LEDFont, with no extension filter. A
            // missing folder makes Directory.GetFiles throw.
            var files = Directory.GetFiles(folder);
            LEDFont font;
            Size size;
            LEDDrawer drawer;
            foreach (var file in files)
            {
                font = new LEDFont(file);
                size = font.CharSize;

                drawer = null;

                // Fonts are grouped by CharSize.Height. A drawer's Size comes from the first file
                // of that height it sees.
                if (!drawers.ContainsKey(size.Height))
                {
                    drawer = new LEDDrawer(size);
                    drawers.Add(size.Height, drawer);
                }
                else
                {
                    drawer = drawers[size.Height];
                }

                // The "_spe_" test is case-insensitive and checks the whole path, directories
                // included. A later file of the same height and kind replaces an earlier one, and
                // Directory.GetFiles does not guarantee file order.
                if (file.ToLower().Contains("_spe_"))
                {
                    drawer.SpecialFont = font;
                }
                else if (!font.IsSBC)
                {
                    drawer.Font = font;
                }
                else
                {
                    drawer.SBCFont = font;
                }
            }
        }

        /// <summary>
        /// MeasureString(int lineHeight, string s)方法
        /// </summary>
        public Size MeasureString(int lineHeight, string s)
        {
            // Throws a plain Exception rather than returning an empty size.
            if (!drawers.ContainsKey(lineHeight)) throw new Exception(string.Format("Font file of height[{0}] not found", lineHeight));
            var drawer = drawers[lineHeight];
            return drawer.MeasureString(s);
        }

        /// <summary>
        /// DrawString(object bmp, int lineHeight, string s, int x, int y)方法
        /// </summary>
        public void DrawString(object bmp, int lineHeight, string s, int x, int y)
        {
            if (!drawers.ContainsKey(lineHeight)) throw new Exception(string.Format("Font file of height[{0}] not found", lineHeight));
            var drawer = drawers[lineHeight];
            drawer.DrawString(bmp, s, x, y);
        }

        /// <summary>
        /// DrawString(object bmp, int lineHeight, string s, Rectangle rect, StringAlignment lineAlignment)方法
        /// </summary>
        public void DrawString(object bmp, int lineHeight, string s, Rectangle rect, StringAlignment lineAlignment)
        {
            if (!drawers.ContainsKey(lineHeight)) throw new Exception(string.Format("Font file of height[{0}] not found", lineHeight));
            var drawer = drawers[lineHeight];
            drawer.DrawString(bmp, s, rect, lineAlignment);
        }
    }
}
