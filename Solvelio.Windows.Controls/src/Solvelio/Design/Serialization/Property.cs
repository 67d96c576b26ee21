namespace Solvelio.Design.Serialization
{
    /// <summary>
    /// One saved design property: its name and value.
    /// </summary>
    public class Property
    {
        private readonly string _name;
        private readonly object _value;

        public Property(string name, object value)
        {
            _name = name;
            _value = value;
        }

        public string Name
        {
            get { return _name; }
        }

        public object Value
        {
            get { return _value; }
        }
    }
}
