using System.Drawing;

namespace Solvelio.Design.Serialization
{
    /// <summary>
    /// A font in a serializable form: family name, size, style and unit.
    /// </summary>
    public class SerializerFont
    {
        private readonly string _name;
        private readonly float _size;
        private readonly FontStyle _style;
        private readonly GraphicsUnit _unit;

        public SerializerFont(Font font)
        {
            _name = font.Name;
            _size = font.Size;
            _style = font.Style;
            _unit = font.Unit;
        }

        public Font ToFont()
        {
            return new Font(_name, _size, _style, _unit);
        }
    }
}
