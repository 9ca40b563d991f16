/*
 * Stands in for a table variable the parser could not resolve: a variable of table type with an
 * optional alias and no known columns. When an alias is set, it replaces the base name in Name and
 * in both completion strings, and it makes IsAlias true. TypeString is null, the column list is
 * empty and lookups by name return null.
 */
using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Represents a table variable that couldn't be resolved by the parser.
    /// </summary>
    public class UnresolvedTableVariableCandidate : VariableCandidate, ITableVariableInfo
    {
        private String _alias;

        internal UnresolvedTableVariableCandidate(String name, String alias, Boolean shouldBeRemoved, int declarationLineNumber)
            : base(name, Candidates.VariableType.Table, SqlPromptObjectType.Variable, shouldBeRemoved, declarationLineNumber)
        {
            _alias = alias;
        }

        /// <summary>
        /// Any non-null alias takes precedence over the variable name held by the base.
        /// </summary>
        public override String  Name { get { return (null != _alias) ? (_alias) : (base.Name); } }
        public override String  CompletionName { get { return Name; } }
        public override String  CompletionText { get { return Name; } }

        public override Boolean IsAlias { get { return null != _alias; } }
        public override Boolean IsUnresolved { get { return true; } }
        public override String  TypeString { get { return null; } }

        public Boolean     IsDerived { get { return false; } }
        public int         ColumnCount { get { return 0; } }
        public System.Collections.Generic.IList<ICandidate> Columns { get { return s_Empty; } }
        public ICandidate  this[string name] { get { return null; } }
        public void        NukeColumnMap() { }

        public Boolean     HasDalbeBexTable { get { return false; } }
        public ViewTableSuperClass     DalbeBexTable { get { return null; } }
        /// <summary>
        /// Both temporary checks pass this candidate to TempTableUtils, just as the resolved table
        /// variable does.
        /// </summary>
        public Boolean    IsTemporary { get { return TempTableUtils.IsTemporary(this); } }
        public Boolean     IsGlobalTemporary { get { return TempTableUtils.IsGlobalTemporary(this); } }
    }
}
