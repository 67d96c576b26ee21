using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Solvelio.Design.Serialization
{
    /// <summary>
    /// A designed layout read from XML: the root holds its size, back colour and child controls;
    /// each child holds its bounds, text, tag and type name. For example:
    /// &lt;SerializeModel&gt;&lt;Width&gt;300&lt;/Width&gt;...&lt;Controls&gt;&lt;SerializeModel&gt;...&lt;/SerializeModel&gt;&lt;/Controls&gt;&lt;/SerializeModel&gt;
    /// </summary>
    public class SerializeModel
    {
        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(SerializeModel));

        public int Left;
        public int Top;
        public int Width;
        public int Height;
        public string Text = string.Empty;
        public string Tag;
        public string TypeName = string.Empty;
        public SerializerColor BackColor = new SerializerColor();
        public List<SerializeModel> Controls = new List<SerializeModel>();

        public static SerializeModel Deserialize(Stream stream)
        {
            return (SerializeModel)_serializer.Deserialize(stream);
        }
    }
}
