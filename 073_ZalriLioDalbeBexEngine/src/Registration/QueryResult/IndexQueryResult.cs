/*
 * Carries one row of index metadata from a database result set in a single wide shape that covers
 * ordinary, XML, spatial, columnstore, hash and statistics settings, alongside a column name and
 * key and partition ordinals for the same row. CreateFrom passes QueryResult.CreateFrom a lambda
 * that fills every property from a named column through GetSafeValue. Through
 * ICacheableQueryResult the object exposes ParentObjectId as its cache key, so all rows that share
 * a parent object id share a key. Apart from that key, each member is a plain field-backed
 * property with no checks.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Implements ICacheableQueryResult only through the explicit CacheKey property near the end;
	/// nothing else here depends on that interface.
	/// </summary>
	public class IndexQueryResult: ICacheableQueryResult
	{
		/// <summary>
		/// _dataspacetype, _fileGroup and _usingIndexName are free-text strings copied from their
		/// columns without validation or normalising.
		/// </summary>
		private string _dataspacetype;
		private bool _isView;
		private string _columnName;
		private bool _statistics;
		/// <summary>
		/// _spatialIndexType is the one nullable number in the class, so it can hold no value at
		/// all; the bounding-box doubles, the grid shorts and _cellsPerObject have no such state
		/// and read 0 when not filled.
		/// </summary>
		private int? _spatialIndexType;
		private string _tessellationScheme;
		private bool _xml;
		private string _parentName;
		private string _parentOwner;
		/// <summary>
		/// _partitionOrdinal and _keyOrdinal are bytes, so each can only hold 0 to 255; CreateFrom
		/// reads both with GetSafeValue&lt;byte&gt;.
		/// </summary>
		private byte _partitionOrdinal;
		private byte _keyOrdinal;
		private string _schemaName;
		/// <summary>
		/// _indexid, _objectID and _parentObjectId are separate ints from the indexid, ObjectID and
		/// ParentObjectId columns; only _parentObjectId feeds the cache key.
		/// </summary>
		private int _indexid;
		private bool _isTable;
		private bool _isSystemNamed;
		/// <summary>
		/// _indexName and _columnName sit side by side, so one instance carries both an index name
		/// and a column name.
		/// </summary>
		private string _indexName;
		private string _usingIndexName;
		/// <summary>
		/// _secondaryXMLType is a string while _xmlIndexType is a byte; they come from separate
		/// columns and nothing here keeps them consistent with each other or with _xml.
		/// </summary>
		private string _secondaryXMLType;
		private string _fileGroup;
		/// <summary>
		/// The bounding box is stored as four independent doubles; no code here checks that a
		/// minimum lies below its maximum.
		/// </summary>
		private double _boundingBoxXmin;
		private double _boundingBoxXmax;
		private double _boundingBoxYmin;
		private double _boundingBoxYmax;
		/// <summary>
		/// Level1Grid to Level4Grid are shorts read with GetSafeValue&lt;short&gt;, so each holds a
		/// value in -32768..32767.
		/// </summary>
		private short _level1Grid;
		private short _level2Grid;
		private short _level3Grid;
		private short _level4Grid;
		private short _cellsPerObject;
		private bool _descending;
		private bool _included;
		private bool _isDisabled;
		/// <summary>
		/// _dataCompression is a byte and _dataCompressionPartitionNumber an int, taken from two
		/// columns, so each row pairs one compression value with one partition number.
		/// </summary>
		private byte _dataCompression;
		private int _dataCompressionPartitionNumber;
		/// <summary>
		/// _fillFactor is a byte, so it holds 0 to 255 as read from the FillFactor column.
		/// </summary>
		private byte _fillFactor;
		private bool _isPadIndex;
		private bool _ignoreDupKey;
		private bool _noRecompute;
		private bool _allowRowLocks;
		private bool _allowPageLocks;
		/// <summary>
		/// _primary, _unique, _uniqueConstraint, _clustered, _columnstore and _hash are independent
		/// flags; setting one neither clears nor implies another.
		/// </summary>
		private bool _primary;
		private bool _unique;
		private bool _uniqueConstraint;
		private bool _fullTextKey;
		private bool _clustered;
		private string _filterDefinition;
		private int _objectID;
		private int _parentObjectId;
		private bool _columnstore;
		private int _propertyListID;
		private bool _hash;
		/// <summary>
		/// _bucketCount is a plain int read from BucketCount whether or not _hash is set.
		/// </summary>
		private int _bucketCount;
		/// <summary>
		/// _incremental is filled from the IsIncremental column, not from a column named
		/// Incremental.
		/// </summary>
		private bool _incremental;
		private byte _xmlIndexType;
		private string _primaryIndexPathName;

		public string Dataspacetype
		{
			get { return _dataspacetype; }
			set { _dataspacetype = value; }
		}

		public bool IsView
		{
			get { return _isView; }
			set { _isView = value; }
		}

		public string ColumnName
		{
			get { return _columnName; }
			set { _columnName = value; }
		}

		public bool Statistics
		{
			get { return _statistics; }
			set { _statistics = value; }
		}

		/// <summary>
		/// Exposes the nullable field as is, so callers test HasValue before reading Value; reading
		/// Value when it is empty throws InvalidOperationException.
		/// </summary>
		public int? SpatialIndexType
		{
			get { return _spatialIndexType; }
			set { _spatialIndexType = value; }
		}

		public string TessellationScheme
		{
			get { return _tessellationScheme; }
			set { _tessellationScheme = value; }
		}

		public bool Xml
		{
			get { return _xml; }
			set { _xml = value; }
		}

		public string ParentName
		{
			get { return _parentName; }
			set { _parentName = value; }
		}

		public string ParentOwner
		{
			get { return _parentOwner; }
			set { _parentOwner = value; }
		}

		public byte PartitionOrdinal
		{
			get { return _partitionOrdinal; }
			set { _partitionOrdinal = value; }
		}

		public byte KeyOrdinal
		{
			get { return _keyOrdinal; }
			set { _keyOrdinal = value; }
		}

		public string SchemaName
		{
			get { return _schemaName; }
			set { _schemaName = value; }
		}

		public int Indexid
		{
			get { return _indexid; }
			set { _indexid = value; }
		}

		public bool IsTable
		{
			get { return _isTable; }
			set { _isTable = value; }
		}

		public bool IsSystemNamed
		{
			get { return _isSystemNamed; }
			set { _isSystemNamed = value; }
		}

		public string IndexName
		{
			get { return _indexName; }
			set { _indexName = value; }
		}

		public string UsingIndexName
		{
			get { return _usingIndexName; }
			set { _usingIndexName = value; }
		}

		public string SecondaryXMLType
		{
			get { return _secondaryXMLType; }
			set { _secondaryXMLType = value; }
		}

		public string FileGroup
		{
			get { return _fileGroup; }
			set { _fileGroup = value; }
		}

		public double BoundingBoxXmin
		{
			get { return _boundingBoxXmin; }
			set { _boundingBoxXmin = value; }
		}

		public double BoundingBoxXmax
		{
			get { return _boundingBoxXmax; }
			set { _boundingBoxXmax = value; }
		}

		public double BoundingBoxYmin
		{
			get { return _boundingBoxYmin; }
			set { _boundingBoxYmin = value; }
		}

		public double BoundingBoxYmax
		{
			get { return _boundingBoxYmax; }
			set { _boundingBoxYmax = value; }
		}

		public short Level1Grid
		{
			get { return _level1Grid; }
			set { _level1Grid = value; }
		}

		public short Level2Grid
		{
			get { return _level2Grid; }
			set { _level2Grid = value; }
		}

		public short Level3Grid
		{
			get { return _level3Grid; }
			set { _level3Grid = value; }
		}

		public short Level4Grid
		{
			get { return _level4Grid; }
			set { _level4Grid = value; }
		}

		public short CellsPerObject
		{
			get { return _cellsPerObject; }
			set { _cellsPerObject = value; }
		}

		public bool Descending
		{
			get { return _descending; }
			set { _descending = value; }
		}

		public bool Included
		{
			get { return _included; }
			set { _included = value; }
		}

		public bool IsDisabled
		{
			get { return _isDisabled; }
			set { _isDisabled = value; }
		}

		public byte DataCompression
		{
			get { return _dataCompression; }
			set { _dataCompression = value; }
		}

		public int DataCompressionPartitionNumber
		{
			get { return _dataCompressionPartitionNumber; }
			set { _dataCompressionPartitionNumber = value; }
		}

		public byte FillFactor
		{
			get { return _fillFactor; }
			set { _fillFactor = value; }
		}

		public bool IsPadIndex
		{
			get { return _isPadIndex; }
			set { _isPadIndex = value; }
		}

		public bool IgnoreDupKey
		{
			get { return _ignoreDupKey; }
			set { _ignoreDupKey = value; }
		}

		public bool NoRecompute
		{
			get { return _noRecompute; }
			set { _noRecompute = value; }
		}

		public bool AllowRowLocks
		{
			get { return _allowRowLocks; }
			set { _allowRowLocks = value; }
		}

		public bool AllowPageLocks
		{
			get { return _allowPageLocks; }
			set { _allowPageLocks = value; }
		}

		public bool Primary
		{
			get { return _primary; }
			set { _primary = value; }
		}

		public bool Unique
		{
			get { return _unique; }
			set { _unique = value; }
		}

		public bool UniqueConstraint
		{
			get { return _uniqueConstraint; }
			set { _uniqueConstraint = value; }
		}

		public bool FullTextKey
		{
			get { return _fullTextKey; }
			set { _fullTextKey = value; }
		}

		public bool Clustered
		{
			get { return _clustered; }
			set { _clustered = value; }
		}

		public string FilterDefinition
		{
			get { return _filterDefinition; }
			set { _filterDefinition = value; }
		}

		public int ObjectID
		{
			get { return _objectID; }
			set { _objectID = value; }
		}

		/// <summary>
		/// ParentObjectId also serves as the cache key, so setting it changes what CacheKey returns
		/// from then on.
		/// </summary>
		public int ParentObjectId
		{
			get { return _parentObjectId; }
			set { _parentObjectId = value; }
		}

		public bool Columnstore
		{
			get { return _columnstore; }
			set { _columnstore = value; }
		}

		public int PropertyListID
		{
			get { return _propertyListID; }
			set { _propertyListID = value; }
		}

		public bool Hash
		{
			get { return _hash; }
			set { _hash = value; }
		}

		public int BucketCount
		{
			get { return _bucketCount; }
			set { _bucketCount = value; }
		}

		public bool Incremental
		{
			get { return _incremental; }
			set { _incremental = value; }
		}

		public byte XmlIndexType
		{
			get { return _xmlIndexType; }
			set { _xmlIndexType = value; }
		}

		public string PrimaryIndexPathName
		{
			get { return _primaryIndexPathName; }
			set { _primaryIndexPathName = value; }
		}

		/// <summary>
		/// Explicit interface implementation, so the key is reachable only through an
		/// ICacheableQueryResult reference. It is read from ParentObjectId on every access rather
		/// than captured: two index rows that both have ParentObjectId 117 each return 117 and
		/// share a key.
		/// </summary>
		int ICacheableQueryResult.CacheKey
		{
			get { return ParentObjectId; }
		}

		/// <summary>
		/// Each property is filled through GetSafeValue with a type argument matching the
		/// property's type, from a column named as written. The names mix forms, such as
		/// is_system_named, IsTable and key_ordinal, and must stay matched to the query's output
		/// names. The status and result set are passed on to QueryResult.CreateFrom unchanged.
		/// </summary>
		internal static IEnumerable<IndexQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// SpatialIndexType is the only read with a nullable type argument, int?; every other
			// value-typed read asks for a non-nullable bool, byte, short, int or double.
			return QueryResult.CreateFrom<IndexQueryResult>(
					status,
					resultSet,
					r => new IndexQueryResult
					     {
					                         IndexName = r.GetSafeValue<String>("IndexName"),
					                         IsSystemNamed = r.GetSafeValue<bool>("is_system_named"),
					                         IsTable = r.GetSafeValue<bool>("IsTable"),
					                         Indexid = r.GetSafeValue<int>("indexid"),
					                         SchemaName = r.GetSafeValue<string>("SchemaName"),
					                         KeyOrdinal = r.GetSafeValue<byte>("key_ordinal"),
					                         PartitionOrdinal = r.GetSafeValue<byte>("partition_ordinal"),
					                         ParentOwner = r.GetSafeValue<string>("ParentOwner"),
					                         ParentName = r.GetSafeValue<string>("ParentName"),
					                         ParentObjectId = r.GetSafeValue<int>("ParentObjectId"),
					                         Xml = r.GetSafeValue<bool>("Xml"),
					                         SpatialIndexType = r.GetSafeValue<int?>("spatial_index_type"),
					                         TessellationScheme = r.GetSafeValue<string>("tessellation_scheme"),
					                         Statistics = r.GetSafeValue<bool>("Statistics"),
					                         ColumnName = r.GetSafeValue<string>("ColumnName"),
					                         IsView = r.GetSafeValue<bool>("IsView"),
					                         Dataspacetype = r.GetSafeValue<string>("dataspacetype"),
					                         UsingIndexName = r.GetSafeValue<string>("UsingIndexName"),
					                         SecondaryXMLType = r.GetSafeValue<string>("SecondaryXMLType"),
					                         FileGroup = r.GetSafeValue<string>("FileGroup"),
					                         BoundingBoxXmin = r.GetSafeValue<double>("bounding_box_xmin"),
					                         BoundingBoxXmax = r.GetSafeValue<double>("bounding_box_xmax"),
					                         BoundingBoxYmin = r.GetSafeValue<double>("bounding_box_ymin"),
					                         BoundingBoxYmax = r.GetSafeValue<double>("bounding_box_ymax"),
					                         Level1Grid = r.GetSafeValue<short>("level_1_grid"),
					                         Level2Grid = r.GetSafeValue<short>("level_2_grid"),
					                         Level3Grid = r.GetSafeValue<short>("level_3_grid"),
					                         Level4Grid = r.GetSafeValue<short>("level_4_grid"),
					                         CellsPerObject = r.GetSafeValue<short>("cells_per_object"),
					                         Descending = r.GetSafeValue<bool>("Descending"),
					                         Included = r.GetSafeValue<bool>("Included"),
					                         IsDisabled = r.GetSafeValue<bool>("is_disabled"),
					                         DataCompression = r.GetSafeValue<byte>("data_compression"),
					                         DataCompressionPartitionNumber = r.GetSafeValue<int>("data_compression_partition_number"),
					                         FillFactor = r.GetSafeValue<byte>("FillFactor"),
					                         IsPadIndex = r.GetSafeValue<bool>("IsPadIndex"),
					                         IgnoreDupKey = r.GetSafeValue<bool>("IgnoreDupKey"),
					                         NoRecompute = r.GetSafeValue<bool>("NoRecompute"),
					                         AllowRowLocks = r.GetSafeValue<bool>("allow_row_locks"),
					                         AllowPageLocks = r.GetSafeValue<bool>("allow_page_locks"),
					                         Primary = r.GetSafeValue<bool>("Primary"),
					                         Unique = r.GetSafeValue<bool>("Unique"),
					                         UniqueConstraint = r.GetSafeValue<bool>("UniqueConstraint"),
					                         FullTextKey = r.GetSafeValue<bool>("FullTextKey"),
					                         Clustered = r.GetSafeValue<bool>("Clustered"),
					                         FilterDefinition = r.GetSafeValue<string>("filter_definition"),
					                         ObjectID = r.GetSafeValue<int>("ObjectID"),
					                         Columnstore = r.GetSafeValue<bool>("Columnstore"),
					                         PropertyListID = r.GetSafeValue<int>("property_list_id"),
					                         Hash = r.GetSafeValue<bool>("Hash"),
					                         BucketCount = r.GetSafeValue<int>("BucketCount"),
					                         Incremental = r.GetSafeValue<bool>("IsIncremental"),
					                         XmlIndexType = r.GetSafeValue<byte>("xml_index_type"),
					                         PrimaryIndexPathName = r.GetSafeValue<string>("primary_index_path_name")
					     });
		}
	}
}
