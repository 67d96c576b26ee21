/*
 * Holds a process-wide authorization provider and the '/' separator constant.
 */
namespace Solvelio.Windows.Controls
{
	public class AuthorizationManager
	{
		public static IAuthorize AuthorizeProvider;

		public const char SPLITER = '/';
	}
}
