/*
 * Base for table objects that have physical storage. Storage starts as a TableStorage and can be
 * replaced internally or taken from an assigned cluster. The storage type decides the
 * organization: index-organized storage gives Index and anything else gives Heap, and Table
 * overrides this for external tables. Parallel degree and instances start at 1.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal abstract class TableStoredObject : TableObjectWithPrivileges, IHasTableStorage, ITableStoredObject
    {
        private IDatabaseObjectStorage m_Storage = new TableStorage();

        internal TableStoredObject(string schema, string name, ILiveDatabase database)
            : base(schema, name, database)
        {
            ParallelDegree = 1;
            ParallelInstances = 1;
        }

        /// <summary>
        /// Example: a table whose Storage is an IndexOrganizedStorage reports Index; one with the
        /// default TableStorage reports Heap.
        /// </summary>
        public virtual TableOrganization TableOrganization
        {
            get
            {
                                if (this.Storage is IndexOrganizedStorage)
                {
                    return TableOrganization.Index;
                }

                                return TableOrganization.Heap;
            }
        }

        public IIndexConstraint IOTConstraint { get; set; }

        public IDatabaseObjectStorage Storage
        {
            get { return m_Storage; }
            internal set { m_Storage = value; }
        }

        public bool Cache { get; set; }

        public bool RowDependencies { get; set; }

        public short? ParallelDegree { get; set; }

        public short? ParallelInstances { get; set; }

        private ICluster m_Cluster;

        public ICluster Cluster
        {
            get { return m_Cluster; }
            // Also sets Storage to the cluster's Storage, so a clustered table reports the
            // organization of that storage; a null cluster throws NullReferenceException here.
            internal set
            {
                m_Cluster = value;
                this.Storage = value.Storage;
            }
        }

        internal IColumn[] ClusterColumns { get; set; }

        public TableType TableType { get; internal set; }

        private string m_ObjectTableTypeSchema;

        public string ObjectTableTypeSchema
        {
            get { return m_ObjectTableTypeSchema; }
            internal set
            {
                m_ObjectTableTypeSchema = Utils.StringUtils.Intern(value);
            }
        }

        public string ObjectTableTypeName { get; internal set; }

        /// <summary>
        /// Casts the held storage to StorageBase, so storage of another type throws
        /// InvalidCastException; MakeReadOnly checks the type first to avoid that.
        /// </summary>
        StorageBase IHasStorage.Storage
        {
            get { return (StorageBase)m_Storage; }
        }

        internal virtual void MakeReadOnly()
        {
            if (m_Storage is StorageBase)
                ((IHasStorage)this).Storage.MakeReadOnly();
        }

        private string m_Comment;

        public string Comment
        {
            get
            {
                // Null reads as an empty string, so readers never get a null comment.
                return m_Comment ?? string.Empty;
            }
            set
            {
                m_Comment = value;
            }
        }
    }
}
