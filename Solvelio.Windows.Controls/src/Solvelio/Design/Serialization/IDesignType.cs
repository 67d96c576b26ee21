namespace Solvelio.Design.Serialization
{
    /// <summary>
    /// A control that a designer places: its type group, id and name, and whether it is being
    /// designed now.
    /// </summary>
    public interface IDesignType
    {
        string TypeGroup { get; set; }

        string TypeId { get; set; }

        string TypeName { get; set; }

        bool Designing { get; set; }
    }
}
