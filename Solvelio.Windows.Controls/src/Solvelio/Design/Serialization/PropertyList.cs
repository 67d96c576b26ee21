using System.Collections.Generic;

namespace Solvelio.Design.Serialization
{
    /// <summary>
    /// The design properties of a control, in the order they were added.
    /// </summary>
    public class PropertyList : List<Property>
    {
        /// <summary>
        /// Returns the value of the last property with this name, or defaultValue when the list
        /// holds none.
        /// </summary>
        public object GetValue(string name, object defaultValue)
        {
            Property property = FindLast(p => p.Name == name);
            return property == null ? defaultValue : property.Value;
        }
    }
}
