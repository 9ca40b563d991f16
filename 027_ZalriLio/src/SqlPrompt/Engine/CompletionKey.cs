/*
 * Enumerates the keys and input actions, such as a mouse click, that completion code
 * distinguishes.
 */
namespace ZalriLio.SqlPrompt.Engine
{
	public enum CompletionKey
	{
		Enter,
		Spacebar,
		Tab,
		OpenParenthesis,
		ClosingParenthesis,
		Dot,
		Comma,
		ClosingSquareBrace,
		SemiColon,
		MouseClick,
		ActionsList,
	}
}
