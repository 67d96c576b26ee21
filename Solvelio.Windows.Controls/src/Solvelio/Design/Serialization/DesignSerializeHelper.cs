using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Solvelio.Design.Serialization
{
    /// <summary>
    /// Images in design properties and resources are kept as base64 PNG strings.
    /// </summary>
    public static class DesignSerializeHelper
    {
        /// <summary>
        /// A null image gives an empty string.
        /// </summary>
        public static string ImageToString(Image image)
        {
            if (image == null)
            {
                return string.Empty;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// A null or empty string gives null.
        /// </summary>
        public static Image StringToImage(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            // The stream stays open for the bitmap's lifetime, as GDI+ requires.
            MemoryStream stream = new MemoryStream(Convert.FromBase64String(value));
            return Image.FromStream(stream);
        }
    }
}
