using System;
using System.Collections.Generic;
using System.Linq;
using Order = ZalriLio.Oracle.SchemaCompare.ObjectModel.Order;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Parser
{
    // The nodes SqlParser builds. A node keeps the script offsets of the pieces the converters
    // read as text (expressions, check conditions, partition bounds), and hands back that slice
    // of the source it is given.

    internal static class ParsedNodes
    {
        internal struct TextSpan
        {
            public int Start;
            public int Length;
            public bool IsEmpty => Length <= 0;
            public string Of(string source) => IsEmpty ? null : source.Substring(Start, Length);
        }

        internal sealed class ObjectName : IObjectName
        {
            public ObjectName(string schema, string name)
            {
                Schema = schema;
                Name = name;
            }

            public string Schema { get; }
            public string Name { get; }
        }

        internal sealed class StorageClause : IStorageClause
        {
            public decimal? InitialExtent { get; set; }
            public decimal? NextExtent { get; set; }
            public decimal? MinExtents { get; set; }
            public decimal? MaxExtents { get; set; }
            public decimal? FreeLists { get; set; }
            public decimal? FreeListGroups { get; set; }
            public byte? PctIncrease { get; set; }
            public string BufferPool { get; set; }
        }

        internal sealed class Compression : ICompression
        {
            public string CompressionLevel { get; set; }
            public byte? KeyCompression { get; set; }
        }

        internal sealed class PhysicalProperties : ITablePhysicalProperties, IIndexProperties
        {
            public bool? Logging { get; set; }
            public byte? PctFree { get; set; }
            public byte? PctUsed { get; set; }
            public byte? IniTrans { get; set; }
            public string Tablespace { get; set; }
            public IStorageClause StorageClause { get; set; }
            public ICompression Compression { get; set; }
            public string ExternalAccessDriver { get; set; }
            public string ExternalDefaultDirectory { get; set; }
            public string ExternalAccessParameters { get; set; }
            public IDictionary<string, string> ExternalLocations { get; set; }
            public decimal? ExternalRejectLimit { get; set; }
            public bool IndexOrganization { get; set; }
            public byte? PctThreshold { get; set; }
            public bool MappedTable { get; set; }
            public IOverflowClause Overflow { get; set; }
            // index properties
            public bool Visible { get; set; } = true;
            public short? ParallelDegree { get; set; } = 1;
            public short? ParallelInstances { get; set; } = 1;
            public string Indexing { get; set; }
            public IObjectName DomainIndexType { get; set; }
            public string DomainParameters { get; set; }
            public IGlobalLocalPartition GlobalLocalPartition { get; set; }
            public bool Reverse { get; set; }
            public bool Unusable { get; set; }
        }

        internal sealed class TableProperties : ITableProperties, IMaterializedViewProperties
        {
            public bool Cache { get; set; }
            public bool RowDependencies { get; set; }
            public bool RowMovement { get; set; }
            public bool RowArchival { get; set; }
            public short? ParallelDegree { get; set; } = 1;
            public short? ParallelInstances { get; set; } = 1;
            public IColumnProperties ColumnProperties => null;
            public IEnumerable<IPartition> Partitions => Enumerable.Empty<IPartition>();
            public IEnumerable<string> PartitionFields => Enumerable.Empty<string>();
            public IEnumerable<string> SubPartitionFields => Enumerable.Empty<string>();
            public IEnumerable<IPartition> SubPartitionTemplates => Enumerable.Empty<IPartition>();
            public bool ListPartitions => false;
            public bool RangePartitions => false;
            public bool HashPartitions => false;
            public bool SystemPartitioning => false;
            public bool ReferencePartitioning => false;
            public bool ListSubPartitions => false;
            public bool RangeSubPartitions => false;
            public bool HashSubPartitions => false;
            public bool IsAutomaticPartitioning => false;
            public int SubPartitionCount => 0;
            public string PartitionIndexing { get; set; }
            public string RangeIntervalExpression(string sourceFile) => null;
        }

        internal sealed class TableAlters : ITableAlters
        {
            public bool TableLock { get; set; } = true;
            public bool ReadOnly { get; set; }
            public List<IIlmClause> IlmStatements { get; } = new List<IIlmClause>();
            public List<IAlterIndexStatement> AlterIndexStatements { get; } = new List<IAlterIndexStatement>();
            public List<IPeriodForClause> PeriodFors { get; } = new List<IPeriodForClause>();
            public List<IAlterAddConstraintStatement> AlterAddConstraintStatements { get; } = new List<IAlterAddConstraintStatement>();
            IEnumerable<IIlmClause> ITableAlters.IlmStatements => IlmStatements;
            IEnumerable<IAlterIndexStatement> ITableAlters.AlterIndexStatements => AlterIndexStatements;
            IEnumerable<IPeriodForClause> ITableAlters.PeriodFors => PeriodFors;
            IEnumerable<IAlterAddConstraintStatement> ITableAlters.AlterAddConstraintStatements => AlterAddConstraintStatements;
        }

        internal sealed class AlterIndexStatement : IAlterIndexStatement
        {
            public IObjectName IndexName { get; set; }
            public bool Unusable { get; set; }
            public string IndexRename { get; set; }
            public short? ParallelDegree { get; set; }
            public short? ParallelInstances { get; set; }
        }

        internal sealed class AlterAddConstraintStatement : IAlterAddConstraintStatement
        {
            public IObjectName TableName { get; set; }
            public IConstraint Constraint { get; set; }
        }

        internal sealed class ColumnComment : IColumnComment
        {
            public string ColumnName { get; set; }
            public string Comment { get; set; }
        }

        internal sealed class SequenceStatement : ICreateSequenceStatement
        {
            public IObjectName Name { get; set; }
            public decimal CacheSize { get; set; } = 20;
            public decimal IncrementBy { get; set; } = 1;
            public decimal? ExplicitMinValue { get; set; }
            public decimal? ExplicitMaxValue { get; set; }
            public decimal? ExplicitStartWith { get; set; }
            // Oracle's defaults: 1 .. 10^28-1 ascending, -(10^27-1) .. -1 descending, starting at
            // the low end (ascending) or high end (descending).
            public decimal MinValue => ExplicitMinValue ?? (IncrementBy > 0 ? 1m : -999999999999999999999999999m);
            public decimal MaxValue => ExplicitMaxValue ?? (IncrementBy > 0 ? 9999999999999999999999999999m : -1m);
            public decimal StartWith => ExplicitStartWith ?? (IncrementBy > 0 ? MinValue : MaxValue);
            public bool Cycle { get; set; }
            public bool Order { get; set; }
            public bool Keep { get; set; }
            public bool Session { get; set; }
        }

        internal sealed class Datatype : IDatatype
        {
            public string Type { get; set; }
            public int? Size { get; set; }
            public bool? LengthInChars { get; set; }
            public int? Precision { get; set; }
            public int? Scale { get; set; }
        }

        internal sealed class ParsedDatatype : IObjectDatatype
        {
            public IObjectName Name { get; set; }
            public bool Ref { get; set; }
        }

        internal sealed class ForeignKeyProperties : IForeignKeyProperties
        {
            public bool OnDeleteCascade { get; set; }
            public bool OnDeleteSetNull { get; set; }
            public string ReferencedSchema { get; set; }
            public string ReferencedName { get; set; }
            public List<string> ReferencedColumns { get; } = new List<string>();
            IEnumerable<string> IForeignKeyProperties.ReferencedColumns => ReferencedColumns;
        }

        internal sealed class Constraint : IConstraint
        {
            public string Name { get; set; }
            public TextSpan Condition { get; set; }
            public string GetConstraintText(string sourceFile) => Condition.Of(sourceFile);
            public bool Enabled { get; set; } = true;
            public bool? ExplicitValidated { get; set; }
            public bool Validated => ExplicitValidated ?? Enabled;
            public bool Deferrable { get; set; }
            public bool InitiallyDeferred { get; set; }
            public bool Rely { get; set; }
            public List<string> PotentialColumns { get; } = new List<string>();
            IEnumerable<string> IConstraint.PotentialColumns => PotentialColumns;
            public bool CheckConstraint { get; set; }
            public bool IsNotNull { get; set; }
            public bool PrimaryKey { get; set; }
            public bool Unique { get; set; }
            public bool ForeignKey => ForeignKeyProperties != null;
            public bool RowId => false;
            public bool Scoped => false;
            public string ScopedTableName => null;
            public string ScopedTableSchema => null;
            public ICreateIndexStatement InlineIndex { get; set; }
            public string DependencyIndexName { get; set; }
            public string DependencyIndexSchema { get; set; }
            public IIndexProperties IndexProperties { get; set; }
            public bool Unusable { get; set; }
            public IForeignKeyProperties ForeignKeyProperties { get; set; }
        }

        internal sealed class ColumnDefinition : IColumnDefinition
        {
            public string Name { get; set; }
            public IDatatype DataType { get; set; }
            public IObjectDatatype ObjectDatatype { get; set; }
            public string Collation { get; set; }
            public bool Nullable { get; set; } = true;
            public TextSpan Expression { get; set; }
            public string GetExpression(string sourceFile) => Expression.Of(sourceFile);
            public bool Virtual { get; set; }
            public bool IdentityAlways { get; set; }
            public bool IdentityDefault { get; set; }
            public bool IdentityDefaultOnNull { get; set; }
            public ISequenceOptions IdentitySequence { get; set; }
            public bool Invisible { get; set; }
            public string EvaluateUsing { get; set; }
            public bool DefaultOnNull { get; set; }
            public string UnusableBeginningWith { get; set; }
            public string UnusableBefore { get; set; }
            public bool Encrypt { get; set; }
            public string EncryptAlgorithm { get; set; }
            public string IntegrityAlgorithm { get; set; }
            public bool Salt { get; set; }
            public IConstraint NotNullConstraint { get; set; }
            public List<IConstraint> InlineConstraints { get; } = new List<IConstraint>();
            IEnumerable<IConstraint> IColumnDefinition.InlineConstraints => InlineConstraints;
        }

        internal sealed class CreateTableStatement : ICreateTableStatement
        {
            public string Schema { get; set; }
            public string Name { get; set; }
            public bool GlobalTemporary { get; set; }
            public bool PreserveDataOnCommit { get; set; }
            public string TypeSchema { get; set; }
            public string TypeName { get; set; }
            public string TableComment { get; set; }
            public List<IColumnDefinition> Columns { get; } = new List<IColumnDefinition>();
            public List<IColumnComment> ColumnComments { get; } = new List<IColumnComment>();
            public List<IConstraint> Constraints { get; } = new List<IConstraint>();
            IEnumerable<IColumnDefinition> ICreateTableStatement.Columns => Columns;
            IEnumerable<IColumnComment> ICreateTableStatement.ColumnComments => ColumnComments;
            IEnumerable<IConstraint> ICreateTableStatement.Constraints => Constraints;
            public IEnumerable<ISupplementalLogGroup> SupplementalLogGroups => Enumerable.Empty<ISupplementalLogGroup>();
            public TableProperties Properties { get; } = new TableProperties();
            ITableProperties ICreateTableStatement.Properties => Properties;
            public PhysicalProperties PhysicalProperties { get; } = new PhysicalProperties();
            ITablePhysicalProperties ICreateTableStatement.PhysicalProperties => PhysicalProperties;
            public TableAlters Alters { get; } = new TableAlters();
            ITableAlters ICreateTableStatement.Alters => Alters;
            public IIlmClause IlmClause => null;
            public IClusteringClause Clustering => null;
            public bool? InMemory => null;
            public string InMemoryPriority => null;
            public string InMemoryDistribute => null;
            public string InMemoryDuplicate => null;
            public string InMemoryMemCompress => null;
            public IEnumerable<IColumnInMemoryParameters> InMemoryColumnClauses => null;
        }

        internal sealed class ColumnName : IColumnName
        {
            public IObjectName Parent { get; set; }
            public string ShortName { get; set; }
            public string LongName => null;
            public bool IsExpression => !Expression.IsEmpty;
            public TextSpan Expression { get; set; }
            public string GetExpression(string sourceFile) => Expression.Of(sourceFile);
        }

        internal sealed class IndexClause : ITableIndexClause, IBitmapIndexClause
        {
            public string TargetSchema { get; set; }
            public string TargetName { get; set; }
            public IIndexProperties Properties { get; set; }
            public List<Tuple<IColumnName, Order>> Columns { get; } = new List<Tuple<IColumnName, Order>>();
            IEnumerable<Tuple<IColumnName, Order>> ITableIndexClause.Columns => Columns;
            IEnumerable<Tuple<IColumnName, Order>> IBitmapIndexClause.Columns => Columns;
            public IEnumerable<Tuple<IColumnName, IColumnName>> JoinedColumns => Enumerable.Empty<Tuple<IColumnName, IColumnName>>();
        }

        internal sealed class LocalPartitioning : IGlobalLocalPartition
        {
            public bool Global => false;
            public bool RangePartition => false;
            public bool HashPartition => false;
            public int PartitionCount => 0;
            public IEnumerable<string> PartitionFields => Enumerable.Empty<string>();
            public IEnumerable<IPartition> Partitions => Enumerable.Empty<IPartition>();
        }

        internal sealed class CreateIndexStatement : ICreateIndexStatement
        {
            public string Schema { get; set; }
            public string Name { get; set; }
            public bool Unique { get; set; }
            public bool Bitmap { get; set; }
            public bool Unusable { get; set; }
            public IndexClause Clause { get; set; }
            public bool OnCluster { get; set; }
            public ITableIndexClause TableIndexClause => OnCluster || Bitmap ? null : Clause;
            public IBitmapIndexClause BitmapIndexClause => Bitmap && !OnCluster ? Clause : null;
            public IIndexClause ClusterIndexClause => OnCluster ? Clause : null;
        }

        internal sealed class ViewColumn : IViewColumn
        {
            public string Name { get; set; }
            public bool Invisible { get; set; }
        }

        internal sealed class CreateViewStatement : ICreateViewStatement
        {
            public IObjectName Name { get; set; }
            public string Query { get; set; }
            public string ViewComment { get; set; }
            public string Bequeath { get; set; }
            public bool Editionable { get; set; } = true;
            public bool Editioning { get; set; }
            public string TypeOwner { get; set; }
            public string TypeName { get; set; }
            public string SuperView { get; set; }
            public List<TextSpan> ObjectIdentifier { get; } = new List<TextSpan>();
            public IEnumerable<string> ViewObjectIdentifier(string sourceFile) => ObjectIdentifier.Select(s => s.Of(sourceFile));
            public List<IViewColumn> Columns { get; } = new List<IViewColumn>();
            IEnumerable<IViewColumn> ICreateViewStatement.Columns => Columns;
            public List<IColumnComment> ColumnComments { get; } = new List<IColumnComment>();
            IEnumerable<IColumnComment> ICreateViewStatement.ColumnComments => ColumnComments;
            public bool HasRestriction { get; set; }
            public string RestrictionConstraint { get; set; }
            public bool RestrictionReadOnly { get; set; }
            public List<IConstraint> Constraints { get; } = new List<IConstraint>();
            IEnumerable<IConstraint> ICreateViewStatement.Constraints => Constraints;
            public List<IObjectName> ReferencedTables { get; } = new List<IObjectName>();
            IEnumerable<IObjectName> ICreateViewStatement.ReferencedTables => ReferencedTables;
        }
    }
}
