using System;
using System.Linq;

using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Class designed to wrap up a Table or View Column instance
    /// in some type-safe typing.
    /// </summary>
    public class ColumnCandidate : ViewTableOwnedCandidate, IColumnInfo, ISqlTypedInfo
    {
        /// <summary>
        /// <see cref="ColumnCandidate"/> may only be instantiated internally.
        /// </summary>
        /// <param name="owningViewTable">Column's owning view table superclass.</param>
        /// <param name="column">Column instance.</param>
        internal ColumnCandidate(ViewTableSuperClass owningViewTable, Field column)
            : base(owningViewTable, column)
        {
        }

        /// <summary>
        /// Indicates whether the candidate has an owner or not. Should always 
        /// return false but may be overridden for testing purposes.
        /// </summary>
        public override Boolean HasOwner
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the wrapped column instance.
        /// </summary>
        public Field Column
        {
            get { return (Wrapped as Field); }
        }

        /// <summary>
        /// Gets the column name.
        /// </summary>
        public String ColumnName
        {
            get { return Column.Name; }
        }

        /// <summary>
        /// Gets whether the view table superclass of this column is known or not.
        /// </summary>
        public Boolean HasOwningViewTable
        {
            // OwningViewTable may be null, so the ViewTable* properties below return null rather
            // than throw in that case.
            get { return (null != OwningViewTable); }
        }

        /// <summary>
        /// Gets whether the view table superclass of this column is aliased or not.
        /// </summary>
        /// <remarks>
        /// This function will always return false, as a column cannot currently be
        /// tagged with any known alias.
        /// </remarks>
        public Boolean IsOwningViewTableAliased
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the view table name of the view table superclass, if known.
        /// </summary>
        public String ViewTableName
        {
            get
            {
                ViewTableSuperClass viewTable = OwningViewTable;

                return ((viewTable != null) ? viewTable.Name : null);
            }
        }

        /// <summary>
        /// Gets the view table owner of the view table superclass, if known.
        /// </summary>
        public String ViewTableOwner
        {
            get
            {
                ViewTableSuperClass viewTable = OwningViewTable;

                return ((viewTable != null) ? viewTable.Owner : null);
            }
        }

        /// <summary>
        /// Gets the qualified view table name of the view table superclass, if known.
        /// </summary>
        public String QualifiedViewTableName
        {
            get
            {
                ViewTableSuperClass viewTable = OwningViewTable;

                return ((viewTable != null) ? viewTable.FullyQualifiedName : null);
            }
        }

        /// <summary>
        /// Gets whether the data type of this column is known or not.
        /// </summary>
        public Boolean IsTypeKnown
        {
            // Computed columns are reported as having an unknown type, so a type string is only
            // meaningful when this is true.
            get { return !Column.Computed; }
        }

        /// <summary>
        /// Gets the data type string for this column.
        /// </summary>
        public String TypeString
        {
            get { return Column.GetDataTypeSql(default(ZalriLio.DalbeBex.Engine.Options)); }
        }

        /// <summary>
        /// Gets whether this column is a computed column or not.
        /// </summary>
        public Boolean IsComputed
        {
            get { return Column.Computed; }
        }

        /// <summary>
        /// Gets the computed text for this column.
        /// </summary>
        public String ComputedText
        {
            get { return Column.ComputedText; }
        }

        /// <summary>
        /// Returns the first index flagged as primary key; null when the table has none, so callers
        /// must handle a key-less table.
        /// </summary>
        private static Index FindPrimaryKey(Table owningTable)
        {
            foreach (Index index in owningTable.Indexes)
            {
                if ((index as RelationalIndex)?.PrimaryKey == true)
                    return index;
            }

            return null;
        }

        /// <summary>
        /// True only when the owner is a Table (views and unknown owners give false) and its
        /// primary key lists this column by name.
        /// </summary>
        public bool IsPrimaryKeyColumn()
        {
            Table owningTable = OwningViewTable as Table;
            if (owningTable == null)
                return false;

            Index primaryKey = FindPrimaryKey(owningTable);
            if (null == primaryKey)
                return false;

            // The primary key's field collection is looked up by the column's name; a null result
            // means the column is not part of the key.
            return (primaryKey.Fields[Column.Name] != null);
        }

        /// <summary>
        /// True when any foreign key on the owning Table lists this column by name; views and
        /// unknown owners always give false.
        /// </summary>
        public bool IsForeignKeyColumn()
        {
            Table owningTable = OwningViewTable as Table;
            if (owningTable == null)
                return false;

            string columnName = Column.Name;

            foreach (ForeignKey foreignKey in owningTable.ForeignKeys)
            {
                if (foreignKey.Fields.Any(field => field.Name == columnName))
                    return true;
            }

            return false;
        }
        public bool HasDalbeBexField
        {
            get { return (null != DalbeBexField); }
        }

        /// <summary>
        /// Returns the wrapped column itself, so HasDalbeBexField is false only when Wrapped is
        /// not a Field.
        /// </summary>
        public Field DalbeBexField
        {
            get { return Column; }
        }
    }
}
