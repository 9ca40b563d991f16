using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal sealed partial class DatabaseFactory
    {
        /// <summary>
        /// Helpers the factory calls as Utils.X: the names in a column expression, and the
        /// objects a dependency list touches.
        /// </summary>
        internal static class Utils
        {
            /// <summary>
            /// The identifiers of an expression, in order, with string literals and keywords left
            /// out. With asWritten they are given as they stand in the text (so the caller can
            /// replace them there); otherwise in catalog form: upper case, or a quoted name's
            /// text without its quotes.
            /// </summary>
            internal static List<string> PrepareColumnExpression(string expression, bool asWritten)
            {
                var names = new List<string>();
                var lexer = new SimpleSqlLexer(expression, SqlLexerOptions.SkipUnknownStrings);
                while (lexer.MoveNext())
                {
                    var token = lexer.Current;
                    if (token.Type != SqlTokenType.IDENTIFIER)
                        continue;
                    names.Add(asWritten
                        ? expression.Substring(token.Start.Offset, token.End.Offset - token.Start.Offset + 1)
                        : token.Text);
                }
                return names;
            }

            /// <summary>
            /// Each object named on either side of the dependencies, once.
            /// </summary>
            internal static IEnumerable<ObjectReference> GetUniqueSingleObjects(IEnumerable<Dependency> dependencies)
            {
                return dependencies.SelectMany(d => new[] { d.Referencing, d.Referenced }).Distinct();
            }
        }
    }
}
