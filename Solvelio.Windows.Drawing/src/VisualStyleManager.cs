/*
 * Holds process-wide style settings and color tables for the drawing code. VisualStyleManager and
 * DesignTimeSupport expose mutable public static fields, so any assignment affects every reader.
 * The two percentage constants are what ControlElement passes to ControlPaintEx when deriving
 * border colors. RenderColorTable gives each instance its own set of colors, RenderColorTableBlack
 * replaces only the button-focus colors, and FromHex turns a six-digit hex string into an opaque
 * color.
 */
using System;

namespace Solvelio.Windows.Drawing
{
    using System.Drawing;
    using System.Globalization;

    /// <summary>
    /// <para>VS 样式总体管理</para>
    /// </summary>
    public class VisualStyleManager
    {
        public static VisualStyle VisualStyle = VisualStyle.Metro;

        /// <summary>
        /// Captured once when the class is first initialized, so later changes to the thread's
        /// current culture are not reflected here.
        /// </summary>
        public static CultureInfo Culture = CultureInfo.CurrentCulture; 

        public const float BORDER_LIGTH_PERC = 0.3f;
        public const float BORDER_DRAK_PERC = 0.3f;
    }

    public class DesignTimeSupport
    {
        public static bool IsDesignMode = true;
    }

    public class RenderColorTable
    {
        public Color Border = Color.FromArgb(171, 193, 222);
        public Color InnerBorder = Color.FromArgb(165, 175, 187);
        public Color GlossyTop = Color.FromArgb(231, 233, 235);
        public Color GlossyBottom = Color.FromArgb(189, 196, 204);
        public Color Check = Color.FromArgb(79, 111, 152);
        public Color Indeterminate = Color.FromArgb(74, 107, 150);

        public Color HoverGlossyTop = Color.FromArgb(255, 255, 247);
        public Color HoverGlossyBottom = Color.FromArgb(255, 227, 120);
        public Color HoverBorder = Color.FromArgb(85, 119, 163);
        public Color HoverInnerBorder = Color.FromArgb(251, 186, 101);
        public Color HoverCheck = Color.FromArgb(194, 169, 120); 

        public Color PressGlossyTop = Color.FromArgb(255, 255, 247);
        public Color PressGlossyBottom = Color.FromArgb(255, 197, 90); 
        public Color PressInnerBorder = Color.FromArgb(251, 136, 51);

        public Color ButtonFocusFill = Color.FromArgb(255, 214, 70);
        public Color ButtonFocusCenter = Color.FromArgb(255, 234, 172);
        public Color ButtonFocusSurround = Color.FromArgb(255, 214, 70);
        public Color ButtonFocusGlossyTop = Color.FromArgb(255, 255, 247);
        public Color ButtonFocusGlossyBottom = Color.FromArgb(255, 227, 120);
        public Color ButtonFocusBorder = Color.FromArgb(194, 169, 120);
        public Color ButtonFocusInnerBorder = Color.FromArgb(255, 242, 199);

        /// <summary>
        /// Strips a single leading '#', then requires exactly six characters, read as red, green
        /// and blue pairs with full alpha; "#1A2B3C" gives 26, 43, 60. Eight-digit strings with
        /// alpha are rejected, non-hex characters make int.Parse throw FormatException, and a null
        /// string throws before any check.
        /// </summary>
        internal static Color FromHex(string hex)
        {
            if (hex.StartsWith("#"))
            {
                hex = hex.Substring(1);
            }
            if (hex.Length != 6)
            {
                throw new Exception("Color not valid");
            }

            return Color.FromArgb(
                int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber),
                int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber),
                int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber));
        }
    }

    public class RenderColorTableBlack : RenderColorTable
    {
        /// <summary>
        /// The base field initializers have already run when this body executes, so only these
        /// seven focus colors differ from the base table.
        /// </summary>
        public RenderColorTableBlack()
        {
            ButtonFocusFill = Color.FromArgb(252, 145, 61);
            ButtonFocusCenter = Color.FromArgb(255, 208, 134);
            ButtonFocusSurround = Color.FromArgb(255, 140, 59);
            ButtonFocusGlossyTop = Color.FromArgb(254, 183, 108);
            ButtonFocusGlossyBottom = Color.FromArgb(252, 160, 96);
            ButtonFocusBorder = Color.FromArgb(139, 118, 84);
            ButtonFocusInnerBorder = Color.FromArgb(250, 163, 18);
        } 
    }
}
