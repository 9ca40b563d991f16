/*
 * Models an index on a table object: yes/no properties are bits of one byte, the relational index
 * type is kept as a byte, and columns are pairs of a table column and a sort order. Storage starts
 * as a new IndexStorage and is exposed both as IIndexStorage and, for IHasStorage, as StorageBase.
 * MakeReadOnly freezes the storage and wraps both column lists, so all columns must be added
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Index : SchemaObject, IHasStorage, IIndex
    {
        /// <summary>
        /// One bit per flag; m_Flags starts at zero, so every flag reads false until set, and a new
        /// index is therefore not Visible.
        /// </summary>
        [Flags]
        private enum IndexFlags : byte
        {
            Unique = 0x01,
            Visible = 0x02,
            Unusable = 0x04,
            Generated = 0x08,
            ConstraintIndex = 0x10
        }

        private IndexFlags m_Flags;
        /// <summary>
        /// Backing byte for IndexType; the property converts it in both directions.
        /// </summary>
        private byte m_RelationalIndexType;
        private readonly ITableObject m_Parent;
        private string m_DomainIndexTypeSchema;
        private IList<Tuple<ITableColumn, Order>> m_Columns = new List<Tuple<ITableColumn, Order>>();
        /// <summary>
        /// Stays null unless assigned, and MakeReadOnly keeps a null value as null.
        /// </summary>
        private IList<Tuple<ITableColumn, ITableColumn>> m_JoinedColumns;
        private IIndexStorage m_Storage = new IndexStorage();

        /// <summary>
        /// The base receives parent.Database, so parent must be non-null; Indexing is set to
        /// Indexing.Default here.
        /// </summary>
        internal Index(string schema, string name, TableObject parent) : base(schema, name, parent.Database)
        {
            m_Parent = parent;
            Indexing = Indexing.Default;
        }

        /// <summary>
        /// Same bit logic as in Column: a read is true when all bits of flag are set, and a write
        /// sets or clears them; e.g. 0x03 with Unique cleared becomes 0x02.
        /// </summary>
        private bool this[IndexFlags flag]
        {
            get { return ((m_Flags & flag) == flag); }
            set
            {
                if (value)
                {
                    m_Flags |= flag;
                }
                else
                {
                    m_Flags &= ~flag;
                }
            }
        }

        #region IIndex-Members

        public ITableObject Parent
        {
            get { return m_Parent; }
        }

        /// <summary>
        /// Convert.ToByte throws OverflowException for an enum value outside 0..255; Enum.ToObject
        /// turns the byte back into the enum on each read.
        /// </summary>
        public RelationalIndexType IndexType
        {
            get { return (RelationalIndexType) Enum.ToObject(typeof (RelationalIndexType), m_RelationalIndexType); }
            internal set { m_RelationalIndexType = Convert.ToByte(value); }
        }

        public bool Unique
        {
            get { return this[IndexFlags.Unique]; }
            internal set { this[IndexFlags.Unique] = value; }
        }

        public bool Unusable
        {
            get { return this[IndexFlags.Unusable]; }
            internal set { this[IndexFlags.Unusable] = value; }
        }

        public bool Generated
        {
            get { return this[IndexFlags.Generated]; }
            internal set { this[IndexFlags.Generated] = value; }
        }

        public bool ConstraintIndex
        {
            get { return this[IndexFlags.ConstraintIndex]; }
            internal set { this[IndexFlags.ConstraintIndex] = value; }
        }

        /// <summary>
        /// Passed through StringUtils.Intern on every set, unlike DomainIndexTypeName.
        /// </summary>
        public string DomainIndexTypeSchema
        {
            get { return m_DomainIndexTypeSchema; }
            internal set { m_DomainIndexTypeSchema = StringUtils.Intern(value); }
        }

        public string DomainIndexTypeName { get; internal set; }

        public string DomainIndexParameters { get; internal set; }

        public Indexing Indexing { get; internal set; }

        public IList<Tuple<ITableColumn, Order>> Columns
        {
            get { return m_Columns; }
            private set { m_Columns = value; }
        }

        public IList<Tuple<ITableColumn, ITableColumn>> JoinedColumns
        {
            get { return m_JoinedColumns; }
            internal set { m_JoinedColumns = value; }
        }

        public IIndexStorage Storage
        {
            get { return m_Storage; }
            internal set { m_Storage = value; }
        }

        public short? ParallelDegree { get; set; }

        public short? ParallelInstances { get; set; }

        public bool Visible { get { return this[IndexFlags.Visible];} internal set { this[IndexFlags.Visible] = value; } }
        #endregion

        #region IHasStorage-Members

        /// <summary>
        /// Casts Storage to StorageBase, so any IIndexStorage assigned to Storage must derive from
        /// StorageBase or this throws InvalidCastException.
        /// </summary>
        StorageBase IHasStorage.Storage
        {
            get { return (StorageBase)Storage; }
        }

        #endregion

        /// <summary>
        /// Runs in order: storage first, then JoinedColumns only when present, then Columns. Each
        /// list is wrapped, not copied, so later Add calls throw NotSupportedException.
        /// </summary>
        internal void MakeReadOnly()
        {
            ((IHasStorage)this).Storage.MakeReadOnly();
            if (m_JoinedColumns != null)
            {
                m_JoinedColumns = new ReadOnlyCollection<Tuple<ITableColumn, ITableColumn>>(m_JoinedColumns);
            }
            Columns = new ReadOnlyCollection<Tuple<ITableColumn, Order>>(Columns);
        }

        /// <summary>
        /// Immutable holder naming one column by schema, name and column text, with a flag telling
        /// whether it is an expression; IndexConstraint.IsSubIndex matches index columns by their
        /// Column value.
        /// </summary>
        internal class TableColumn : ITableColumn
        {
            private readonly string m_Schema;
            private readonly string m_Name;
            private readonly bool m_Expression;
            private readonly string m_Column;

            internal TableColumn(string schema, string name, bool expression, string column)
            {
                m_Schema = schema;
                m_Name = name;
                m_Expression = expression;
                m_Column = column;
            }

            public string Schema { get { return m_Schema; } }

            public string Name { get { return m_Name; } }

            public bool Expression { get { return m_Expression; } }

            public string Column { get { return m_Column; } }
        }
    }
}
