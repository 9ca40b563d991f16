/*
 * Builds a view candidate from the parse tree of a CREATE VIEW or ALTER VIEW statement in the
 * script, not from the database. The constructor reads the view name, an optional explicit column
 * list and the columns found under the first QUERY_WITH_CLAUSE node. It then pairs explicit names
 * with those derived columns by position. The resulting ScriptedViewColumnCandidate list and a
 * ColumnMap over this view are fixed once construction ends, and name lookups go through the map.
 */
using System;
using System.Collections.Generic;

using ZalriLio.SqlPrompt.Engine.Script;

using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class ScriptedViewCandidate : QualifiedScriptedCandidate, ITableInfo
    {
        #region Private Fields

        /// <summary>
        /// Created only after the columns list is filled; the name indexer reads from it.
        /// </summary>
        private readonly ColumnMap columnMap;
        private readonly IList<ICandidate> columns;

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the explicit names from a view column list node, in order; a null node gives an
        /// empty list. A child counts only if it is a VIEW_COLUMN_NAME node whose first child is a
        /// SIMPLE_IDENTIFIER; anything else is passed over.
        /// </summary>
        private static IList<string> GetViewColumns(antlr.collections.AST ast)
        {
            int numChildren = ast == null ? 0 : ast.getNumberOfChildren();

            IList<string> columns = new List<string>(numChildren);

            if (numChildren > 0)
            {
                //   141    view column name
                //  /
                //727     identifier

                for (Element viewColumnEl = ast.getFirstChild() as Element;
                     viewColumnEl != null;
                     viewColumnEl = viewColumnEl.getNextSibling() as Element)
                {
                    if (
#pragma warning disable 0618
                        viewColumnEl.Type == StructureParserTokenTypes.VIEW_COLUMN_NAME &&
#pragma warning restore 0618
                        viewColumnEl.getNumberOfChildren() > 0)
                    {
                        Element columnEl = (Element) viewColumnEl.getFirstChild();
                        if (columnEl.Type ==
#pragma warning disable 0618
                            StructureParserTokenTypes.SIMPLE_IDENTIFIER)
#pragma warning restore 0618
                        {
                            // Found an explicit column name.
                            try
                            {
                                // Names that fail to parse raise one of the two caught exceptions
                                // and are dropped; a dropped name moves every later name one
                                // position earlier when names are paired with derived columns.
                                QualifiedName qname = new QualifiedName (columnEl, false);
                                string columnName = qname.Name;

                                if (columnName != null &&
                                    columnName.Length > 0)
                                {
                                    columns.Add (columnName);
                                }
                            }
                            catch (ArgumentException)
                            {
                            }
                            catch (DatabaseObjectNameException)
                            {

                            }
                        }
                    }
                }
            }

            return columns;
        }
        #endregion

        #region Internal Constructors

        internal ScriptedViewCandidate(SqlPromptEngine engine, ASTMap astMap, Element createViewStatement)
        {
            // Only ALTER VIEW and CREATE VIEW statement nodes are accepted; any other node type is
            // rejected with ArgumentException.
            switch (createViewStatement.Type)
            {
#pragma warning disable 0618
                case StructureParserTokenTypes.ALTER_VIEW_STATEMENT:
                case StructureParserTokenTypes.CREATE_VIEW_STATEMENT:
#pragma warning restore 0618
                    break;

                default:
                    throw new ArgumentException(string.Format("Unexpected element type encountered when creating ScriptedViewCandidate: {0}. Should be StructureParser.AlterViewStatement or StructureParser.CreateViewStatement.", createViewStatement.Type));
            }

            TreeWalker walker = new TreeWalker();

            // First find the view name:
            Element viewNameElem = walker.GetFirstChildOfType(createViewStatement,
#pragma warning disable 0618
                                                              StructureParserTokenTypes.VIEW_NAME);
#pragma warning restore 0618
            // A statement without a view name node ends construction with a parsing exception
            // instead of producing an unnamed candidate.
            if (viewNameElem == null)
                throw new SqlPromptParsingException("Cannot create ScriptedViewCandidate because unable to find ViewName element.");

            // Marks this candidate for extended schema comparison when
            // SqlPromptDatabaseObject.IsClassInfoSchema reports true for the view name.
            if (SqlPromptDatabaseObject.IsClassInfoSchema(engine, astMap, viewNameElem))
            {
                base.ExtendedSchemaCompareRequired = true;
            }

#pragma warning disable 0618
            this.InitName(engine, viewNameElem, StructureParserTokenTypes.VIEW);
#pragma warning restore 0618
            // Now discover the optional column list:
            IList<string> columnNames = GetViewColumns(walker.GetFirstChildOfType(createViewStatement,
#pragma warning disable 0618
                                                                                  StructureParserTokenTypes.VIEW_COLUMN_LIST));
#pragma warning restore 0618


#pragma warning disable 0618
            // Columns are derived only from the first QUERY_WITH_CLAUSE found depth first; without
            // one, the derived list is empty and only explicit names can produce columns.
            Element withElement = walker.GetFirstDescendentOfTypeDepthFirst(createViewStatement,
                                                                            StructureParserTokenTypes.QUERY_WITH_CLAUSE);
#pragma warning restore 0618
            IList<ICandidate> derivedColumns = null;

            if (withElement != null)
            {
                ColumnAndTableCollector collector = new ColumnAndTableCollector(engine, null, astMap, withElement);
                derivedColumns = collector.Columns;
            }

            if (derivedColumns == null)
                derivedColumns = new List<ICandidate>();

            this.columns = new List<ICandidate>();

            // Each explicit name takes the derived column at the same index when there is one and
            // none otherwise; with names (a, b, c) and two derived columns, c wraps nothing and
            // relies on its explicit name alone.
            if (columnNames.Count > 0)
            {
                // Populate columns with columnNames and any derivedColumns
                // that we have...

                for (int i = 0, count = columnNames.Count; i < count; i ++)
                {
                    string columnName = columnNames[i];

                    if (columnName != null &&
                        columnName.Length > 0)
                    {
                        this.columns.Add(
                                    new ScriptedViewColumnCandidate(this,
                                                                    i < derivedColumns.Count
                                                                         ? derivedColumns[i]
                                                                         : null,
                                                                    columnName));
                    }
                }
            }
            else
            {
                // The user didn't specify explicit column names, so use the
                // ones we derived from the view's AST...
                foreach (ICandidate c in derivedColumns)
                    columns.Add(new ScriptedViewColumnCandidate(this, c, null));
            }

            columnMap = new ColumnMap(this);

            //
            // Parameterise this view
            //
            SqlPromptDatabaseObject.Parameterise(engine, createViewStatement, this);
        }

        #endregion

        #region AbstractCandidate Overrides

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.View; }
        }

        #endregion

        #region ITableInfo Members

        public bool IsDerived
        {
            get { return false; }
        }


        public int ColumnCount
        {
            get { return columns.Count; }
        }


        public IList<ICandidate> Columns
        {
            get { return columns; }
        }


        public ICandidate this[string name]
        {
            // Lookup by name is delegated to the ColumnMap built in the constructor.
            get { return columnMap[name]; }
        }


        public void NukeColumnMap()
        {
            columnMap.Nuke();
        }


        /// <summary>
        /// A scripted view has no schema table behind it, so this is false and DalbeBexTable is
        /// null.
        /// </summary>
        public bool HasDalbeBexTable
        {
            get { return false; }
        }


        public ZalriLio.DalbeBex.Engine.ViewTableSuperClass DalbeBexTable
        {
            get { return null; }
        }


        public bool IsTemporary
        {
            // Decided by SqlPromptEngine.IsTemporary on this view.
            get { return SqlPromptEngine.IsTemporary(this); }
        }


        public bool IsGlobalTemporary
        {
            get { return SqlPromptEngine.IsTemporary(this); }
        }

        #endregion
    }
}
