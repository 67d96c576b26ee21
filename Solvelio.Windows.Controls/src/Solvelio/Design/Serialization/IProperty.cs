namespace Solvelio.Design.Serialization
{
    /// <summary>
    /// A control whose design properties can be saved to a PropertyList and restored from one.
    /// </summary>
    public interface IProperty
    {
        PropertyList GetProperties();

        void SetProperties(PropertyList properties);
    }
}
