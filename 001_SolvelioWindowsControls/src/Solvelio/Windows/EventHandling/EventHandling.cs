// The namespace of the library's event handler delegates that ButtonGrid.cs and CollapsePanel.cs
// import; ButtonGrid's item event handler joins it with ButtonGrid (part E).
namespace Solvelio.Windows.EventHandling
{
}
