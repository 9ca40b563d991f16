/*
 * Exception that carries a clashing column name together with the syntax elements referring to it,
 * both stored exactly as passed to the constructor.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
    public sealed class ColumnNameClashesException : System.Exception
    {
        public ColumnNameClashesException(string columnName, ICollection<Element> references)
        {
            ColumnName = columnName;
            References = references;
        }

        public string ColumnName { get; }

        public ICollection<Element> References { get; }
    }
}
