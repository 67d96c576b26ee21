using System.Drawing;
using System.Xml.Serialization;

namespace Solvelio.Design.Serialization
{
    /// <summary>
    /// A colour in a serializable form: its alpha, red, green and blue parts (in XML, attributes
    /// A, R, G and B).
    /// </summary>
    public class SerializerColor
    {
        [XmlAttribute]
        public int A = 255;
        [XmlAttribute]
        public int R;
        [XmlAttribute]
        public int G;
        [XmlAttribute]
        public int B;

        public SerializerColor()
        {
        }

        public SerializerColor(Color color)
        {
            A = color.A;
            R = color.R;
            G = color.G;
            B = color.B;
        }

        public Color ToColor()
        {
            return Color.FromArgb(A, R, G, B);
        }
    }
}
