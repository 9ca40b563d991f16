/*
 * Decides how two adjacent tokens are separated and whether two statements stay grouped.
 * ShouldHaveSpaceBetween and ShouldHaveNewLineBetween each walk an ordered chain of checks in
 * which the first matching rule decides the answer, so moving a check changes the results. The
 * private helpers supply the token-type sets that the space chain consults. The only state is the
 * layout options, which are read for semicolon placement, spacing after commas and spacing before
 * units.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Printing
{
    class TokenWhitespaceSeparationRules
    {
        private readonly LayoutOptions m_Options;

        public TokenWhitespaceSeparationRules(LayoutOptions options)
        {
            m_Options = options;
        }

        /// <summary>
        /// Returns false when either token is missing or the current token is end of file. The
        /// forced-space rule runs before any suppressing rule, so a semicolon under SpaceBefore
        /// gets a space even though semicolons are also in the no-space-before set. Example: a name
        /// then "," stops at CurrentTokenShouldNotHaveSpaceBefore and gives false. A "," then a
        /// name gives true unless SpacesAroundCommas.After is off.
        /// </summary>
        public bool ShouldHaveSpaceBetween(TSqlParserToken previousToken, TSqlParserToken currentToken)
        {
            if (previousToken == null || currentToken == null)
            {
                return false;
            }

            if (currentToken.IsOfType(TSqlTokenType.EndOfFile))
            {
                return false;
            }


            if (CurrentTokenShouldHaveSpaceBefore(currentToken))
            {
                return true;
            }
            else if (CurrentTokenShouldNotHaveSpaceBefore(currentToken))
            {
                return false;
            }
            else if (PreviousTokenShouldNotHaveSpaceAfter(previousToken))
            {
                return false;
            }
            else if (ShouldNotHaveSpaceBetweenPreviousAndCurrent(previousToken, currentToken))
            {
                return false;
            }
            else if (previousToken.IsNumber() && currentToken.IsUnit() && !m_Options.SpaceBeforeUnits)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Because this check runs first, a single-line comment gets a space before it even when
        /// the previous token is a parenthesis or another no-space token.
        /// </summary>
        private bool CurrentTokenShouldHaveSpaceBefore(TSqlParserToken currentToken)
        {
            if (currentToken.IsOfType(TSqlTokenType.Semicolon) && m_Options.SemicolonWhitespace == SemicolonWhitespace.SpaceBefore)
            {
                return true;
            }
            else if (currentToken.IsOfType(TSqlTokenType.SingleLineComment))
            {
                return true;
            }
            return false;
        }

        private bool ShouldNotHaveSpaceBetweenPreviousAndCurrent(TSqlParserToken previousToken, TSqlParserToken currentToken)
        {
            if (previousToken.IsOfType(TSqlTokenType.Comma) && !m_Options.SpacesAroundCommas.After)
            {
                return true;
            }
            else if (previousToken.IsOfType(TSqlTokenType.Semicolon) && currentToken.IsOfType(TSqlTokenType.With))
            {
                return true;
            }
            else if ((previousToken.IsOfType(TSqlTokenType.LessThan)
                 || previousToken.IsOfType(TSqlTokenType.GreaterThan))
                && currentToken.IsOfType(TSqlTokenType.EqualsSign))
            {
                return true;
            }
            else if (previousToken.IsOfType(TSqlTokenType.LessThan)
                && currentToken.IsOfType(TSqlTokenType.GreaterThan))
            {
                return true;
            }
            else if (previousToken.IsOfType(TSqlTokenType.RightParenthesis)
                && currentToken.IsOfType(TSqlTokenType.Dot))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// No space follows existing whitespace, a plus, a minus or any token from the shared set;
        /// for example "-" then "1" yields false, keeping "-1" together.
        /// </summary>
        private static bool PreviousTokenShouldNotHaveSpaceAfter(TSqlParserToken previousToken)
        {
            return (previousToken.IsOfType(TSqlTokenType.WhiteSpace)
                || previousToken.IsOfType(TSqlTokenType.Plus)
                || previousToken.IsOfType(TSqlTokenType.Minus))
                || TokenShouldNotHaveSpaceNextToIt(previousToken);
        }

        private static bool CurrentTokenShouldNotHaveSpaceBefore(TSqlParserToken currentToken)
        {
            return (currentToken.IsOfType(TSqlTokenType.Comma)
                || currentToken.IsOfType(TSqlTokenType.Semicolon)
                || currentToken.IsOfType(TSqlTokenType.Plus)
                || currentToken.IsOfType(TSqlTokenType.Minus))
                || TokenShouldNotHaveSpaceNextToIt(currentToken);
        }

        /// <summary>
        /// Used on both the previous side and the current side, so a token listed here is kept
        /// tight on both sides; for example "t", ".", "col" prints as "t.col".
        /// </summary>
        private static bool TokenShouldNotHaveSpaceNextToIt(TSqlParserToken token)
        {
            return (token.IsOfType(TSqlTokenType.LeftParenthesis)
                || token.IsOfType(TSqlTokenType.RightParenthesis)
                || token.IsOfType(TSqlTokenType.EqualsSign)
                || token.IsOfType(TSqlTokenType.Dot)
                || token.IsOfType(TSqlTokenType.DoubleColon)
                || token.IsOfType(TSqlTokenType.GreaterThan))
                || token.IsOfType(TSqlTokenType.LessThan);
        }

        /// <summary>
        /// Unlike the space check, a null current token is tolerated and still reaches the GO and
        /// single-line comment checks before it yields false.
        /// </summary>
        public bool ShouldHaveNewLineBetween(TSqlParserToken previousToken, TSqlParserToken currentToken)
        {
            if (previousToken == null)
            {
                return false;
            }

            if (currentToken != null && currentToken.IsOfType(TSqlTokenType.EndOfFile))
            {
                return false;
            }

            // A GO or a single-line comment before the current token forces a break even when the
            // current token is null, since anything after a -- comment on the same line would be
            // read as comment text.
            if (previousToken.IsOfType(TSqlTokenType.Go))
            {
                return true;
            }

            if (previousToken.IsOfType(TSqlTokenType.SingleLineComment))
            {
                return true;
            }

            if (currentToken == null)
            {
                return false;
            }

            if (currentToken.IsOfType(TSqlTokenType.Go))
            {
                return true;
            }

            if (currentToken.IsOfType(TSqlTokenType.Label))
            {
                return true;
            }

            if (previousToken.IsOfType(TSqlTokenType.MultilineComment)
              && previousToken.Text.Contains("\n"))
            {
                return true;
            }

            // Under NewlineBefore a semicolon moves to its own line; the SpaceBefore setting is
            // handled in the space chain instead.
            if (currentToken.IsOfType(TSqlTokenType.Semicolon)
                && m_Options.SemicolonWhitespace == SemicolonWhitespace.NewlineBefore)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The same-kind pairs (PRINT, SET variable, DECLARE variable, DROP objects, or CLOSE then
        /// DEALLOCATE cursor) group regardless of comments, because they are checked first. After
        /// them an IF never groups, a statement preceded by a comment never groups, and only a
        /// statement with a non-empty CTE list groups. A null previous statement fails every pair
        /// test, since "is" is false for null.
        /// </summary>
        public bool ShouldGroupStatementsTogether(TSqlStatement previousStatement, TSqlFragment fragment)
        {
            if (previousStatement is PrintStatement && fragment is PrintStatement)
            {
                return true;
            }

            if (previousStatement is SetVariableStatement && fragment is SetVariableStatement)
            {
                return true;
            }

            if (previousStatement is DeclareVariableStatement && fragment is DeclareVariableStatement)
            {
                return true;
            }

            if (previousStatement is CloseCursorStatement && fragment is DeallocateCursorStatement)
            {
                return true;
            }

            if (previousStatement is DropObjectsStatement && fragment is DropObjectsStatement)
            {
                return true;
            }

            if (fragment is IfStatement)
            {
                return false;
            }

            // Looks at the first token before the statement, comments included, so a leading
            // comment keeps the statement apart from the one before it.
            var hasLeadingComments = fragment.GetTokensBeforeFragment()
                                             .FirstTokenOfAnyTypeIncludingComments
                                             .IsComment();
            if (hasLeadingComments)
            {
                return false;
            }

            // The null check covers statements without a WITH clause, and a WITH that declares no
            // CTEs does not group.
            if (fragment is StatementWithCtesAndXmlNamespaces
                && ((StatementWithCtesAndXmlNamespaces)fragment).WithCtesAndXmlNamespaces != null
                && ((StatementWithCtesAndXmlNamespaces)fragment).WithCtesAndXmlNamespaces.CommonTableExpressions.Any())
            {
                return true;
            }

            return false;
        }
    }
}
