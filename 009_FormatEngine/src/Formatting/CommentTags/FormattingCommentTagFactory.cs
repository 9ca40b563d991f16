/*
 * Recognises single-line comments that switch formatting off or on, and turns such a token into a
 * FormattingCommentTag or null.
 */
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.CommentTags
{
    internal static class FormattingCommentTagFactory
    {
        /// <summary>
        /// Both patterns are anchored at the start of the text and ignore case. They allow any
        /// whitespace around the words and accept trailing text after off or on.
        /// </summary>
        static readonly Regex s_FormattingOffRegex = new Regex( "^\\s*--\\s*SQL\\s+Prompt\\s+formatting\\s+off\\s*", RegexOptions.IgnoreCase );
        static readonly Regex s_FormattingOnRegex = new Regex( "^\\s*--\\s*SQL\\s+Prompt\\s+formatting\\s+on\\s*", RegexOptions.IgnoreCase );
        
        public static FormattingCommentTag TryGetFormattingCommentTag(TSqlParserToken token)
        {
            // Multiline comments never produce a tag, even when their text matches.
            if (token.TokenType != TSqlTokenType.SingleLineComment)
                return null;

            if (s_FormattingOffRegex.IsMatch(token.Text))
            {
                return new FormattingCommentTag( continueFormatting: false );
            }

            if (s_FormattingOnRegex.IsMatch(token.Text))
            {
                return new FormattingCommentTag( continueFormatting: true );
            }

            return null;
        }
    }
}
