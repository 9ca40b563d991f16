using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;
using ViewTableSuperClass = ZalriLio.DalbeBex.Engine.ViewTableSuperClass;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    #region DmlSpecialTableCandidates class

    /// <summary>
    /// Model items for a DML special table like INSERT, DELETED which contains a collection of DmlSpecialTableColumnInfo.
    /// </summary>
    public class DmlSpecialTableCandidate : AbstractCandidate, ITableInfo
    {
        #region Constructor and Properties

        private string _dmlSpecialTableName;
        private SqlPromptObjectType _dmlSpecialTableType;
        private IList<ICandidate> _columns;
        private ColumnMap _columnMapHelper;

        /// <summary>
        /// Returns an empty fake table with columns.
        /// </summary>
        internal DmlSpecialTableCandidate(string name, SqlPromptObjectType objectType, IList<ICandidate> columns)
        {
            // A null name or column list is rejected here, so Name and Columns are never null
            // afterwards.
            if (name == null)
                throw new ArgumentNullException("name");
            if (columns == null)
                throw new ArgumentNullException("columns");
            _dmlSpecialTableName = name;
            _dmlSpecialTableType = objectType;
            ConstructColumnList(columns);
            _columnMapHelper = new ColumnMap(this);
        }

        /// <summary>
        /// Constructs an internal list of DmlSpecialTableColumnInfo that wraps the given list of candidates.
        /// </summary>
        private void ConstructColumnList(IList<ICandidate> columns)
        {
            // Every source column is wrapped, so each one points back to this special table as its
            // owner.
            _columns = new List<ICandidate>(columns.Count);
            foreach (ICandidate column in columns)
            {
                _columns.Add(new DmlSpecialTableColumnCandidate(this, column));
            }
            // Exposed as read-only, so callers cannot add to or remove from the column set after
            // construction.
            _columns = (_columns as List<ICandidate>).AsReadOnly(); // trick the interface    
        }

        /// <summary>
        /// Gets the name of this special DML table.
        /// </summary>
        public override string Name
        {
            get { return _dmlSpecialTableName; }
        }

        /// <summary>
        /// The doesnt ever have an owner
        /// </summary>
        public override bool HasOwner
        {
            get { return false; }
        }

        public override string Owner
        {
            get { return null; }
        }

        /// <summary>
        /// Get the name of the candidate which is what we will use for completion
        /// </summary>
        public override string CompletionName
        {
            get { return Name; }
        }

        /// <summary>
        /// Get the text which we use for completion
        /// </summary>
        public override string CompletionText
        {
            get { return Name; }
        }

        /// <summary>
        /// The object type for this candidate object
        /// </summary>
        public override SqlPromptObjectType ObjectType
        {
            get { return _dmlSpecialTableType; }
        }

        /// <summary>
        /// Check if this candidate is a system object
        /// </summary>
        public override bool IsSystemObject
        {
            // Always reported as a system object, whatever the name.
            get { return true; }
        }

        /// <summary>
        /// Check if the candidate is an alias
        /// </summary>
        public override bool IsAlias
        {
            // Always true: these tables are only referred to by their special names, never as
            // schema objects.
            get { return true; }
        }

        #endregion

        #region ITableInfo Members

        /// <summary>
        /// Check if this a derived table
        /// </summary>
        public bool IsDerived
        {
            // Unlike derived tables, these wrap real columns rather than a subquery.
            get { return false; }
        }

        /// <summary>
        /// The count of the columns
        /// </summary>
        public int ColumnCount
        {
            get { return _columns.Count; }
        }

        /// <summary>
        /// The columns enumerator
        /// </summary>
        public IList<ICandidate> Columns
        {
            get { return _columns; }
        }

        /// <summary>
        /// Indexer on the column list
        /// </summary>
        public ICandidate this[string name]
        {
            get { return _columnMapHelper.GetColumn(name); }
        }

        /// <summary>
        /// NOOP
        /// </summary>
        public void NukeColumnMap()
        {
        }

        #endregion

        #region SQLDOM access

        /// <summary>
        /// Dml special tables dont have SQLDOM
        /// </summary>
        public bool HasDalbeBexTable
        {
            get { return false; }
        }

        /// <summary>
        /// Dml special tables dont have SQLDOM
        /// </summary>
        public ViewTableSuperClass DalbeBexTable
        {
            get { return null; }
        }

        /// <summary>
        /// Whether or not this table is a temp table, ie starts with # &amp;  @.
        /// </summary>
        public bool IsTemporary
        {
            get { return TempTableUtils.IsTemporary(this); }
        }

        /// <summary>
        /// Whether or not this table is a global temp table, ie starts with ##.
        /// </summary>
        public bool IsGlobalTemporary
        {
            get { return TempTableUtils.IsGlobalTemporary(this); }
        }

        #endregion
    }

    /// <summary>
    /// Represents a column in a special table of the Insert/Delete/ParametersTable class.
    /// </summary>
    public class DmlSpecialTableColumnCandidate : AbstractCandidate, IColumnInfo, ISqlTypedInfo
    {
        private DmlSpecialTableCandidate _owningTable;
        private ICandidate _wrappedCandidate;

        /// <summary>
        /// Initializes a new instance of SpecialTableColumnCandidate wrapping around column, from the named table.
        /// Note that the candidate is not wrapping the table object itself as the table may be a temporary one.
        /// </summary>
        /// <param name="table">The table this new object will belong to.</param>
        /// <param name="column">The column to wrap around in this new candidate object.</param>
        internal DmlSpecialTableColumnCandidate(DmlSpecialTableCandidate table, ICandidate column)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }
            _owningTable = table;
            // Both table and column are checked for null above, so later members can use them
            // directly.
            _wrappedCandidate = column;
        }

        /// <summary>
        /// Gets the special table that owns this column.
        /// </summary>
        public DmlSpecialTableCandidate OwningTable
        {
            get { return _owningTable; }
        }

        /// <summary>
        /// Get the wrapped candidate object with from the real schema.
        /// </summary>
        public ICandidate WrappedColumn
        {
            get { return _wrappedCandidate; }
        }

        /// <summary>
        /// Gets the name of the wrapped column.
        /// </summary>
        public string WrappedColumnName
        {
            get { return _wrappedCandidate.Name; }
        }

        #region ICandidate Members

        /// <summary>
        /// Gets name of the column
        /// </summary>
        public override string Name
        {
            get { return _wrappedCandidate.Name; }
        }

        /// <summary>
        /// Has owner is false, because the DmlSpecialTableColumnCandidate is its owner.
        /// </summary>
        public override bool HasOwner
        {
            get { return false; }
        }

        /// <summary>
        /// Always null, because the DmlSpecialTableColumnCandidate is its owner.
        /// </summary>
        public override string Owner
        {
            get { return null; }
        }

        /// <summary>
        /// Get the name of the candidate which is what we will use for completion (same as its Name).
        /// </summary>
        public override string CompletionName
        {
            get { return Name; }
        }

        /// <summary>
        /// Get the text which we use for completion (same as its Name).
        /// </summary>
        public override string CompletionText
        {
            get { return Name; }
        }

        /// <summary>
        /// The object type this candidate is
        /// </summary>
        public override SqlPromptObjectType ObjectType
        {
            // Takes the wrapped candidate's type, so it is not fixed as Column.
            get { return _wrappedCandidate.ObjectType; }
        }

        /// <summary>
        /// Check if this candidate is a system object
        /// </summary>
        public override bool IsSystemObject
        {
            // The null check can never be hit, because the constructor rejects a null column.
            get { return (_wrappedCandidate == null) ? false : _wrappedCandidate.IsSystemObject; }
        }

        /// <summary>
        /// Check if the candidate is an alias
        /// </summary>
        public override bool IsAlias
        {
            get { return true; }
        }

        public override bool IsUnresolved
        {
            get { return _wrappedCandidate.IsUnresolved; }
        }

        #endregion

        #region IColumnInfo Members

        /// <summary>
        /// Gets name of the column
        /// </summary>
        public string ColumnName
        {
            get { return Name; }
        }

        /// <summary>
        /// Always true, because the owner of this column object is means there has to be a dmlSpecial table.
        /// </summary>
        public bool HasOwningViewTable
        {
            get { return true; }
        }

        /// <summary>
        /// All 'dmlspecial tables' (INSERT, DELETED, ParametersTable) has to be aliased in the sql statement.
        /// </summary>
        public bool IsOwningViewTableAliased
        {
            get { return true; }
        }

        /// <summary>
        /// The name of the owning view/table. Same as DmlSpecialTableName.
        /// </summary>
        public string ViewTableName
        {
            get { return _owningTable.Name; }
        }

        /// <summary>
        /// Get the owner of the view/table. This is always null.
        /// </summary>
        public string ViewTableOwner
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the fully qualified owning view/table name. Same as DmlSpecialTableName.
        /// </summary>
        public string QualifiedViewTableName
        {
            get { return ViewTableName; }
        }

        /// <summary>
        /// Returns whether the the type information is known for this column, when the wrapped candidate is itself type known.
        /// If not, it will default to false.
        /// </summary>
        public bool IsTypeKnown
        {
            get
            {
                IColumnInfo wrappedColumn = _wrappedCandidate as IColumnInfo;
                return wrappedColumn != null && wrappedColumn.IsTypeKnown;
            }
        }

        /// <summary>
        /// Gets the string representation for the type of this column, when the wrapped candidate is itself type known.
        /// If not, it will default to null.
        /// </summary>
        public string TypeString
        {
            get
            {
                IColumnInfo wrappedColumn = _wrappedCandidate as IColumnInfo;
                return wrappedColumn != null ? wrappedColumn.TypeString : null;
            }
        }

        /// <summary>
        /// Gets if this column is a computed column or not, when the wrapped candidate is itself a column.
        /// If not, it will be false.
        /// </summary>
        public bool IsComputed
        {
            get
            {
                IColumnInfo wrappedColumn = _wrappedCandidate as IColumnInfo;
                return wrappedColumn != null && wrappedColumn.IsComputed;
            }
        }

        /// <summary>
        /// Gets the string representation for the computation required for this column if it is a computed column,
        /// when the wrapped candidate is itself a column. If not, it will be null.
        /// </summary>
        public string ComputedText
        {
            get
            {
                IColumnInfo wrappedColumn = _wrappedCandidate as IColumnInfo;
                return wrappedColumn != null ? wrappedColumn.ComputedText : null;
            }
        }

        /// <summary>
        /// Returns whether this column is a primary key column.
        /// </summary>
        /// <returns>Whether this column is a primary key column.</returns>
        public bool IsPrimaryKeyColumn()
        {
            IColumnInfo wrappedColumn = _wrappedCandidate as IColumnInfo;
            return wrappedColumn != null && wrappedColumn.IsPrimaryKeyColumn();
        }

        /// <summary>
        /// Returns whether this column is a foreign key column.
        /// </summary>
        /// <returns>Whether this column is a foreign key column.</returns>
        public bool IsForeignKeyColumn()
        {
            IColumnInfo wrappedColumn = _wrappedCandidate as IColumnInfo;
            return wrappedColumn != null && wrappedColumn.IsForeignKeyColumn();
        }

        #endregion

        #region DalbeBex SQLDOM model access

        /// <summary>
        /// Whether or not this column has a SQLDOM field - only in the case where owning table has a SQLDOM table.
        /// </summary>
        public bool HasDalbeBexField
        {
            get { return (null != DalbeBexField); }
        }

        /// <summary>
        /// Gets the DalbeBex field that this candidate is describing, only if owning table has a SQLDOM table.
        /// </summary>
        public Field DalbeBexField
        {
            get
            {
                IColumnInfo wrappedColumn = _wrappedCandidate as IColumnInfo;
                return wrappedColumn != null ? wrappedColumn.DalbeBexField : null;
            }
        }

        #endregion
    }

    #endregion
}
