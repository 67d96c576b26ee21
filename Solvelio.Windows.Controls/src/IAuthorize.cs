namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// The authorization provider that the library's caller assigns to
    /// AuthorizationManager.AuthorizeProvider.
    /// </summary>
    public interface IAuthorize
    {
    }
}
