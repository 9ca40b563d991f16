/*
 * Models a table variable declared in a script, built from the DECLARE ... AS TABLE node of the
 * parsed tree. The constructor checks the node type and takes the table-definition child to build
 * Columns. It then creates a name map over this candidate, and the indexer uses that map for
 * lookups by column name. Enumeration and ColumnCount both go straight to Columns, and the
 * table-related properties report a non-derived table with no backing DalbeBex table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlPrompt.Engine.Script;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Represents a declared table variable.
    /// </summary>
    public class TableVariableCandidate : VariableCandidate, IEnumerable<ICandidate>, ITableVariableInfo
    {
        /// <summary>
        /// Delegates to the full constructor, passing null for the script text.
        /// </summary>
        internal TableVariableCandidate(SqlPromptEngine engine, ASTMap astMap, String name, Element declareAsTable, SqlPromptObjectType objectType, Boolean shouldBeRemoved, int declarationLineNumber)
            : this(engine, astMap, name, declareAsTable, objectType, null, shouldBeRemoved, declarationLineNumber)
        {
        }
        internal TableVariableCandidate(SqlPromptEngine engine, ASTMap astMap, String name, Element declareAsTable, SqlPromptObjectType objectType, String sqlScript, Boolean shouldBeRemoved, int declarationLineNumber)
            : base(name, VariableType.Table, objectType, sqlScript, shouldBeRemoved, declarationLineNumber)
        {
            // Any node other than a table declaration is rejected, and the message carries that
            // node's type and text.
            if (declareAsTable.Type != (int)HSqlGrammar.DECLARE_AS_TABLE)
                throw new ArgumentException(string.Format(TableVariableCandidateResources.Err_InvalidElementType, declareAsTable.Type, declareAsTable.getText()));

            Element declareTableColumnList = new CollectorBase().GetFirstChildOfType(declareAsTable, (int)HSqlGrammar.SPEC_TABLEDEF);
            // A declaration without a table-definition child gets an empty list, so Columns is
            // never null and ColumnCount is then 0.
            Columns = null == declareTableColumnList ? (IList<ICandidate>)new List<ICandidate>() : new DotNetTableColumnList(engine, astMap, declareTableColumnList, this);
            // Created only after Columns has been assigned.
            _columnMap = new ColumnNameMap(this);
        }

        public Boolean IsDerived { get { return false; } }
        public IList<ICandidate> Columns {get; private set;}

        public ICandidate this[String name] { get { return _columnMap[name]; } }
        public void NukeColumnMap() { _columnMap.Dispose(); }


        public Boolean HasDalbeBexTable { get { return false; } }
        public ViewTableSuperClass DalbeBexTable { get { return null; } }

        /// <summary>
        /// Both temporary checks pass this candidate to TempTableUtils.
        /// </summary>
        public Boolean IsTemporary { get { return TempTableUtils.IsTemporary(this); } }
        public Boolean IsGlobalTemporary { get { return TempTableUtils.IsGlobalTemporary(this); } }

        public int ColumnCount { get { return Columns.Count; } }
        public override String TypeString { get { return "TABLE"; } }

        System.Collections.Generic.IEnumerator<ICandidate> System.Collections.Generic.IEnumerable<ICandidate>.GetEnumerator() { return Columns.GetEnumerator(); }
        public IEnumerator GetEnumerator() { return Columns.GetEnumerator(); }

        ColumnNameMap _columnMap;
     }
}
