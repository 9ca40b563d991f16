/*
 * Maps a completion key to the character it stands for in the text, such as Enter to a newline and
 * Tab to a tab.
 */
namespace ZalriLio.SqlPrompt.Engine
{
    public static class CompletionKeyExtensionMethods
    {
        public static char ToChar(this CompletionKey completionKey)
        {
            switch (completionKey)
            {
                case CompletionKey.Enter:
                    return '\n';

                case CompletionKey.Spacebar:
                    return ' ';

                case CompletionKey.Tab:
                    return '\t';

                case CompletionKey.OpenParenthesis:
                    return '(';

                case CompletionKey.ClosingParenthesis:
                    return ')';

                case CompletionKey.Dot:
                    return '.';

                case CompletionKey.Comma:
                    return ',';

                case CompletionKey.ClosingSquareBrace:
                    return ']';

                case CompletionKey.SemiColon:
                    return ';';
            }

            // Keys without a case return default(char), the NUL character '\0'.
            return default(char);
        }
    }
}
