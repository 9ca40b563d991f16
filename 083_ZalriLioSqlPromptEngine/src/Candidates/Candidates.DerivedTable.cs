using System;
using System.Collections.Generic;
using System.Globalization;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlPrompt.Engine.Completion;
using ZalriLio.SqlPrompt.Engine.Script;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    #region ColumnInfo class

    /// <summary>
    /// Represents a single column in a derived table candidate as in:
    /// SELECT * FROM (SELECT * FROM SalesLT.Customer) AS DerivedTableAlias
    /// or also possibly
    /// SELECT * FROM (SELECT * FROM SalesLT.Customer) x (c1,c2,c3)
    /// which results in columns DerivedTableCandidate(alias:DerivedTableAlias).DerivedTableColumn(column:CustomerId)
    /// </summary>
    public class DerivedTableColumnCandidate : AbstractCandidate, IColumnInfo, ISqlTypedInfo
    {
        #region Constructor and properties

        private DerivedTableCandidate _owningTable;
        private ICandidate _wrappedColumn;
        private string _wrappedColumnName;
        private string _columnAlias;

        /// <summary>
        /// Shared by both public constructors, so every column has an owning table and a formatted
        /// alias before either wrapped form is set; an alias of null leaves Name to fall back to
        /// the wrapped column.
        /// </summary>
        private DerivedTableColumnCandidate(DerivedTableCandidate table, string columnAlias)
        {
            if (table == null)
                throw new ArgumentNullException("table");
            _owningTable = table;
            _columnAlias = DatabaseObjectName.FormatName(columnAlias);
        }

        /// <summary>
        /// Wraps a column resolved from the inner FROM clause, so type, computed and SQLDOM details
        /// come from that column.
        /// </summary>
        internal DerivedTableColumnCandidate(DerivedTableCandidate table, ICandidate column, string columnAlias)
            : this(table, columnAlias)
        {
            if (column == null)
                throw new ArgumentNullException("column");
            _wrappedColumn = column;
        }

        /// <summary>
        /// Used when the inner expression did not resolve to a known column; only the text is kept,
        /// so the column reports unresolved and has no type information.
        /// </summary>
        internal DerivedTableColumnCandidate(DerivedTableCandidate table, string columnName, string columnAlias)
            : this(table, columnAlias)
        {
            if (columnName == null)
                throw new ArgumentNullException("columnName");
            _wrappedColumnName = columnName;
        }

        public DerivedTableCandidate OwningTable
        {
            get { return _owningTable; }
        }

        public ICandidate WrappedColumn
        {
            get { return _wrappedColumn; }
        }

        public string WrappedColumnName
        {
            // Exactly one of the wrapped column and the wrapped name is set, chosen by the
            // constructor used.
            get { return _wrappedColumn == null ? _wrappedColumnName : _wrappedColumn.Name; }
        }

        public override string Name
        {
            get
            {
                // The alias wins over the source name, so for "SELECT c1 AS x" the completion
                // shows x rather than c1.
                return _columnAlias ?? (_wrappedColumn == null ? _wrappedColumnName : _wrappedColumn.Name);
            }
        }

        public override bool HasOwner
        {
            get { return false; }
        }

        public override string Owner
        {
            get { return null; }
        }

        public override string CompletionName
        {
            get { return Name; }
        }

        public override string CompletionText
        {
            get { return Name; }
        }

        /// <summary>
        /// The object type this candidate is
        /// </summary>
        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Column; }
        }

        /// <summary>
        /// Check if this candidate is a system object
        /// </summary>
        public override bool IsSystemObject
        {
            // A text-only column is never a system object, since nothing was resolved to ask.
            get { return _wrappedColumn != null && _wrappedColumn.IsSystemObject; }
        }

        /// <summary>
        /// Check if the candidate is an alias
        /// </summary>
        public override bool IsAlias
        {
            // Always true: the column is only reachable through the derived table alias, never by
            // its source table.
            get { return true; }
        }

        #endregion

        #region Resolution

        public override bool IsUnresolved
        {
            // Text-only columns always count as unresolved, even when they carry an alias.
            get { return _wrappedColumn == null || _wrappedColumn.IsUnresolved; }
        }

        #endregion

        #region IColumnInfo Members

        public string ColumnName
        {
            get { return Name; }
        }

        public bool HasOwningViewTable
        {
            // A derived table stands in for a view or table here, so callers that qualify columns
            // by owning table still get a name.
            get { return true; } // notionally, anyway
        }

        public bool IsOwningViewTableAliased
        {
            // Follows the owning derived table, which takes its name from the alias in the query.
            get { return _owningTable.IsAlias; }
        }

        public string ViewTableName
        {
            get { return _owningTable.Name; }
        }

        public string ViewTableOwner
        {
            // Derived tables have no schema owner, so the qualified name is just the alias.
            get { return null; }
        }

        public string QualifiedViewTableName
        {
            get { return ViewTableName; }
        }

        /// <summary>
        /// Returns whether the the type information is known for this column, whether it is a wrapped column or otherwise.
        /// If this is not a wrapped column, it will default to false.
        /// </summary>
        public bool IsTypeKnown
        {
            get
            {
                var column = _wrappedColumn as IColumnInfo;
                return column != null && column.IsTypeKnown;
            }
        }

        /// <summary>
        /// Gets the string representation for the type of this column, whether it is a wrapped column or otherwise.
        /// If this is not a wrapped column, it will default to null.
        /// </summary>
        public string TypeString
        {
            get
            {
                var column = _wrappedColumn as IColumnInfo;
                return column == null ? null : column.TypeString;
            }
        }

        /// <summary>
        /// Gets if this column is a computed column or not, whether it is a wrapped column or otherwise.
        /// If this is not a wrapped column, it will be false.
        /// </summary>
        public bool IsComputed
        {
            get
            {
                var column = _wrappedColumn as IColumnInfo;
                return column != null && column.IsComputed;
            }
        }

        /// <summary>
        /// Gets the string representation for the computation required for this column if it is a computed column,
        /// whether it is a wrapped column or otherwise.
        /// If this is not a wrapped column, it will be null.
        /// </summary>
        public string ComputedText
        {
            get
            {
                var column = _wrappedColumn as IColumnInfo;
                return column == null ? null : column.ComputedText;
            }
        }

        public bool IsPrimaryKeyColumn()
        {
            // Key metadata is not carried through a derived table, even when the wrapped column
            // has it.
            return false;
        }

        public bool IsForeignKeyColumn()
        {
            return false;
        }

        #endregion

        #region DalbeBex SQLDOM model access

        public bool HasDalbeBexField
        {
            get { return (null != DalbeBexField); }
        }

        public Field DalbeBexField
        {
            get
            {
                var column = _wrappedColumn as IColumnInfo;
                return column == null ? null : column.DalbeBexField;
            }
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Represents a derived table in a query, such as the following:
    /// SELECT * FROM (SELECT * FROM SalesLT.Customer) AS DerivedTableAlias
    /// </summary>
    /// <remarks>
    /// Does not handle alternative syntax such as with "INNER JOIN DerivedTableAlias (alias for the derived table,
    /// NOT its return value) AS (SELECT...)".
    /// </remarks>
    public class DerivedTableCandidate : AliasedCandidate, IAdaptedSelectInfo, ITableInfo, ILocationRange, IAdaptedSelectInfoProvider, ISqlInfo
    {
        #region Constructor and properties

        private int _relativeStartIndex; // index of the candidate query at which this table's sql definition starts
        private int _relativeEndIndex; // index of the candidate query at which this table's sql definition ends
        private int _absoluteStartIndex; // index of the SQL Editor query at which this table's sql definition starts
        private int _absoluteEndIndex; // index of the SQL Editor query at which this table's sql definition ends
        private IList<ICandidate> _columns;
        private IList<ISingleSubQueryInfo> _subQueryInfoContainers;
        private ColumnMapHelper _columnMapHelper;
        private FromInfo _subQueryFromInfo;
        private ISqlInfo _parent;

        /// <summary>
        /// Returns an empty fake table with columns.
        /// Error if the first child of tableSubquery is not a SubqueryTable holding a Subquery followed by an alias.
        /// </summary>
        internal DerivedTableCandidate(SqlPromptEngine engine, ISqlInfo parent, AstMap astMap, Element tableSubquery)
        {
            // The -1 values mark an unknown location until valid tree positions are seen.
            _relativeStartIndex = -1;
            _relativeEndIndex = -1;
            _absoluteStartIndex = -1;
            _absoluteEndIndex = -1;

            if (engine == null)
                throw new ArgumentNullException("engine");
            if (tableSubquery == null)
                throw new ArgumentNullException("tableSubquery");
            _parent = parent;
            _subQueryInfoContainers = new List<ISingleSubQueryInfo>();

            // Negative tree positions mean the element has no source text, so no offsets are
            // computed and the subquery is not parsed.
            if (tableSubquery.TreeStart >= 0 && tableSubquery.TreeEnd >= 0 && tableSubquery.TreeLength >= 0)
            {
                _relativeStartIndex = tableSubquery.TreeStart;
                _relativeEndIndex = tableSubquery.TreeEnd;
                // Without an AST map, the relative offsets are used as absolute ones. With a map
                // starting at 100 and TreeStart 12, the absolute start is 112.
                _absoluteStartIndex = astMap == null ? _relativeStartIndex : astMap.GetStartOffset() + _relativeStartIndex;
                _absoluteEndIndex = astMap == null ? _relativeEndIndex : astMap.GetStartOffset() + _relativeEndIndex;

                SetupDerivedTableInfo(engine, astMap, tableSubquery);
            }
            // Runs whether or not parsing happened, so Columns and the FromInfo are never null for
            // callers.
            EnsureColumnsNotNull();
            // Built after the columns are final, because the map is built from this table's column
            // list.
            _columnMapHelper = new ColumnMapHelper(this);
            // Name is only valid after the alias has been set during parsing; with no source
            // positions, the table is counted under whatever Name holds by default.
            engine.UsageService.IncrementDerivedTableCount(Name);
        }

        private void EnsureColumnsNotNull()
        {
            if (_columns == null)
            {
                // Shared empty list; the parser replaces it with its own list before adding
                // columns, so this shared instance is never added to.
                _columns = AbstractCandidate.s_Empty;
            }
            if (_subQueryFromInfo == null)
            {
                _subQueryFromInfo = new FromInfo(this);
            }
        }

        /// <summary>
        /// Expects TableSubquery -&gt; SubqueryTable -&gt; (Subquery, AliasTable). Any other shape
        /// throws ParseTreeException, and a derived table without an alias is rejected.
        /// </summary>
        private void SetupDerivedTableInfo(SqlPromptEngine engine, AstMap astMap, Element newTableSubqueryElement)
        {
            Element tableSubqueryElement = newTableSubqueryElement.getFirstChild() as Element;
            if (!SqlPromptParserHelper.IsOfTokenType(tableSubqueryElement, SqlPrompt90CoreParser.SubqueryTable))
            {
                throw new ParseTreeException(
                    String.Format(
                        DerivedTableCandidateResources.Err_TableSubqueryFirstChild,
                        SqlPrompt90CoreParser.SubqueryTable,
                        tableSubqueryElement == null ? DerivedTableCandidateResources.Value_None : tableSubqueryElement.Type.ToString(CultureInfo.CurrentUICulture)
                        )
                    );
            }

            Element firstChildOfSubqueryTableElement = tableSubqueryElement.getFirstChild() as Element;
            if (!SqlPromptParserHelper.IsOfTokenType(firstChildOfSubqueryTableElement, SqlPrompt90CoreParser.Subquery))
            {
                throw new ParseTreeException(
                    String.Format(
                        DerivedTableCandidateResources.Err_SubqueryTableFirstChild,
                        SqlPrompt90CoreParser.Subquery,
                        tableSubqueryElement == null ? DerivedTableCandidateResources.Value_None : tableSubqueryElement.Type.ToString(CultureInfo.CurrentUICulture)
                        )
                    );
            }

            Element aliasTableElement = firstChildOfSubqueryTableElement.getNextSibling() as Element;

            if (SqlPromptParserHelper.IsOfTokenType(aliasTableElement, SqlPrompt90CoreParser.AliasTable))
            {
                try
                {
                    // An invalid alias text surfaces as ArgumentException or
                    // DatabaseObjectNameException; both are rewrapped as ParseTreeException with
                    // the alias text and the inner message.
                    SetAlias(new DatabaseObjectName(aliasTableElement, false).Name);
                }
                catch (ArgumentException agxaex)
                {
                    throw new ParseTreeException(
                        string.Format(
                            DerivedTableCandidateResources.Err_InvalidAlias, aliasTableElement.getText(), agxaex.Message), agxaex);

                }
                catch (DatabaseObjectNameException hdex)
                {
                    throw new ParseTreeException(
                        string.Format(DerivedTableCandidateResources.Err_InvalidAlias, aliasTableElement.getText(), hdex.Message), hdex);
                }
            }
            else
            {
                throw new ParseTreeException(
                    String.Format(
                        DerivedTableCandidateResources.Err_AliasTableSecondChild,
                        SqlPrompt90CoreParser.AliasTable,
                        tableSubqueryElement == null ? DerivedTableCandidateResources.Value_None : tableSubqueryElement.Type.ToString(CultureInfo.CurrentUICulture)
                        ));
            }

            // The FROM clause must be parsed before the select list, because column references and
            // * are resolved against the tables it yields.
            DeepParseSubqueryFrom(engine, astMap, firstChildOfSubqueryTableElement, true, false);
            // A subquery with no FROM clause, such as "SELECT 1 AS a", still gets an empty
            // FromInfo, so column lookups find no matches rather than failing.
            if (_subQueryFromInfo == null)
                _subQueryFromInfo = new FromInfo(this);

            // A fresh list replaces the shared empty one before any columns are added to it.
            _columns = new List<ICandidate>();
            DeepParseSubqueryColumns(engine, astMap, firstChildOfSubqueryTableElement, true, false);
        }

        // recursive function - descends tree looking for the from clause of the subquery
        // can handle finding it to arbitrary levels of deepness within the specified element
        private void DeepParseSubqueryFrom(SqlPromptEngine engine, AstMap ast, Element element, bool lookingForSubquery, bool inSubquery)
        {
            // Walks the first child, then the next siblings, so a whole sibling chain is covered
            // by a single call.
            if (element == null) return; // we have reached the end of our descent

            // this pattern is the same on similar functions (eg DeepParseSubqueryColumns)
            switch (element.Type)
            {
                case 15:
                case 16:
                case 882:
                case 883: // these start a nested query
                    // Marks the descent as inside a nested query, which stops the 854 branch from
                    // ending the walk early.
                    DeepParseSubqueryFrom(engine, ast, element.getFirstChild() as Element, lookingForSubquery, true);
                    break;

                // Only the first 854 element met while lookingForSubquery is true is searched.
                // Outside a nested query the walk stops there, so sibling queries after it are not
                // searched for a FROM clause.
                case 854:
                    if (lookingForSubquery)
                    {
                        DeepParseSubqueryFrom(engine, ast, element.getFirstChild() as Element, false, inSubquery);
                        if (!inSubquery)
                            return;
                    }
                    break;

                case SqlPrompt90CoreParser.From: // the from clause of the subquery
                    ParseFromClause(engine, ast, element);
                    // The first FROM clause found wins; its siblings are not visited.
                    return;

                case SqlPrompt90CoreParser.ColumnExpressionList:
                case 30:
                case 32:
                case 95:
                case 493:
                case 494:
                case 678:
                case 976: // not descended into
                    // These subtrees may contain their own FROM clauses, which must not be taken
                    // as this subquery's FROM.
                    break;

                default: // everything else
                    DeepParseSubqueryFrom(engine, ast, element.getFirstChild() as Element, lookingForSubquery, inSubquery);
                    break;
            }

            // Siblings are never the outer subquery node itself, so lookingForSubquery is cleared
            // for them.
            DeepParseSubqueryFrom(engine, ast, element.getNextSibling() as Element, false, inSubquery);
        }

        // recursive function - descends tree looking for the column expressions of the subquery
        // can handle finding them to arbitrary levels of deepness within the specified element
        private void DeepParseSubqueryColumns(SqlPromptEngine engine, AstMap ast, Element element, bool lookingForSubquery, bool inSubquery)
        {
            if (element == null) return; // we have reached the end of our descent

            // this pattern is the same on similar functions (eg DeepParseSubqueryFrom)
            switch (element.Type)
            {
                case 15:
                case 16:
                case 882:
                case 883: // these start a nested query
                    DeepParseSubqueryColumns(engine, ast, element.getFirstChild() as Element, lookingForSubquery, true);
                    break;

                // Same entry rule as in DeepParseSubqueryFrom. Any later 854 element is recorded
                // as a nested subquery, so completion can look inside it.
                case 854:
                    if (lookingForSubquery)
                    {
                        DeepParseSubqueryColumns(engine, ast, element.getFirstChild() as Element, false, inSubquery);
                        if (!inSubquery)
                            return;
                    }
                    else
                    {
                        AddSubQueryInfo(engine, ast, element);
                    }
                    break;

                case SqlPrompt90CoreParser.ColumnExpressionList: // list of columns
                    DeepParseColumnExpressionList(engine, ast, element);
                    break;

                // The FROM clause was parsed in the first pass; descending again would add
                // duplicate infos.
                case SqlPrompt90CoreParser.From: // already handled by DeepParseSubqueryFrom
                    break;

                case 95:
                    AddClauseInfo(engine, ast, element);
                    break;

                default: // everything else
                    DeepParseSubqueryColumns(engine, ast, element.getFirstChild() as Element, lookingForSubquery, inSubquery);
                    break;
            }

            // Siblings are never the outer subquery node itself, so lookingForSubquery is cleared
            // for them.
            DeepParseSubqueryColumns(engine, ast, element.getNextSibling() as Element, false, inSubquery);
        }

        private void AddSubQueryInfo(SqlPromptEngine engine, AstMap astMap, Element element)
        {
            // Elements with no source text are skipped, so no container is made for an empty node.
            if (!SqlPromptParserHelper.HasTreeText(element))
            {
                return;
            }
            _subQueryInfoContainers.Add(new SubQueryInfoContainer(new SubQueryInfo(engine, this, astMap, element)));
        }

        private void ParseFromClause(SqlPromptEngine engine, AstMap astMap, Element fromElement)
        {
            if (!SqlPromptParserHelper.IsOfTokenType(fromElement, SqlPrompt90CoreParser.From))
            {
                return;
            }
            // Replaces any earlier FromInfo and is also registered as a container, so position
            // lookups can reach the FROM clause.
            _subQueryFromInfo = new FromInfo(engine, this, astMap, fromElement);
            _subQueryInfoContainers.Add(_subQueryFromInfo);
        }

        private void DeepParseColumnExpressionList(SqlPromptEngine engine, AstMap astMap, Element columnExpressionListElement)
        {
            if (!SqlPromptParserHelper.IsOfTokenType(columnExpressionListElement, SqlPrompt90CoreParser.ColumnExpressionList))
            {
                return;
            }

            // Only ColumnExpression children are used; other child kinds are ignored. A
            // ColumnExpression whose first child is neither a star nor 94 adds no column.
            foreach (Element element in columnExpressionListElement.GetChildren())
            {
                if (SqlPromptParserHelper.IsOfTokenType(element, SqlPrompt90CoreParser.ColumnExpression))
                {
                    var expression = element.getFirstChild() as Element;
                    if (expression != null)
                    {
                        switch (expression.Type)
                        {
                            case SqlPrompt90CoreParser.Star:
                                DeepParseColumnListAlias(expression);
                                break;
                            case 94:
                                // This always holds, since the case label has already matched the
                                // type.
                                if (SqlPromptParserHelper.IsOfTokenType(expression, 94))
                                {
                                    DeepParseSubquerySingleColumn(engine, astMap, expression);
                                }
                                break;
                        }
                    }
                }
            }
        }

        private void DeepParseSubquerySingleColumn(SqlPromptEngine engine, AstMap astMap, Element expression)
        {
            var firstChild = expression.getFirstChild() as Element;
            if (SqlPromptParserHelper.HasTreeText(firstChild))
            {
                // A 133 child is looked up in the FROM tables; any other expression needs an alias
                // to become a column.
                if (firstChild.Type == 133)
                {
                    ResolveColumnReference(engine, astMap, expression, firstChild);
                }
                else
                {
                    AddAliasedExpression(engine, astMap, expression);
                }
            }
            else
            {
                // This branch is taken when the first child has no source text; without an alias
                // no column is added.
                var aliasElement = expression.getNextSibling() as Element;
                string alias = SqlPromptParserHelper.IsOfTokenType(aliasElement, SqlPrompt90CoreParser.AliasTable) ? aliasElement.getText() : null;
                if (alias != null)
                {
                    if (SqlPromptParserHelper.HasTreeText(expression))
                    {
                        _columns.Add(new DerivedTableColumnCandidate(this, new SqlPromptParserHelper().GetElementTreeText(astMap, expression, engine.ScriptOptions), alias));
                    }
                    else
                    {
                        // With no expression text, the alias doubles as the wrapped name.
                        _columns.Add(new DerivedTableColumnCandidate(this, alias, alias));
                    }
                }
            }
        }

        private void AddClauseInfo(SqlPromptEngine engine, AstMap astMap, Element element)
        {
            if (!SqlPromptParserHelper.IsOfTokenType(element, 95))
            {
                return;
            }
            _subQueryInfoContainers.Add(new ClauseInfo(engine, this, astMap, element));
        }

        // adds every column of every table in the from clause
        private void AddAllColumns()
        {
            // Order follows the FROM tables and then each table's columns, so duplicate names
            // across joined tables are all kept.
            foreach (ICandidate table in _subQueryFromInfo.GetTables())
            {
                var tableInfo = table as ITableInfo;
                if (tableInfo != null)
                {
                    foreach (ICandidate column in tableInfo.Columns)
                    {
                        _columns.Add(new DerivedTableColumnCandidate(this, column, null));
                    }
                }
            }
        }

        private void DeepParseColumnListAlias(Element element)
        {
            // Both the token type and the literal text must match before every column is added.
            if (SqlPromptParserHelper.IsOfTokenType(element, SqlPrompt90CoreParser.Star) && element.getText() == "*")
            {
                AddAllColumns();
            }
        }

        private void ResolveColumnReference(SqlPromptEngine engine, AstMap astMap, Element expression, Element columnReference)
        {
            try
            {
                var options = engine.ScriptOptions;
                var helper = new SqlPromptParserHelper();
                DatabaseObjectName qualifier = null;
                // The reference is split into parts: "c" gives 1 part, "t.c" gives 2 and "db.t.c"
                // gives 3. More than 3 parts adds no column.
                var columnName = new DatabaseObjectName(helper.GetElementTreeText(astMap, columnReference, options), false, false, false, false);
                switch (columnName.PartCount)
                {
                    case 1:
                        if (columnName.Name == "*")
                        {
                            AddAllColumns();
                            return;
                        }
                        break;
                    case 2:
                        // For a two-part name the table qualifier sits in Owner, so it is passed
                        // as the single-part qualifier.
                        qualifier = new DatabaseObjectName(null, null, null, columnName.Owner, false);
                        break;
                    case 3:
                        qualifier = new DatabaseObjectName(null, null, columnName.Database, columnName.Owner, false);
                        break;
                    default:
                        return;
                }

                string name = columnName.Name;
                // The strict lookup runs first. The relaxed lookup is tried only for a single-part
                // qualifier with no strict match.
                IList<ICandidate> matches = _subQueryFromInfo.FindColumns(qualifier, name, true);
                if (matches.Count == 0 && qualifier != null && qualifier.PartCount == 1)
                {
                    matches = _subQueryFromInfo.FindColumns(qualifier, name, false);
                }

                // When a plain name matches more than one column it is ambiguous, and no column is
                // added; only * with several matches adds them all.
                if (matches.Count > 1)
                {
                    if (name == "*")
                    {
                        foreach (ICandidate match in matches)
                        {
                            _columns.Add(new DerivedTableColumnCandidate(this, match, null));
                        }
                    }
                }
                else
                {
                    var aliasElement = expression.getNextSibling() as Element;
                    string alias = SqlPromptParserHelper.IsOfTokenType(aliasElement, SqlPrompt90CoreParser.AliasTable) ? aliasElement.getText() : null;
                    if (matches.Count == 1)
                    {
                        _columns.Add(new DerivedTableColumnCandidate(this, matches[0], alias));
                    }
                    else if (alias != null || columnName.PartCount == 1)
                    {
                        _columns.Add(new DerivedTableColumnCandidate(this, columnName.Name, alias));
                    }
                }
            }
            catch (DatabaseObjectNameException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        private void AddAliasedExpression(SqlPromptEngine engine, AstMap astMap, Element expression)
        {
            var aliasElement = expression.getNextSibling() as Element;
            string alias = SqlPromptParserHelper.IsOfTokenType(aliasElement, SqlPrompt90CoreParser.AliasTable) ? aliasElement.getText() : null;
            // An expression without an alias has no usable column name, so no column is added for
            // it.
            if (alias == null)
            {
                return;
            }
            _columns.Add(new DerivedTableColumnCandidate(this, new SqlPromptParserHelper().GetElementTreeText(astMap, expression, engine.ScriptOptions), alias));
        }

        #endregion

        #region IAdaptedSelectInfo Members

        FromInfo IAdaptedSelectInfo.FromInfo
        {
            get { return _subQueryFromInfo; }
        }

        IList<ISingleSubQueryInfo> IAdaptedSelectInfo.SubQueryInfoContainers
        {
            get { return _subQueryInfoContainers; }
        }

        #endregion

        #region IAdaptedSelectInfoProvider Members

        IAdaptedSelectInfo IAdaptedSelectInfoProvider.GetSelectInfoForAbsoluteIndex(int absoluteIndex, bool forceExact)
        {
            // Finds the select info whose range holds the editor position, including this table's
            // nested subqueries.
            return AdaptedSelectInfo.GetSelectInfo(this, absoluteIndex, forceExact);
        }

        #endregion

        #region ISqlInfo Members

        /// <summary>
        /// Obtain the object type for the candidate
        /// </summary>
        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Table; }
        }

        /// <summary>
        /// Check if this candidate is a system object
        /// </summary>
        public override bool IsSystemObject
        {
            get { return false; }
        }

        public ISqlInfo Parent
        {
            get
            {
                return _parent;
            }
        }

        #endregion

        #region ITableInfo Members

        /// <summary>
        /// Check if this is a derived table, ie SELECT * FROM (SELECT * FROM SalesLT.Customer) AS DerivedTableAlias
        /// </summary>
        public bool IsDerived
        {
            get { return true; }
        }

        /// <summary>
        /// The count of the columns
        /// </summary>
        public int ColumnCount
        {
            get { return Columns.Count; }
        }

        /// <summary>
        /// The columns enumerator
        /// </summary>
        public IList<ICandidate> Columns
        {
            get { return _columns; }
        }

        /// <summary>
        /// the start index within the candidate query at which this subquery's sql (was) defined
        /// </summary>
        public int RelativeStartIndex
        {
            get { return _relativeStartIndex; }
        }

        /// <summary>
        /// the end index within the candidate query at which this subquery's sql (was) defined
        /// </summary>
        public int RelativeEndIndex
        {
            get { return _relativeEndIndex; }
        }

        /// <summary>
        /// The start index within the candidate query at which this subquery's sql (was) defined
        /// </summary>
        public int AbsoluteStartIndex
        {
            get { return _absoluteStartIndex; }
        }

        /// <summary>
        /// The end index within the candidate query at which this subquery's sql (was) defined
        /// </summary>
        public int AbsoluteEndIndex
        {
            get { return _absoluteEndIndex; }
        }

        /// <summary>
        /// Indexer on the column list
        /// </summary>
        public ICandidate this[string name]
        {
            // Name lookups go through the cached map, not the list.
            get { return _columnMapHelper.GetColumnByName(name); }
        }

        /// <summary>
        /// Clears the cached name map; the next indexer lookup works from the current column list.
        /// </summary>
        public void NukeColumnMap()
        {
            _columnMapHelper.InvalidateColumnMap();
        }

        #endregion

        #region SQLDOM access

        /// <summary>
        /// Check if this table has a SQLDOM model
        /// </summary>
        public bool HasDalbeBexTable
        {
            get { return false; }
        }

        /// <summary>
        /// Get the SQLDOM model for this table
        /// </summary>
        public ViewTableSuperClass DalbeBexTable
        {
            get { return null; }
        }

        #endregion

        /// <summary>
        /// Whether or not this table is a temp table, ie starts with # &amp;  @.
        /// </summary>
        public bool IsTemporary
        {
            get { return TemporaryTableHelper.IsTemporaryTableName(this); }
        }

        /// <summary>
        /// Whether or not this table is a global temp table, ie starts with ##.
        /// </summary>
        public bool IsGlobalTemporary
        {
            get { return TemporaryTableHelper.IsGlobalTemporaryTableTableName(this); }
        }

        /// <summary>
        /// Whether or not this table's Cte info is at the top (ie represents a CTE)
        /// </summary>
        public bool IsTopParentCteInfo
        {
            get
            {
                return (TopParent is CteInfo);
            }
        }

        public ISqlInfo TopParent
        {
            get
            {
                // Follows parents to the root, so a derived table nested in a CTE reports that CTE
                // info as its top.
                return _parent == null ? this : _parent.TopParent;
            }
        }
    }
}
