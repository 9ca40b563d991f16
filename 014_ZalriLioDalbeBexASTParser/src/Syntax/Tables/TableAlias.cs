using System.Collections.Generic;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
    /// <summary>
    /// Alias over a table source, which can also name its columns.
    /// </summary>
    public abstract class TableAlias : Alias
	{
        public abstract ICollection<string> GetColumnAliases();

        /// <summary>The name the table goes by in its query: its alias, else the object part of the aliased name.</summary>
        public string EffectiveAlias
        {
            get { return AliasedTo ?? (AliasedElement as Name)?.Object; }
        }
	}
}
