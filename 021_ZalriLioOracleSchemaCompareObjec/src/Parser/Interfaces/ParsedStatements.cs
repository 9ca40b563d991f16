using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Parser.Interfaces
{
    // The parsed form of the DDL statements that a scripts folder holds, as the folder converters
    // (ObjectModel.Population.FolderPopulation) read it. Names keep the case and quoting Oracle's
    // catalog gives them: unquoted names upper case, quoted names as written without the quotes.
    // Methods taking sourceFile return a piece of the script's own text.

    public interface IObjectName
    {
        string Schema { get; }
        string Name { get; }
    }

    public interface IStorageClause
    {
        decimal? InitialExtent { get; }
        decimal? NextExtent { get; }
        decimal? MinExtents { get; }
        decimal? MaxExtents { get; }
        decimal? FreeLists { get; }
        decimal? FreeListGroups { get; }
        byte? PctIncrease { get; }
        string BufferPool { get; }
    }

    public interface ICompression
    {
        string CompressionLevel { get; }
        byte? KeyCompression { get; }
    }

    /// <summary>Segment attributes common to tables, partitions, overflow segments and indexes.</summary>
    public interface ISegmentAttributes
    {
        bool? Logging { get; }
        byte? PctFree { get; }
        byte? PctUsed { get; }
        byte? IniTrans { get; }
        string Tablespace { get; }
        IStorageClause StorageClause { get; }
    }

    public interface IOverflowClause : ISegmentAttributes
    {
        string ColumnName { get; }
    }

    public interface IInMemoryTableClause
    {
        bool? InMemory { get; }
        string InMemoryMemCompress { get; }
        string InMemoryPriority { get; }
        string InMemoryDistribute { get; }
        string InMemoryDuplicate { get; }
    }

    public enum LobType
    {
        Lob,
        Varray,
        Opaque,
        Xmltype
    }

    public interface ILobParameters
    {
        bool InRowStorage { get; }
        bool SecureFile { get; }
        string Tablespace { get; }
        int? Chunk { get; }
        byte? PctVersion { get; }
        decimal? Freepools { get; }
        string Cache { get; }
        bool? Logging { get; }
        bool Deduplicate { get; }
        string Compression { get; }
        IStorageClause StorageClause { get; }
    }

    public interface ILobStorage
    {
        LobType LobType { get; }
        IEnumerable<string> LobItems { get; }
        string LobSegname { get; }
        ILobParameters LobParameters { get; }
    }

    public interface IXmlTypeLobStorage : ILobStorage
    {
        XmlTypeStorageTypeEnum XmlTypeStorageType { get; }

        public enum XmlTypeStorageTypeEnum
        {
            Clob,
            BinaryXml
        }
    }

    public interface INestedTable
    {
        string ColumnName { get; }
        string NestedTableName { get; }
    }

    public interface IColumnProperties
    {
        IEnumerable<ILobStorage> LobStorages { get; }
        IEnumerable<INestedTable> NestedTables { get; }
    }

    public interface IPartition : ISegmentAttributes, IInMemoryTableClause
    {
        string Name { get; }
        /// <summary>The partition's bound (VALUES LESS THAN / VALUES) as written.</summary>
        string Value(string sourceFile);
        string PartitionIndexing { get; }
        bool? Unusable { get; }
        ICompression Compression { get; }
        IOverflowClause Overflow { get; }
        IEnumerable<ILobStorage> LobStorages { get; }
        IEnumerable<IPartition> Subpartitions { get; }
    }

    public interface ICommonProperties
    {
        IColumnProperties ColumnProperties { get; }
        IEnumerable<IPartition> Partitions { get; }
        IEnumerable<string> PartitionFields { get; }
        IEnumerable<string> SubPartitionFields { get; }
        IEnumerable<IPartition> SubPartitionTemplates { get; }
        bool ListPartitions { get; }
        bool RangePartitions { get; }
        bool HashPartitions { get; }
        bool SystemPartitioning { get; }
        bool ReferencePartitioning { get; }
        bool ListSubPartitions { get; }
        bool RangeSubPartitions { get; }
        bool HashSubPartitions { get; }
        bool IsAutomaticPartitioning { get; }
        int SubPartitionCount { get; }
        string PartitionIndexing { get; }
        string RangeIntervalExpression(string sourceFile);
    }

    public interface ITableProperties : ICommonProperties
    {
        bool Cache { get; }
        bool RowDependencies { get; }
        bool RowMovement { get; }
        bool RowArchival { get; }
        short? ParallelDegree { get; }
        short? ParallelInstances { get; }
    }

    public interface IMaterializedViewProperties : ICommonProperties
    {
    }

    public interface ITablePhysicalProperties : ISegmentAttributes
    {
        string ExternalAccessDriver { get; }
        string ExternalDefaultDirectory { get; }
        string ExternalAccessParameters { get; }
        IDictionary<string, string> ExternalLocations { get; }
        decimal? ExternalRejectLimit { get; }
        bool IndexOrganization { get; }
        byte? PctThreshold { get; }
        bool MappedTable { get; }
        IOverflowClause Overflow { get; }
        ICompression Compression { get; }
    }

    public interface IIlmClause
    {
        string ClauseType { get; }
        string ActionType { get; }
        string CompressionClause { get; }
        int Days { get; }
        string IlmPolicyConditionType { get; }
        string FunctionName { get; }
        string Sgr { get; }
        string TieringPartition { get; }
        bool ReadOnlyTiering { get; }
    }

    public interface IPeriodForClause
    {
        string Name { get; }
        string PeriodStart { get; }
        string PeriodEnd { get; }
    }

    public interface IAlterIndexStatement
    {
        IObjectName IndexName { get; }
        bool Unusable { get; }
        string IndexRename { get; }
        short? ParallelDegree { get; }
        short? ParallelInstances { get; }
    }

    public interface IAlterAddConstraintStatement
    {
        IObjectName TableName { get; }
        IConstraint Constraint { get; }
    }

    /// <summary>The ALTER TABLE / ALTER INDEX statements that follow a CREATE TABLE in its file.</summary>
    public interface ITableAlters
    {
        bool TableLock { get; }
        bool ReadOnly { get; }
        IEnumerable<IIlmClause> IlmStatements { get; }
        IEnumerable<IAlterIndexStatement> AlterIndexStatements { get; }
        IEnumerable<IPeriodForClause> PeriodFors { get; }
        IEnumerable<IAlterAddConstraintStatement> AlterAddConstraintStatements { get; }
    }

    public interface IColumnComment
    {
        string ColumnName { get; }
        string Comment { get; }
    }

    public interface IColumnInMemoryParameters
    {
        string ColumnName { get; }
        bool InMemory { get; }
        string InmemoryMemcompress { get; }
    }

    public interface ISequenceOptions
    {
        decimal CacheSize { get; }
        decimal IncrementBy { get; }
        decimal MinValue { get; }
        decimal MaxValue { get; }
        decimal StartWith { get; }
        bool Cycle { get; }
        bool Order { get; }
        bool Keep { get; }
    }

    public interface ICreateSequenceStatement : ISequenceOptions
    {
        IObjectName Name { get; }
        bool Session { get; }
    }

    public interface IDatatype
    {
        string Type { get; }
        int? Size { get; }
        bool? LengthInChars { get; }
        int? Precision { get; }
        int? Scale { get; }
    }

    /// <summary>A user-defined (object) datatype: [REF] [schema.]name.</summary>
    public interface IObjectDatatype
    {
        IObjectName Name { get; }
        bool Ref { get; }
    }

    public interface IForeignKeyProperties
    {
        bool OnDeleteCascade { get; }
        bool OnDeleteSetNull { get; }
        string ReferencedSchema { get; }
        string ReferencedName { get; }
        IEnumerable<string> ReferencedColumns { get; }
    }

    public interface IConstraint
    {
        string Name { get; }
        /// <summary>The check condition as written, or null for other constraints.</summary>
        string GetConstraintText(string sourceFile);
        bool Enabled { get; }
        bool Deferrable { get; }
        bool InitiallyDeferred { get; }
        bool Validated { get; }
        bool Rely { get; }
        IEnumerable<string> PotentialColumns { get; }
        bool CheckConstraint { get; }
        bool IsNotNull { get; }
        bool PrimaryKey { get; }
        bool Unique { get; }
        bool ForeignKey { get; }
        bool RowId { get; }
        bool Scoped { get; }
        string ScopedTableName { get; }
        string ScopedTableSchema { get; }
        ICreateIndexStatement InlineIndex { get; }
        string DependencyIndexName { get; }
        string DependencyIndexSchema { get; }
        IIndexProperties IndexProperties { get; }
        bool Unusable { get; }
        IForeignKeyProperties ForeignKeyProperties { get; }
    }

    public interface IColumnDefinition
    {
        string Name { get; }
        IDatatype DataType { get; }
        IObjectDatatype ObjectDatatype { get; }
        string Collation { get; }
        bool Nullable { get; }
        /// <summary>The DEFAULT or virtual-column expression as written, or null.</summary>
        string GetExpression(string sourceFile);
        bool Virtual { get; }
        bool IdentityAlways { get; }
        bool IdentityDefault { get; }
        bool IdentityDefaultOnNull { get; }
        ISequenceOptions IdentitySequence { get; }
        bool Invisible { get; }
        string EvaluateUsing { get; }
        bool DefaultOnNull { get; }
        string UnusableBeginningWith { get; }
        string UnusableBefore { get; }
        bool Encrypt { get; }
        string EncryptAlgorithm { get; }
        string IntegrityAlgorithm { get; }
        bool Salt { get; }
        IConstraint NotNullConstraint { get; }
        IEnumerable<IConstraint> InlineConstraints { get; }
    }

    public interface ISupplementalLogGroup
    {
        string Type { get; }
        string Name { get; }
        bool Always { get; }
        IEnumerable<Tuple<string, bool>> Columns { get; }
    }

    public interface IClusteringColumn
    {
        int GroupId { get; }
        string ColumnName { get; }
        int Position { get; }
        string Schema { get; }
        string Table { get; }
    }

    public interface IClusteringJoinClause
    {
        string Owner1 { get; }
        string TableName1 { get; }
        string ColumnName1 { get; }
        string Owner2 { get; }
        string TableName2 { get; }
        string ColumnName2 { get; }
    }

    public interface IClusteringClause
    {
        string ClusteringType { get; }
        bool OnLoad { get; }
        bool OnDataMovement { get; }
        IEnumerable<IClusteringColumn> Columns { get; }
        IEnumerable<IClusteringJoinClause> Joins { get; }
    }

    public interface ICreateTableStatement
    {
        string Schema { get; }
        string Name { get; }
        bool GlobalTemporary { get; }
        bool PreserveDataOnCommit { get; }
        string TypeSchema { get; }
        string TypeName { get; }
        string TableComment { get; }
        IEnumerable<IColumnDefinition> Columns { get; }
        IEnumerable<IColumnComment> ColumnComments { get; }
        IEnumerable<IConstraint> Constraints { get; }
        IEnumerable<ISupplementalLogGroup> SupplementalLogGroups { get; }
        ITableProperties Properties { get; }
        ITablePhysicalProperties PhysicalProperties { get; }
        ITableAlters Alters { get; }
        IIlmClause IlmClause { get; }
        IClusteringClause Clustering { get; }
        bool? InMemory { get; }
        string InMemoryPriority { get; }
        string InMemoryDistribute { get; }
        string InMemoryDuplicate { get; }
        string InMemoryMemCompress { get; }
        IEnumerable<IColumnInMemoryParameters> InMemoryColumnClauses { get; }
    }

    /// <summary>A column of an index: a (possibly qualified) column name or an expression.</summary>
    public interface IColumnName
    {
        IObjectName Parent { get; }
        string ShortName { get; }
        string LongName { get; }
        bool IsExpression { get; }
        string GetExpression(string sourceFile);
    }

    public interface IGlobalLocalPartition
    {
        bool Global { get; }
        bool RangePartition { get; }
        bool HashPartition { get; }
        int PartitionCount { get; }
        IEnumerable<string> PartitionFields { get; }
        IEnumerable<IPartition> Partitions { get; }
    }

    public interface IIndexProperties
    {
        bool Visible { get; }
        short? ParallelDegree { get; }
        short? ParallelInstances { get; }
        string Indexing { get; }
        IObjectName DomainIndexType { get; }
        string DomainParameters { get; }
        ICompression Compression { get; }
        IGlobalLocalPartition GlobalLocalPartition { get; }
        string Tablespace { get; }
        byte? IniTrans { get; }
        byte? PctFree { get; }
        bool? Logging { get; }
        IStorageClause StorageClause { get; }
        bool Reverse { get; }
    }

    public interface IIndexClause
    {
        string TargetSchema { get; }
        string TargetName { get; }
        IIndexProperties Properties { get; }
    }

    public interface ITableIndexClause : IIndexClause
    {
        IEnumerable<Tuple<IColumnName, Order>> Columns { get; }
    }

    public interface IBitmapIndexClause : IIndexClause
    {
        IEnumerable<Tuple<IColumnName, Order>> Columns { get; }
        IEnumerable<Tuple<IColumnName, IColumnName>> JoinedColumns { get; }
    }

    public interface ICreateIndexStatement
    {
        string Schema { get; }
        string Name { get; }
        bool Unique { get; }
        bool Bitmap { get; }
        bool Unusable { get; }
        ITableIndexClause TableIndexClause { get; }
        IBitmapIndexClause BitmapIndexClause { get; }
        IIndexClause ClusterIndexClause { get; }
    }

    public interface IViewColumn
    {
        string Name { get; }
        bool Invisible { get; }
    }

    public interface ICreateViewStatement
    {
        IObjectName Name { get; }
        /// <summary>The whole CREATE VIEW statement as written.</summary>
        string Query { get; }
        string ViewComment { get; }
        string Bequeath { get; }
        bool Editionable { get; }
        bool Editioning { get; }
        string TypeOwner { get; }
        string TypeName { get; }
        string SuperView { get; }
        IEnumerable<string> ViewObjectIdentifier(string sourceFile);
        IEnumerable<IViewColumn> Columns { get; }
        IEnumerable<IColumnComment> ColumnComments { get; }
        bool HasRestriction { get; }
        string RestrictionConstraint { get; }
        bool RestrictionReadOnly { get; }
        IEnumerable<IConstraint> Constraints { get; }
        /// <summary>The tables and views named after FROM / JOIN in the query.</summary>
        IEnumerable<IObjectName> ReferencedTables { get; }
    }
}
