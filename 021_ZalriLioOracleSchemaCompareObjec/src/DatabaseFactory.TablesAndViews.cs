/*
 * Builds the schema object model for tables, views, clusters and materialized views from query
 * result rows, one callback call per row, as PopulateViews shows by handing PopulateView to
 * ExecuteScript. The callbacks share keyed lookups: m_AllTables, m_AllMaterializedViews,
 * m_AllMaterializedViewLogs and m_Clusters. PopulateTable can attach a row only to a materialized
 * view, log or cluster that an earlier callback already stored. The comment, period and clustering
 * callbacks drop rows whose table is not yet in m_AllTables, so tables must be loaded before them.
 * Every table that reaches registration lands in m_AllTables, but only those passing the name
 * filters also land in m_Tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Logging;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;
using System.ComponentModel.Design;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
	internal sealed partial class DatabaseFactory : Cancellable
	{
		/// <summary>
		/// Handles one table row. The row first picks its target: a non-prebuilt materialized view,
		/// a materialized view log, an already known table, nothing, or a new Table. The flags
		/// addToTables and populateValues then decide whether storage, cluster and object type are
		/// filled in, and whether the table is registered.
		/// </summary>
		private void PopulateTable(IDataReader reader, IScriptExecutor executor)
		{
			Table table = null;
			bool addToTables = true;
			bool populateValues = true;

			string tableName = (string)reader["TABLE_NAME"];
			// IsDBNull turns a NULL into null rather than DBNull, so the string comparison in the
			// fourth branch below works on a plain null.
			string mviewName = reader.IsDBNull(reader.GetOrdinal("MVIEW_NAME")) ? null : (string)reader["MVIEW_NAME"];

			// skip BIN$% tables. they are a recycle bin.
			if (s_SystemTableName.IsMatch(tableName))
			{
				m_Logger.Trace("Skipped system table {0}", tableName);
				return;
			}

			string owner = (string)reader["OWNER"];

			MaterializedView materializedView;
			MaterializedViewLog materializedViewLog;
			TableStoredObject obj;

			// A prebuilt materialized view sits on an ordinary table, so it fails this test and
			// its row falls through to the table branches.
			if (m_AllMaterializedViews.TryGetValue(owner, reader["MVIEW_NAME"] as string, out materializedView) && materializedView.BuildMode != MaterializedViewBuildMode.Prebuilt)
			{
				// Materialized view table
				obj = materializedView;
			}
			else if (m_AllMaterializedViewLogs.TryGetValue(owner, reader["MVIEW_LOG_NAME"] as string, out materializedViewLog))
			{
				// Materialized view log table
				obj = materializedViewLog;
			}
			else if (m_AllTables.TryGetValue(owner, tableName, out table))
			{
				// Documented object table
				obj = table;
				// A later row for a table already stored, such as one more external location row,
				// leaves storage and registration alone and only refreshes the table-level flags
				// and locations below.
				populateValues = false;
			}
			else if (!string.IsNullOrEmpty(mviewName) && tableName == mviewName && !m_TypesToPopulate.Contains(ObjectType.MaterializedView))
			{
				addToTables = false;
				populateValues = false;
				obj = table;
			}
			else
			{
				// Regular and undocumented tables
				table = new Table(owner, tableName, Database);
				obj = table;

			}

			if (populateValues)
			{
				// Holds the parsed PARTITIONING_TYPE; the subpartitioning type is read separately
				// from SUBPARTITIONING_TYPE when the storage is built.
				PartitioningType subpartitioningType = EnumUtils.ParseNullEnumValue<PartitioningType>(reader["PARTITIONING_TYPE"] as string);
				object o_autolist = reader["AUTOLIST"];
				object o_interval = reader["INTERVAL"];



				// A NULL IOT_TYPE becomes null through the as cast and lands in the default case
				// with the heap tables.
				switch (reader["IOT_TYPE"] as string)
				{
					case "IOT":
						obj.Storage = new IndexOrganizedStorage();
						PopulateDatabaseObjectStorageWithParallel(obj, reader);
						break;
					case "IOT_OVERFLOW":
						Table parentTable;
						// An overflow segment whose parent IOT is not in m_AllTables is dropped
						// entirely.
						if (!m_AllTables.TryGetValue(owner, (string)reader["IOT_NAME"], out parentTable))
							return;

						// Overflow tables are kept out of m_Tables and recorded against their
						// parent instead, though they still reach m_AllTables below.
						addToTables = false;
						m_OverflowTables.Add(new KeyValuePair<Table, Table>(parentTable, table));
						if (subpartitioningType != PartitioningType.None)
						{
							// The partition count is PARTITION_COUNT only when there is no
							// INTERVAL expression; with one it is fixed at 1. For example, a table
							// with 4 partitions and no interval gets 4, while an interval table
							// with 40 partitions gets 1. AUTOLIST is true only for the exact text
							// YES.
							obj.Storage = new PartitionedHeapTableStorage(subpartitioningType, EnumUtils.ParseEnumValue<PartitioningType>((string)reader["SUBPARTITIONING_TYPE"]), (!Convert.IsDBNull(o_autolist) && (o_autolist as string == "YES")), (Convert.IsDBNull(o_interval) ? Convert.ToInt32(reader["PARTITION_COUNT"]) : 1), Convert.ToInt32(reader["DEF_SUBPARTITION_COUNT"]));
							((PartitionedHeapTableStorage)obj.Storage).RangeIntervalExpression = Convert.IsDBNull(o_interval) ? string.Empty : (string)o_interval;
						}

						PopulateDatabaseObjectStorage(obj, reader);
						break;
					case "IOT_MAPPING":
						// Reuses table for the parent lookup. The mapping table itself is never
						// stored; only its parent's IndexOrganizedStorage is flagged, which needs
						// the parent IOT row to have been read first.
						if (m_AllTables.TryGetValue(owner, (string)reader["IOT_NAME"], out table))
						{
							((IndexOrganizedStorage)table.Storage).MappingTable = true;
						}
						return;
					default:
						if (subpartitioningType == PartitioningType.Reference)
						{
							// Reference partitioning keeps only the named constraint and the
							// partition count.
							obj.Storage = new PartitionedHeapTableStorage((string)reader["REF_PTN_CONSTRAINT_NAME"], Convert.ToInt32(reader["PARTITION_COUNT"]));
						}
						else if (subpartitioningType != PartitioningType.None)
						{
							obj.Storage = new PartitionedHeapTableStorage(subpartitioningType, EnumUtils.ParseEnumValue<PartitioningType>((string)reader["SUBPARTITIONING_TYPE"]), (!Convert.IsDBNull(o_autolist) && (o_autolist as string == "YES")), (Convert.IsDBNull(o_interval) ? Convert.ToInt32(reader["PARTITION_COUNT"]) : 1), Convert.ToInt32(reader["DEF_SUBPARTITION_COUNT"]));
							((PartitionedHeapTableStorage)obj.Storage).RangeIntervalExpression = Convert.IsDBNull(o_interval) ? string.Empty : (string)o_interval;
						}

						PopulateDatabaseObjectStorage(obj, reader);
						break;
				}

				Cluster cluster;
				// Links the table to a cluster only when PopulateCluster has already loaded that
				// cluster, and records the pair in m_ClusterMapping.
				if (m_Clusters.TryGetValue(reader["CLUSTER_OWNER"] as string, reader["CLUSTER_NAME"] as string, out cluster))
				{
					obj.Cluster = cluster;
					m_ClusterMapping.AddUnique(cluster, obj);
				}

				var tableTypeSchema = reader["TABLE_TYPE_OWNER"] as string;
				var tableTypeName = reader["TABLE_TYPE"] as string;

				// Both the type owner and the type name must be present. PUBLIC.XMLTYPE marks an
				// XML table; any other type marks an object table.
				if (tableTypeSchema != null && tableTypeName != null)
				{
					obj.ObjectTableTypeSchema = tableTypeSchema;
					obj.ObjectTableTypeName = tableTypeName;
					if (tableTypeSchema.Equals("PUBLIC") && tableTypeName.Equals("XMLTYPE"))
						obj.TableType = TableType.XML;
					else
						obj.TableType = TableType.Object;
				}
			}

			// table is null for materialized view and log rows, so these settings apply only to
			// Table objects.
			if (table != null)
			{
				// Each flag compares the boxed column value with a string, so a NULL column
				// (DBNull) yields false.
				table.RowMovement = reader["ROW_MOVEMENT"].Equals("ENABLED");
				table.Temporary = reader["TEMPORARY"].Equals("Y");
				table.TableLock = reader["TABLE_LOCK"].Equals("ENABLED");
				table.Readonly = reader["READ_ONLY"].Equals("YES");
				table.InMemory = reader["INMEMORY"].Equals("ENABLED");
				table.InMemoryPriority = InMemoryPriority.Parse(reader["INMEMORY_PRIORITY"] as string);
				table.InMemoryDistribute = InMemoryDistribute.Parse(reader["INMEMORY_DISTRIBUTE"] as string);
				table.InMemoryMemCompress = InMemoryMemCompress.Parse(reader["INMEMORY_COMPRESSION"] as string);
				table.InMemoryDuplicate = InMemoryDuplicate.Parse(reader["INMEMORY_DUPLICATE"] as string);
				table.InMemoryWarning = reader["INMEMORY_WARNING"].Equals("Y");
				table.IsSegmentDeferred = reader["SEGMENT_CREATED"].Equals("NO");
				table.UsedAsPrebuilt = reader["BUILD_MODE"].Equals("PREBUILT");
				// HasData is set only when m_CheckForData is on, and it is true only for the value
				// "1".
				if (m_CheckForData)
					table.HasData = reader["ROWS_IN_TABLE"].Equals("1");

				if (table.Temporary)
				{
					var temporaryDataString = (string)reader["DURATION"];
					// Any other DURATION value leaves TemporaryDataDuration unchanged.
					switch (temporaryDataString)
					{
						case "SYS$SESSION":
							table.TemporaryDataDuration = TemporaryDataDuration.Session;
							break;
						case "SYS$TRANSACTION":
							table.TemporaryDataDuration = TemporaryDataDuration.Transaction;
							break;
					}
				}

				string externalDriver = reader["EXTERNAL_ACCESS_DRIVER"] as string;
				// An external table can arrive as several rows, one per location. The first row
				// builds a fresh Table and a new ExternalLocations dictionary. Later rows match
				// m_AllTables, skip the populateValues block and only add their location to that
				// dictionary.
				if (externalDriver != null)
				{
					if (populateValues)
					{
						table.Storage = new ExternalStorage();

						table.ExternalAccessDriver = externalDriver;
						table.ExternalDefaultDirectory = SetExternalDefaultDirectory(reader["EXTERNAL_DEFAULT_DIRECTORY"] as string);
						table.ExternalAccessParameters = reader["EXTERNAL_ACCESS_PARAMETERS"] as string;
						table.ExternalRejectLimit = CastOrParseDecimal(reader["EXTERNAL_REJECT_LIMIT"]);
						table.ExternalLocations = new Dictionary<string, string>();
					}

					string externalDirectoryName = (reader["EXTERNAL_DIRECTORY_NAME"] as string) ?? string.Empty;
					// Locations are keyed by directory name, with null mapped to the empty string;
					// a repeated directory keeps its first location.
					if (!table.ExternalLocations.ContainsKey(externalDirectoryName))
					{
						string externalLocation = (reader["EXTERNAL_LOCATION"] as string) ?? string.Empty;
						table.ExternalLocations.Add(externalDirectoryName, externalLocation);
					}
				}

				if (populateValues)
				{
					// m_Tables gets only tables that pass the internal-name prefixes and the
					// filtering data source. Overflow and ignored tables still go into m_AllTables
					// so later callbacks can find them.
					if (addToTables && !IgnoreTable(table) && !IgnoreObject(table.Name) && !SkipTable(tableName))
					{
						m_Tables.Add(table);
					}

					m_AllTables.Add(table);
				}
			}
		}

		/// <summary>
		/// Maps null to the empty string and returns any other value unchanged.
		/// </summary>
		internal static string SetExternalDefaultDirectory(string externalDefaultDirectory)
		{
			if (!string.IsNullOrEmpty(externalDefaultDirectory))
			{
				return externalDefaultDirectory;
			}
			else
				return string.Empty;
		}

		/// <summary>
		/// With no filtering data source nothing is skipped; otherwise the data source decides by
		/// the kind "table" and the name.
		/// </summary>
		private bool SkipTable(string tablename)
		{
			return m_FilteringDataSource != null && m_FilteringDataSource.IsSkipped("table", tablename);
		}

		/// <summary>
		/// Takes one row per period definition and drops rows for tables not in m_AllTables. FLAGS
		/// is true only when its text form is "1".
		/// </summary>
		private void PopulateTablePeriodFor(IDataReader reader, IScriptExecutor executor)
		{
			var tableName = (string)reader["TABLE_NAME"];
			var owner = (string)reader["OWNER"];

			Table table;

			if (!m_AllTables.TryGetValue(owner, tableName, out table))
				return;

			var periodFor = new PeriodFor(table)
			{
				Name = (string)reader["PERIOD_NAME"],
				Flags = reader["FLAGS"].ToString().Equals("1"),
				PeriodStart = (string)reader["PERIOD_START"],
				PeriodEnd = (string)reader["PERIOD_END"]
			};

			table.PeriodFors.Add(periodFor);
		}

		/// <summary>
		/// Rows for tables not in m_AllTables are ignored; the comment passes through
		/// EscapeComment, which escapes single quotes.
		/// </summary>
		private void PopulateTableComment(IDataReader reader, IScriptExecutor executor)
		{
			Table tableObj;
			string tablename = (string)reader["TABLE_NAME"];
			string owner = (string)reader["OWNER"];
			if (m_AllTables.TryGetValue(owner, tablename, out tableObj))
			{
				tableObj.Comment = EscapeComment(reader["COMMENTS"] as string);
			}
		}

		/// <summary>
		/// Empty comments and comments starting with "snapshot table for snapshot " are skipped,
		/// which leaves the comment set by PopulateMaterializedView in place.
		/// </summary>
		private void PopulateMaterializedViewsComment(IDataReader reader, IScriptExecutor executor)
		{
			MaterializedView tableObj;
			string viewName = (string)reader["MVIEW_NAME"];
			string owner = (string)reader["OWNER"];
			if (m_AllMaterializedViews.TryGetValue(owner, viewName, out tableObj))
			{
				string comment = reader["COMMENTS"] as string;
				if (!string.IsNullOrEmpty(comment) && !comment.StartsWith("snapshot table for snapshot "))
				{
					tableObj.Comment = EscapeComment(comment);
				}
			}
		}

		/// <summary>
		/// The name is qualified first, then matched by case-sensitive prefix against uslog$, rupd$
		/// and MDRT_. A match keeps the table out of m_Tables only.
		/// </summary>
		private bool IgnoreTable(Table table)
		{
			string tableName = StringUtils.QualifyName(table.Name);
			if (tableName.StartsWith("uslog$") || tableName.StartsWith("rupd$") || tableName.StartsWith("MDRT_"))
				return true;
			return false;
		}

		/// <summary>
		/// Checks quoted upper-case and bare lower-case spellings of the DR$ and SYS_NT prefixes on
		/// the qualified name.
		/// </summary>
		private static bool IgnoreObject(string name)
		{
			string objectName = StringUtils.QualifyName(name);
			if (objectName.StartsWith("\"DR$") || objectName.StartsWith("dr$") || objectName.StartsWith("sys_nt") || objectName.StartsWith("\"SYS_NT"))
				return true;
			return false;
		}

		private void PopulateViews(IScriptExecutor executor)
		{
			ExecuteScript(executor, ScriptType.Views, PopulateView, "views");
		}

		private void PopulateView(IDataReader reader, IScriptExecutor executor)
		{
			string owner = (string)reader["OWNER"];
			string name = (string)reader["VIEW_NAME"];

			// The first row for an owner and name wins. Repeats are skipped but still reach the
			// cancellation check.
			if (!m_Views.Contains(owner, name))
			{
				// The view text goes into the shared ViewTextStore, and only the returned id is
				// kept on the view. NULL optional columns become empty strings, and Definer is
				// passed as the default bequeath mode.
				View view = new View(owner, name, Database)
				{
					QueryID = Database.ViewTextStore.AddText((string)reader["TEXT"]),
					Valid = reader["STATUS"].Equals("VALID"),
					Comment = EscapeComment(reader["COMMENTS"] is DBNull ? string.Empty : reader["COMMENTS"] as string),
					Bequeath = ViewBequeathModeExtensions.ToViewBequeathMode((string)reader["BEQUEATH"], ViewBequeathMode.Definer),
					Editionable = reader["EDITIONABLE"].Equals("Y"),
					Editioning = reader["EDITIONING"].Equals("Y"),
					ObjectIdentifier = reader["OBJ_IDENTIFIER"] is DBNull ? string.Empty : reader["OBJ_IDENTIFIER"] as string,
					TypeOwner = reader["VIEW_TYPE_OWNER"] is DBNull ? string.Empty : reader["VIEW_TYPE_OWNER"] as string,
					Type = reader["VIEW_TYPE"] is DBNull ? string.Empty : reader["VIEW_TYPE"] as string,
					SuperViewName = reader["SUPERVIEW_NAME"] is DBNull ? string.Empty : reader["SUPERVIEW_NAME"] as string
				};
				if (m_CheckForData)
					view.HasData = reader["ROWS_IN_VIEW"].Equals("1");
				m_Views.Add(view);
			}

			// The cancellation check runs once per row, skipped rows included.
			CheckCancel();
		}

		private static string EscapeComment(string comment)
		{
			return StringUtils.EscapeSingleQuotes(comment);
		}

		private void PopulateCluster(IDataReader reader, IScriptExecutor executor)
		{
			// Hash-only settings are read only when CLUSTER_TYPE is HASH. Clusters must be loaded
			// before tables so PopulateTable can find them in m_Clusters.
			Cluster cluster = new Cluster((string)reader["OWNER"], (string)reader["CLUSTER_NAME"], Database)
			{
				KeySize = (int?)CastOrParseDecimal(reader["KEY_SIZE"]),
				HashCluster = reader["CLUSTER_TYPE"].Equals("HASH"),
			};

			if (cluster.HashCluster)
			{
				cluster.HashKeys = Convert.ToDecimal(reader["HASHKEYS"]);
				cluster.HashExpression = reader["HASH_EXPRESSION"] as string;
				cluster.SingleTable = reader["SINGLE_TABLE"].Equals("Y");
			}

			PopulateDatabaseObjectStorage(cluster, reader);

			m_Clusters.Add(cluster);
		}

		/// <summary>
		/// Clustering arrives as one row per column and join combination. The first row for a table
		/// creates the Clustering with its type and its load and data movement flags; later rows
		/// only add columns and joins.
		/// </summary>
		private void PopulateClustering(IDataReader reader, IScriptExecutor executor)
		{
			string tablename = (string)reader["TABLE_NAME"];
			string owner = (string)reader["OWNER"];
			Table tableObj;
			if (m_AllTables.TryGetValue(owner, tablename, out tableObj))
			{
				Clustering clustering = tableObj.Clustering as Clustering;

				if (clustering == null)
				{
					clustering = new Clustering(tableObj)
					{
						ClusteringType = ClusteringType.Linear
					};
					// Any other value, NULL included, leaves the type Linear.
					if (reader["CLUSTERING_TYPE"] as string == "INTERLEAVED")
					{
						clustering.ClusteringType = ClusteringType.Interleaved;
					}

					clustering.OnLoad = reader["ON_LOAD"].Equals("YES");
					clustering.OnDataMovement = reader["ON_DATAMOVEMENT"].Equals("YES");
					tableObj.Clustering = clustering;
				}

				string columnName = reader["DETAIL_COLUMN"].ToString();
				// A column is added once per name, so rows repeated for each join do not duplicate
				// it. For example, two rows for column A with joins to B and to C give one column
				// A and two joins.
				if (clustering.ClusteringColumns.All(x => x.ColumnName != columnName))
				{
					int position = Convert.ToInt32(reader["POSITION"]);
					var col = new ClusteringColumn(tableObj)
					{
						SchemaName = reader["DETAIL_OWNER"].ToString(),
						TableName = reader["DETAIL_NAME"].ToString(),
						ColumnName = reader["DETAIL_COLUMN"].ToString(),
						GroupId = Convert.ToInt32(reader["GROUPID"]),
						Position = position
					};
					clustering.ClusteringColumns.Add(col);
				}

				PopulateClusteringJoins(reader, clustering, tableObj);
			}
		}
		/// <summary>
		/// A join is recorded only when both table names are non-empty and no existing join matches
		/// on all six fields. NULL columns become empty strings through ToString.
		/// </summary>
		private static void PopulateClusteringJoins(IDataReader reader, IClustering clustering, ITable table)
		{
			string tab1 = reader["TAB1_NAME"].ToString();
			string tab2 = reader["TAB2_NAME"].ToString();
			string owner1 = reader["TAB1_OWNER"].ToString();
			string owner2 = reader["TAB2_OWNER"].ToString();
			string column1 = reader["TAB1_COLUMN"].ToString();
			string column2 = reader["TAB2_COLUMN"].ToString();
			if (!string.IsNullOrEmpty(tab1) && !string.IsNullOrEmpty(tab2) && clustering.ClusteringJoins.All(x =>
					x.TableName1 != tab1 ||
					x.TableName2 != tab2 ||
					x.Owner1 != owner1 ||
					x.Owner2 != owner2 ||
					x.ColumnName1 != column1 ||
					x.ColumnName2 != column2))
			{
				var join = new ClusteringJoin(table)
				{
					TableName1 = tab1,
					TableName2 = tab2,
					Owner1 = owner1,
					Owner2 = owner2,
					ColumnName1 = column1,
					ColumnName2 = column2
				};
				clustering.ClusteringJoins.Add(join);
			}
		}

		private void PopulateMaterializedView(IDataReader reader, IScriptExecutor executor)
		{
			var query = (string)reader["QUERY"];
			query = query.Trim();
			// Forces a space after a leading parenthesis. For example, "(SELECT 1 FROM dual)"
			// becomes "( SELECT 1 FROM dual)", while "( SELECT" is left as it is.
			if (query.StartsWith("(") && !query.StartsWith("( "))
			{
				query = "( " + query.Substring(1);
			}

			MaterializedView materializedView = new MaterializedView((string)reader["OWNER"], (string)reader["mview_name"], Database)
			{
				Query = query,
				BuildMode = EnumUtils.ParseEnumValue<MaterializedViewBuildMode>((string)reader["BUILD_MODE"]),
				Updatable = reader["UPDATABLE"].Equals("Y"),
				RewriteEnabled = reader["REWRITE_ENABLED"].Equals("Y"),
				RefreshMode = MaterializedView.ParseRefreshMode((string)reader["REFRESH_MODE"]),
				RefreshMethod = EnumUtils.ParseEnumValue<MaterializedViewRefreshMethod>((string)reader["REFRESH_METHOD"]),
				RefreshKey = EnumUtils.ParseEnumValue<MaterializedViewRefreshKey>((string)reader["REFRESH_KEY"]),
				DefaultIndex = reader["USE_NO_INDEX"].Equals("N"),
				Comment = EscapeComment(reader["COMMENTS"] as string),
				TrustedConstraints = reader["TRUSTED_CONSTRAINTS"].Equals("Y"),
				Next = reader["NEXT"] as string,
				MasterName = reader["MASTER"] as string,
				MasterOwner = reader["MASTER_OWNER"] as string,
				EvaluationEdition = reader["EVALUATION_EDITION"] as string,
				UnusableBefore = reader["UNUSABLE_BEFORE"] as string,
				UnusableBeginningWith = reader["UNUSABLE_BEGINNING"] as string,
				Compression = reader["COMPRESSION"].Equals("ENABLED"),
				CompressFor = reader["COMPRESS_FOR"].Equals("ADVANCED"),
				InMemory = reader["INMEMORY"].Equals("ENABLED"),
				InMemoryPriority = InMemoryPriority.Parse(reader["INMEMORY_PRIORITY"] as string),
				InMemoryDistribute = InMemoryDistribute.Parse(reader["INMEMORY_DISTRIBUTE"] as string),
				InMemoryMemCompress = InMemoryMemCompress.Parse(reader["INMEMORY_COMPRESSION"] as string),
				InMemoryDuplicate = InMemoryDuplicate.Parse(reader["INMEMORY_DUPLICATE"] as string),
				Iot = reader["IOT_TYPE"] as string,
				IsSegmentDeferred = reader["SEGMENT_CREATED"].Equals("NO")
			};

			if (materializedView.Iot == "IOT")
			{
				materializedView.Storage = new IndexOrganizedStorage();
			}

			if (m_CheckForData)
				materializedView.HasData = reader["ROWS_IN_MVIEW"].Equals("1");

			// Aggregate, Complex and JoinView refresh keys are folded into PrimaryKey, and
			// NotPrimary records that the key was one of those three.
			materializedView.NotPrimary = false;
			if (materializedView.RefreshKey == MaterializedViewRefreshKey.Aggregate ||
				materializedView.RefreshKey == MaterializedViewRefreshKey.Complex ||
				materializedView.RefreshKey == MaterializedViewRefreshKey.JoinView)
			{
				materializedView.NotPrimary = true;
				materializedView.RefreshKey = MaterializedViewRefreshKey.PrimaryKey;
			}

			// Go and hack the output of Oracle so that it can be re-used properly!
			// Oracle thinks that the START_WITH date is of the format dd-MMM-yy, which is weird. Some locales
			// will reformat the date properly, but not all. Expecting customers to change their locale or
			// reformat the SQL scripts manually is going to hurt, so let's enshrine best practices and
			// use the following format instead:

			object o = reader["START_WITH"];
			if (!(o is DBNull))
			{
				// The date parts are written unpadded into a TO_DATE call with an explicit format,
				// so the text does not follow the session's date settings.
				var date = (DateTime)o;
				materializedView.StartWith = string.Format("TO_DATE('{0}-{1}-{2} {3}:{4}:{5}', 'yyyy-mm-dd hh24:mi:ss')", date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);
			}
			else
			{
				materializedView.StartWith = string.Empty;
			}

			// Stored on the Database and in m_AllMaterializedViews, where PopulateTable, the
			// comment loader and the reduced precision loader look it up by owner and name.
			Database.MaterializedViews.Add(materializedView);

			m_AllMaterializedViews.Add(materializedView);

		}

		/// <summary>
		/// Only updates materialized views already loaded by PopulateMaterializedView; rows for
		/// unknown ones are ignored, and the flag is true only for "Y".
		/// </summary>
		private void PopulateMaterializedViewReducedPrecision(IDataReader reader, IScriptExecutor executor)
		{
			var owner = (string)reader["owner"];
			var viewName = (string)reader["mview_name"];

			MaterializedView materializedView;

			if (m_AllMaterializedViews.TryGetValue(owner, viewName, out materializedView))
			{
				materializedView.WithReducedPrecisions = reader["reduced_precisions"].Equals("Y");
			}
		}
	}
}
