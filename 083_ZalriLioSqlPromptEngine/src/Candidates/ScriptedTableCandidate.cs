using System;
using System.Collections.Generic;

using ZalriLio.SqlPrompt.Engine.Script;

using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine;


namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Represents a table extracted from an AST.
    /// </summary>
    public class ScriptedTableCandidate : QualifiedScriptedCandidate, ITableInfo
    {
        /// <summary>
        /// Table columns
        /// </summary>
        IColumnListParser columnParser;

        /// <summary>
        /// Map of column name to column candidate
        /// </summary>
        ColumnMap columns;

        /// <summary>
        /// A new table candidate from the definition of a table in the user's script
        /// </summary>
        internal ScriptedTableCandidate(SqlPromptEngine engine, AstPositionMap astMap, Element createTableStatement)
        {
            // Check we have a valid node
            if (createTableStatement.Type != 177)
            {
                // Only a CREATE TABLE element is accepted here.
                throw new ArgumentException(string.Format(ScriptedTableCandidateResources.Err_InvalidElementType, createTableStatement.Type, createTableStatement.getText()), "createTableStatement");
            }

            ElementFinder menial = new ElementFinder();
            // Get table name node
            Element tableNameElement = menial.GetFirstChildOfType(createTableStatement, 179);
            // Throws before any state is set, so a built candidate always has a name.
            if (tableNameElement == null) throw new ScriptedCandidateException(ScriptedTableCandidateResources.Err_NoTableName);

            // Initialise name and owner based on the AST
            if (Utils.IsSystemObject(engine, astMap, tableNameElement))
                this.IsSystem = true;
            // The name must be set before columns are parsed, because they keep this table as
            // their owner.
            this.InitName(engine, tableNameElement, 140);

            // Parse columns for the table, and keep a reference around
            Element columnListElement = menial.GetFirstChildOfType(createTableStatement, 180);
            if (columnListElement != null)
            {
                this.columnParser = new ColumnListParser(engine, astMap, columnListElement, this);
            }
            else
            {
                // With no column list the table gets an empty parser, so Columns and ColumnCount
                // still work.
                this.columnParser = new ColumnListParser();
            }

            // The map is built after the column parser, which it reads through this table.
            columns = new ColumnMap(this);

            Parser.AddTempTables(engine, createTableStatement, this);
        }

        /// <summary>
        /// A new table definition from the start of a SELECT INTO statement.
        /// Extends the ScriptedTableCandidate to define the columns from the SELECT.
        /// </summary>
        /// <param name="engine">A candidate engine used to resolve table references while constructing candidates</param>
        /// <param name="astMap">Map of AST node to Script position for the table containing this column</param>
        /// <param name="selectStatement">A syntax element which represents the SELECT part of the SELECT INTO statement</param>
        /// <param name="intoPart">A syntax element which represents the INTO part of the SELECT INTO statement</param>
        internal ScriptedTableCandidate(SqlPromptEngine engine, AstPositionMap astMap, Element selectStatement, Element intoPart)
        {
            // Check we have a valid nodes
            if (selectStatement.Type != 14)
            {
                throw new ArgumentException(String.Format("Invalid element type. Expected SelectStatement but was: {0}", selectStatement.Type), "selectStatement");
            }

            if (intoPart.Type != 28)
            {
                throw new ArgumentException(String.Format("Invalid element type. Expected IntoPart but was: {0}", intoPart.Type), "intoPart");
            }

            if (Utils.IsSystemObject(engine, astMap, intoPart))
                this.IsSystem = true;
            // For SELECT INTO, the name comes from the INTO part, while the columns come from the
            // SELECT.
            this.InitName(engine, intoPart, 140);
            this.columnParser = new ColumnListParser(this, new SelectStatementParser(engine, null, astMap, selectStatement));

            columns = new ColumnMap(this);

            Parser.AddTempTables(engine, selectStatement, this);
        }

        #region ITableInfo Members

        #region AbstractScriptedCandidate Overrides
        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Table; }
        }
        #endregion

        public bool IsDerived
        {
            get { return false; }
        }

        public System.Collections.Generic.IList<ICandidate> Columns
        {
            get { return columnParser.Columns; }
        }

        /// <summary>
        /// Clears the name lookup; indexer results after this depend on how ColumnMap handles being
        /// killed.
        /// </summary>
        public void NukeColumnMap()
        {
            columns.Kill();
        }

        public ICandidate this[string name]
        {
            get { return columns.GetColumn(name); }
        }

        public bool HasDalbeBexTable
        {
            get { return false; }
        }

        public ViewTableSuperClass DalbeBexTable
        {
            get { return null; }
        }

        public bool IsTemporary
        {
            // Decided from the name by TempTableHelper, not from how the table was declared.
            get { return TempTableHelper.IsTempTable(this); }
        }

        public bool IsGlobalTemporary
        {
            get { return TempTableHelper.IsGlobalTempTable(this); }
        }
        public int ColumnCount
        {
            get { return columnParser.ColumnCount; }
        }
        #endregion
    }
}
