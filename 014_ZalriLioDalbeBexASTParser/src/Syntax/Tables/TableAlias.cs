using System.Collections.Generic;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
    /// <summary>
    /// Alias over a table source, which can also name its columns.
    /// </summary>
    public abstract class TableAlias : Alias
	{
        public abstract ICollection<string> GetColumnAliases();
	}
}
