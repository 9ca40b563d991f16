using System;
using System.Collections.Generic;

using ZalriLio.DalbeBex.Engine;


namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// When a function returns a TABLE, it is effectively a view which returns
    /// a TABLE - this candidate captures that information
    /// </summary>
    public class FunctionAsTableCandidate : AbstractCandidate, ITableInfo
    {
        /// <summary>
        /// The candidate which is view-like table we're representing
        /// </summary>
        private ICandidate functionAsTable;

        /// <summary>
        /// Alias if we have one, or null if not
        /// </summary>
        private string alias;

        /// <summary>
        /// Columns of the returned table
        /// </summary>
        private IList<ICandidate> columns;

        /// <summary>
        /// Map of column name to column candidate
        /// </summary>
        private ColumnMap columnMap;

        /// <summary>
        /// Create a new table candidate from the given candidate
        /// </summary>
        /// <param name="function">A candidate of the function which is returning the table data</param>
        /// <param name="alias">An alias for the FROM view/function, or null if there is no alias</param>
        internal FunctionAsTableCandidate(ICandidate function, string alias)
        {
            // A null alias means unaliased; then the name and owner pass through from the wrapped
            // candidate.
            if (function == null) throw new ArgumentNullException("function");
            this.functionAsTable = function;
            this.alias = alias;
            // Columns must exist before the ColumnMap is built, since the map reads them through
            // this object.
            this.initColumns();

            this.columnMap = new ColumnMap(this);
        }


        /// <summary>
        /// The table-like candidate we were created with
        /// </summary>
        // Although there are lots of ways to refer to this on MSDN, this is the most sensible:
        // http://msdn2.microsoft.com/en-us/library/aa214290(SQL.80).aspx
        public ICandidate Function
        {
            get { return this.functionAsTable; }
        }


        private void initColumns()
        {
            // Functions give their return columns; other ITableInfo candidates give their table
            // columns; anything else ends up with no columns.
            IFunctionInfo fi = this.functionAsTable as IFunctionInfo;
            IList<ICandidate> columnInfo = null;

            if (fi == null)
            {
                ITableInfo ti = this.functionAsTable as ITableInfo;
                if (ti != null)
                {
                    columnInfo = new List<ICandidate>(ti.ColumnCount);
                    foreach (ICandidate sc in ti.Columns)
                    {
                        columnInfo.Add(new FunctionAsTableColumnCandidate(this, sc));
                    }
                }
            }
            else
            {
                IList<ICandidate> fiColumns = null;
                // A scalar function leaves fiColumns null, so it becomes a table with zero
                // columns.
                switch (fi.FunctionType)
                {
                    case FunctionType.Table:
                    case FunctionType.Inline:
                        fiColumns = fi.ReturnColumns;
                        break;
                }

                if (fiColumns == null)
                {
                    columnInfo = new List<ICandidate>(0);
                }
                else
                {
                    columnInfo = new List<ICandidate>(fiColumns.Count);
                    foreach (ICandidate c in fiColumns)
                    {
                        // Each column is rewrapped so that it reports this table, and so this
                        // alias, as its owner.
                        columnInfo.Add(new FunctionAsTableColumnCandidate(this, c));
                    }
                }
            }

            // If it's still null, we can default to a column-less table
            this.columns = columnInfo ?? new List<ICandidate>(0).AsReadOnly();
        }

        #region AbstractCandidate Overrides
        public override string Name
        {
            get
            {
                if (alias != null) return alias;
                return this.functionAsTable.Name;
            }
        }

        public override bool HasOwner
        {
            get
            {
                // An alias hides the owner, so "[dbo].[F] AS x" is offered only as "x".
                if (alias != null) return false;
                return this.functionAsTable.HasOwner;
            }
        }

        public override string Owner
        {
            get
            {
                if (alias != null) return null;
                return this.functionAsTable.Owner;
            }
        }

        public override string CompletionName
        {
            get
            {
                if (alias != null) return alias;
                return this.functionAsTable.CompletionName;
            }
        }

        public override string CompletionText
        {
            get { return this.CompletionName; }
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Function; }
        }

        public override bool IsSystemObject
        {
            get { return this.functionAsTable.IsSystemObject; }
        }

        public bool IsDerived
        {
            get { return false; }
        }
        #endregion


        #region ITableInfo Members

        public int ColumnCount
        {
            get { return this.columns.Count; }
        }

        public System.Collections.Generic.IList<ICandidate> Columns
        {
            get { return this.columns; }
        }

        public ICandidate this[string name]
        {
            get { return columnMap.GetColumn(name); }
        }

        #endregion

        /// <summary>
        /// True if we are aliased, otherwise false
        /// </summary>
        public override bool IsAlias
        {
            get { return (null != alias); }
        }

        public void NukeColumnMap()
        {
            columnMap.Nuke();
        }

        public bool HasDalbeBexTable { get { return false; } }
        public ViewTableSuperClass DalbeBexTable { get { return null; } }

        /// <summary>
        /// Decided by TempTableHelper from this candidate, so it sees the alias when there is one.
        /// </summary>
        public bool IsTemporary
        {
            get { return TempTableUtils.IsTemporary(this); }
        }

        public bool IsGlobalTemporary
        {
            get { return TempTableUtils.IsGlobalTemporary(this); }
        }
    }
}
