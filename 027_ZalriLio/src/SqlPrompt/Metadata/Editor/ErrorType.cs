/*
 * Lists two error kinds: syntax errors and identifier errors.
 */
namespace ZalriLio.SqlPrompt.Metadata.Editor
{
    public enum ErrorType
    {
        Syntax,
        Identifier,
    }
}
