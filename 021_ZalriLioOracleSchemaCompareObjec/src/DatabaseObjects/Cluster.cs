/*
 * Carries the properties of a database cluster, set mostly through internal setters by code in the
 * same assembly. It exposes its storage two ways: as the public storage interface, and through the
 * explicit interface member as the shared storage base type.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    using Interfaces;

    internal sealed class Cluster : TableObject, ICluster, IHasTableStorage
    {
        /// <summary>
        /// Starts as a segment storage object, so Storage is not null until something assigns a
        /// different value.
        /// </summary>
        IDatabaseObjectStorage m_Storage = new DatabaseObjectSegmentStorage();

        internal Cluster(string schema, string name, ILiveDatabase database)
            : base(schema, name, database)
        { }

        public int? KeySize { get; internal set; }

        public bool HashCluster { get; internal set; }

        public decimal HashKeys { get; internal set; }

        public bool SingleTable { get; internal set; }
        
        public string HashExpression { get; internal set; }

        public IDatabaseObjectStorage Storage
        {
            get { return m_Storage; }
            internal set { m_Storage = value; }
        }

        public short? ParallelDegree { get; set; }

        public short? ParallelInstances { get; set; }

        public bool RowDependencies { get; set; }

        public bool Cache { get; set; }

        /// <summary>
        /// The cast requires any storage assigned through the setter to derive from StorageBase;
        /// otherwise reading this member throws InvalidCastException.
        /// </summary>
        StorageBase IHasStorage.Storage
        {
            get { return (StorageBase)m_Storage; }
        }
    }
}
