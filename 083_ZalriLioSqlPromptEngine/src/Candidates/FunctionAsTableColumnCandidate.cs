/*
 * Represents one output column of a function used as a table source, offered as a column-type
 * completion candidate. Each instance wraps either another candidate or a schema Field, never
 * both, plus an optional alias that overrides the name. Column facts such as type, computed text
 * and key status come from the Field first. Otherwise they are passed through from the wrapped
 * candidate when it implements IColumnInfo. Table facts such as name, owner, alias state and
 * system status come from the owning FunctionAsTableCandidate.
 */
using System;

using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class FunctionAsTableColumnCandidate : AbstractCandidate, IColumnInfo, ISqlTypedInfo
    {
        #region Private Fields

        /// <summary>
        /// The function-as-table source this column belongs to; required, and the source of table
        /// name, owner, alias state and system-object status.
        /// </summary>
        private FunctionAsTableCandidate owner;
        /// <summary>
        /// Exactly one of wrappedColumn and dalbeBexField is set, depending on which internal
        /// constructor ran.
        /// </summary>
        private ICandidate wrappedColumn;
        private Field dalbeBexField;
        /// <summary>
        /// Optional; when non-null it replaces the underlying column's name everywhere Name is
        /// used.
        /// </summary>
        private string alias;

        #endregion

        #region Private Constructors

        /// <summary>
        /// Shared by all constructors to check the owner and store the alias; the internal
        /// constructors then fill in exactly one column source.
        /// </summary>
        private FunctionAsTableColumnCandidate (FunctionAsTableCandidate owner, string alias)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            this.owner = owner;
            this.alias = alias;
        }

        #endregion

        #region Internal Constructors

        internal FunctionAsTableColumnCandidate (FunctionAsTableCandidate owner, ICandidate column)
            : this (owner, column, null)
        {
        }

        internal FunctionAsTableColumnCandidate (FunctionAsTableCandidate owner, ICandidate column, string alias)
            : this (owner, alias)
        {
            if (column == null)
                throw new ArgumentNullException("column");

            wrappedColumn = column;
        }

        internal FunctionAsTableColumnCandidate (FunctionAsTableCandidate owner, Field column)
            : this (owner, column, null)
        {
        }

        internal FunctionAsTableColumnCandidate (FunctionAsTableCandidate owner, Field column, string alias)
            : this (owner, alias)
        {
            if (column == null)
                throw new ArgumentNullException("column");

            dalbeBexField = column;
        }

        #endregion

        #region AbstractCandidate Overrides

        public override string Name
        {
            get
            {
                // Alias wins, then the wrapped candidate's name, then the Field's name; for
                // example alias "total" over a Field named "amount" gives "total". The last step
                // relies on the constructor having set one of the two sources.
                if (alias != null)
                    return alias;

                if (wrappedColumn != null)
                    return wrappedColumn.Name;

                return dalbeBexField.Name;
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

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Column; }
        }

        public override bool IsSystemObject
        {
            get { return owner.IsSystemObject; }
        }

        #endregion

        #region IColumnInfo Members

        public string ColumnName
        {
            get { return Name; }
        }

        public bool HasOwningViewTable
        {
            get { return true; }
        }

        public bool IsOwningViewTableAliased
        {
            get { return owner.IsAlias; }
        }

        public string ViewTableName
        {
            get { return owner.Name; }
        }

        public string ViewTableOwner
        {
            get { return owner.Owner; }
        }

        public string QualifiedViewTableName
        {
            get
            {
                // The local owner shadows the field and holds the owning source's schema owner.
                // With owner "dbo" and source name "fn" the result is "[dbo].[fn]"; with no owner
                // it is just "fn", unbracketed.
                string owner = this.owner.Owner;
                if (owner != null)
                    return string.Format("[{0}].[{1}]", owner, this.owner.Name);

                return this.owner.Name;
            }
        }

        public bool IsTypeKnown
        {
            get
            {
                // Known whenever a Field backs the column; otherwise only if the wrapped candidate
                // is an IColumnInfo that knows its own type.
                return dalbeBexField != null ||
                        (wrappedColumn is IColumnInfo &&
                             ((IColumnInfo) wrappedColumn).IsTypeKnown);
            }
        }

        public string TypeString
        {
            get
            {
                if (dalbeBexField != null)
                    return dalbeBexField.GetDataTypeSql(default(ZalriLio.DalbeBex.Engine.Options));

                IColumnInfo columnInfo = wrappedColumn as IColumnInfo;
                
                if (columnInfo != null)
                    return columnInfo.TypeString;

                return null;
            }
        }

        public bool IsComputed
        {
            get
            {
                if (dalbeBexField != null)
                    return dalbeBexField.Computed;

                return wrappedColumn is IColumnInfo &&
                       ((IColumnInfo) wrappedColumn).IsComputed;
            }
        }

        public string ComputedText
        {
            get
            {
                if (dalbeBexField != null)
                    return dalbeBexField.ComputedText;

                IColumnInfo columnInfo = wrappedColumn as IColumnInfo;

                if (columnInfo != null)
                    return columnInfo.ComputedText;

                return null;
            }
        }

        public bool IsPrimaryKeyColumn()
        {
            // A Field-backed column reports false here whatever the field is; only a wrapped
            // IColumnInfo can report true.
            if (dalbeBexField != null)
                return false;

            IColumnInfo columnInfo = wrappedColumn as IColumnInfo;

            return columnInfo != null && columnInfo.IsPrimaryKeyColumn();
        }

        public bool IsForeignKeyColumn()
        {
            if (dalbeBexField != null)
                return false;

            IColumnInfo columnInfo = wrappedColumn as IColumnInfo;

            return columnInfo != null && columnInfo.IsForeignKeyColumn();
        }

        public bool HasDalbeBexField
        {
            // Goes through the DalbeBexField property, so it is also true when the Field is
            // reached through a wrapped column.
            get { return null != DalbeBexField; }
        }

        public Field DalbeBexField
        {
            get
            {
                if (dalbeBexField != null)
                    return dalbeBexField;

                IColumnInfo columnInfo = wrappedColumn as IColumnInfo;

                if (columnInfo != null)
                    return columnInfo.DalbeBexField;

                return null;
            }
        }

        #endregion
    }
}
