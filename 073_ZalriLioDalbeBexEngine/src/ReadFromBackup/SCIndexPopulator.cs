/*
 * Reads index metadata out of a backup's catalog views and shapes it into rows for a table
 * definition. The Sql property builds one query whose columns and joins depend on the backup's
 * major version. The TableDefinition property lists the output columns: most are copied straight
 * from query aliases and some are computed per row. Object-level and column-level values come from
 * the nested __SCPTIFunction, which runs further lookup queries against the same views and caches
 * each answer by object id or by a compound column key. The XML secondary type is computed by the
 * outer class itself. The version checks in both properties have to agree, so that every column
 * the definition names is one the query returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.Shared.SQL.Server;
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCIndexPopulator : ISCSimplePopulator, TableDefinitionComponents.ITCFunction
	{
		private TableDefinition m_Defn;
		private readonly BackupViews m_BackupViews;
		internal SCIndexPopulator(BackupViews backupViews)
		{
			this.m_BackupViews = backupViews;
		}
		string ISCSimplePopulator.Sql
		{
			get
			{
				BackupView objectsView = this.m_BackupViews.GetView(14);
				BackupView indexView = this.m_BackupViews.GetView(27);
				BackupView dataspaceView = this.m_BackupViews.GetView(28);
				BackupView fulltextIndexView = this.m_BackupViews.GetView(25);
				BackupView indexColumnsView = this.m_BackupViews.GetView(73);
				BackupView xmlIndexView = this.m_BackupViews.GetView(74);
				BackupView indexKeyConstraintView = this.m_BackupViews.GetView(77);
				this.m_BackupViews.GetView(7);
				this.m_BackupViews.GetView(42);
				this.m_BackupViews.GetView(67);
				// The derived flags come from i.type: type 1 or 5 sets Clustered, 5 or 6 sets
				// Columnstore, 3 sets Xml and 7 sets Hash, so a type 5 row counts as both
				// clustered and columnstore. Statistics is the constant 0 here. Every alias must
				// match a source name given in TableDefinition; __Unique and __Primary, for
				// example, feed the Unique and Primary components.
				string strSql = "SELECT \r\n                            i.object_id AS id,\r\n                            i.type AS type,\r\n                            (CASE i.type WHEN 1 THEN 1 WHEN 5 THEN 1 ELSE 0 END) AS [Clustered], -- 5 is reserved as 'clustered columnstore' which doesn't exist yet\r\n                            (CASE i.type WHEN 5 THEN 1 WHEN 6 THEN 1 ELSE 0 END) AS Columnstore,\r\n                            (CASE i.type WHEN 3 THEN 1 ELSE 0 END) AS Xml,\r\n                            (CASE i.type WHEN 7 THEN 1 ELSE 0 END) AS Hash,\r\n                            i.is_unique AS __Unique,\r\n                            ic.is_included_column AS Included,\r\n                            i.is_unique_constraint AS UniqueConstraint,\r\n                            i.is_primary_key AS __Primary,\r\n                            i.ignore_dup_key AS IgnoreDupKey,\r\n                            i.is_padded AS IsPadIndex,                           \r\n                            (CASE WHEN fti.fulltext_catalog_id IS NOT NULL THEN 1 ELSE 0 END) AS FullTextKey,\r\n                            fg.name AS FileGroup,\r\n                            i.name AS IndexName,\r\n                            i.fill_factor AS FillFactor,\r\n                            ic.is_descending_key AS Descending,\r\n                            0 AS Statistics,\r\n                            i.data_space_id AS data_space_id,\r\n                            fg.type AS dataspacetype,\r\n                            i.index_id AS indexid,\r\n                            ic.column_id AS icColID,\r\n                            x.using_xml_index_id AS UsingIndex,\r\n                            xi.name AS UsingIndexName,\r\n                            x.secondary_type AS SecondaryXmlType,\r\n                            ic.key_ordinal AS key_ordinal,\r\n                            ic.partition_ordinal AS partition_ordinal,\r\n                            i.allow_row_locks AS allow_row_locks,\r\n                            i.allow_page_locks AS allow_page_locks,\r\n                            i.is_disabled AS is_disabled,\r\n                            (CASE kc.is_system_named WHEN 1 THEN 1 ELSE 0 END) As is_system_named";
				// Version 10 and above adds the filter, spatial, compression and ObjectID columns.
				// They refer to the si, sit, ps and o aliases, which are joined only under the
				// same check further down, so the two blocks must change together.
				if ((int)this.m_BackupViews.MajorVersion >= 10)
				{
					strSql += ", i.filter_definition AS filter_definition\r\n                                , (CASE WHEN si.spatial_index_type = 0 THEN NULL ELSE si.spatial_index_type END) AS spatial_index_type\r\n                                , sit.tessellation_scheme AS tessellation_scheme\r\n                                , sit.bounding_box_xmin AS bounding_box_xmin\r\n                                , sit.bounding_box_ymin AS bounding_box_ymin\r\n                                , sit.bounding_box_xmax AS bounding_box_xmax\r\n                                , sit.bounding_box_ymax AS bounding_box_ymax\r\n                                , sit.level_1_grid AS level_1_grid\r\n                                , sit.level_2_grid AS level_2_grid\r\n                                , sit.level_3_grid AS level_3_grid\r\n                                , sit.level_4_grid AS level_4_grid\r\n                                , sit.cells_per_object AS cells_per_object                               \r\n                                , ps.data_compression AS data_compression\r\n                                , ps.partition_number AS data_compression_partition_number\r\n                                , o.object_id AS ObjectID\r\n                                ";
				}
				if ((int)this.m_BackupViews.MajorVersion >= 11)
				{
					// property_list_id is always selected as NULL; it is added only so the column
					// set for version 11 and above lines up with the definition.
					strSql += ", NULL as property_list_id";
				}
				if ((int)this.m_BackupViews.MajorVersion >= 12)
				{
					// Each version block appends to the earlier ones, so a version 12 backup
					// carries the version 10, 11 and 12 columns together.
					strSql += ", i.incremental AS IsIncremental, i.bucket_count AS BucketCount";
				}
				// All joins are LEFT JOINs, so an index stays in the result even without
				// key-constraint, data space, column, full-text or XML entries. The ic join gives
				// one row per index column, and an index with no column entries yields one row
				// whose icColID is NULL. The second join on the XML index view, aliased xi, finds
				// the index named by x.using_xml_index_id and fills UsingIndexName.
				strSql = strSql + "\r\n                        FROM " + indexView.ViewName + " i \r\n                        LEFT JOIN " + indexKeyConstraintView.ViewName + " As kc ON kc.parent_object_id = i.object_id AND kc.unique_index_id = i.index_id\r\n                        LEFT JOIN " + dataspaceView.ViewName + " AS fg ON fg.data_space_id=i.data_space_id\r\n                        LEFT JOIN " + indexColumnsView.ViewName + " AS ic ON ic.object_id=i.object_id AND ic.index_id=i.index_id\r\n                        LEFT JOIN " + fulltextIndexView.ViewName + " AS fti ON fti.object_id = i.object_id AND fti.unique_index_id = i.index_id\r\n                        LEFT JOIN " + xmlIndexView.ViewName + " AS x ON i.object_id=x.object_id AND i.index_id=x.index_id\r\n                        LEFT JOIN " + xmlIndexView.ViewName + " AS xi ON i.object_id=xi.object_id AND x.using_xml_index_id = xi.index_id";
				if ((int)this.m_BackupViews.MajorVersion >= 10)
				{
					BackupView spatialIndexView = this.m_BackupViews.GetView(80);
					BackupView spatialIndexTessellationView = this.m_BackupViews.GetView(81);
					// The partition join adds one row per partition of the index on top of the
					// column rows; ps.partition_number is added to the ORDER BY below under the
					// same version check.
					BackupView indexPartitionsView = this.m_BackupViews.GetView(82);
					// Objects are joined on o.name = i.name and on the parent object, not on
					// object_id. ObjectID is therefore set only when an object of the same parent
					// carries the same name as the index, and it is NULL otherwise.
					strSql = strSql + "\r\n                                LEFT JOIN " + spatialIndexView.ViewName + " AS si ON i.object_id=si.object_id AND i.index_id=si.index_id\r\n                                LEFT JOIN " + spatialIndexTessellationView.ViewName + " AS sit ON i.object_id = sit.object_id AND i.index_id = sit.index_id\r\n                                LEFT JOIN " + indexPartitionsView.ViewName + " ps ON ps.object_id=i.object_id AND ps.index_id = i.index_id \r\n                                LEFT JOIN " + objectsView.ViewName + " o on o.name = i.name AND o.parent_object_id = i.object_id";
				}
				strSql += " WHERE ";
				// For SQL2005 backups only, index types are limited to 0 through 3; the trailing
				// AND is completed by the is_hypothetical condition that always follows.
				if (this.m_BackupViews.MajorVersion == SQLVersion.SQL2005)
				{
					strSql += "i.type IN (0, 1, 2, 3) AND ";
				}
				// Hypothetical indexes are excluded. Ordering by object, then secondary XML type,
				// then index id and key ordinal keeps each object's indexes together, with their
				// columns in key order.
				strSql += "i.is_hypothetical = 0\r\n                        ORDER BY i.object_id, x.secondary_type, i.index_id, ic.key_ordinal\r\n                        ";
				if ((int)this.m_BackupViews.MajorVersion >= 10)
				{
					// Appended straight after the ORDER BY list, so it becomes the last sort key
					// rather than a new clause.
					strSql += ",ps.partition_number";
				}
				return strSql;
			}
		}
		/// <summary>
		/// Only the SecondaryXMLType component is handled; any other name returns null with saveMe
		/// still true. The name test must match the component name registered with this instance in
		/// TableDefinition, not the query alias SecondaryXmlType that supplies args[0].
		/// </summary>
		object TableDefinitionComponents.ITCFunction.GetValue(TableDefinitionComponents tdc, object[] args, out bool saveMe)
		{
			saveMe = true;
			if (tdc.Name == "SecondaryXMLType")
			{
				object arg = args[0];
				// A NULL secondary type gives null, as in rows for indexes that have no XML index
				// entry in the left join.
				if (arg == null || arg == DBNull.Value)
				{
					return null;
				}
				if (arg is string)
				{
					// TrimEnd with an empty array strips trailing white space, so a padded value
					// such as "X " becomes "X".
					return ((string)arg).TrimEnd(new char[0]);
				}
				// A numeric value is taken as a character code and returned as a one-character
				// string; for example 65 becomes "A".
				if (arg is byte || arg is short || arg is int || arg is long)
				{
					return ((char)Convert.ToInt32(arg)).ToString();
				}
			}
			return null;
		}
		TableDefinition ISCSimplePopulator.TableDefinition
		{
			get
			{
				// The definition is built on first use and cached, so every later read returns the
				// same instance and the version checks inside run once.
				if (this.m_Defn == null)
				{
					this.m_Defn = new TableDefinition();
					// One function instance serves all computed components, so its object and
					// column caches are shared among them; IsTable, IsView, ParentName and
					// SchemaName for the same id cost a single lookup query.
					SCIndexPopulator.__SCPTIFunction fn = new SCIndexPopulator.__SCPTIFunction(this.m_BackupViews);
					// Each plain component takes a name, a type, a length and the query alias it
					// copies from; fixed-size types pass a length of 0.
					this.m_Defn.Add(new TableDefinitionComponents("Clustered", DBTypes.TBool, 0, "Clustered"));
					this.m_Defn.Add(new TableDefinitionComponents("Xml", DBTypes.TBool, 0, "Xml"));
					this.m_Defn.Add(new TableDefinitionComponents("Columnstore", DBTypes.TBool, 0, "Columnstore"));
					this.m_Defn.Add(new TableDefinitionComponents("Hash", DBTypes.TBool, 0, "Hash"));
					this.m_Defn.Add(new TableDefinitionComponents("Unique", DBTypes.TBool, 0, "__Unique"));
					this.m_Defn.Add(new TableDefinitionComponents("Included", DBTypes.TBool, 0, "Included"));
					this.m_Defn.Add(new TableDefinitionComponents("UniqueConstraint", DBTypes.TBool, 0, "UniqueConstraint"));
					this.m_Defn.Add(new TableDefinitionComponents("Primary", DBTypes.TBool, 0, "__Primary"));
					this.m_Defn.Add(new TableDefinitionComponents("IgnoreDupKey", DBTypes.TBool, 0, "IgnoreDupKey"));
					this.m_Defn.Add(new TableDefinitionComponents("IsPadIndex", DBTypes.TBool, 0, "IsPadIndex"));
					// Components built with a string array are computed: the listed query columns
					// are passed as args, in the listed order, to the given function's GetValue.
					this.m_Defn.Add(new TableDefinitionComponents("IsTable", DBTypes.TBool, 0, new string[]
					{
						"id"
					}, fn));
					this.m_Defn.Add(new TableDefinitionComponents("IsView", DBTypes.TBool, 0, new string[]
					{
						"id"
					}, fn));
					this.m_Defn.Add(new TableDefinitionComponents("FullTextKey", DBTypes.TBool, 0, "FullTextKey"));
					this.m_Defn.Add(new TableDefinitionComponents("FileGroup", DBTypes.TVarchar, 128, "FileGroup"));
					this.m_Defn.Add(new TableDefinitionComponents("ParentName", DBTypes.TVarchar, 128, new string[]
					{
						"id"
					}, fn));
					this.m_Defn.Add(new TableDefinitionComponents("SchemaName", DBTypes.TVarchar, 128, new string[]
					{
						"id"
					}, fn));
					this.m_Defn.Add(new TableDefinitionComponents("IndexName", DBTypes.TVarchar, 128, "IndexName"));
					this.m_Defn.Add(new TableDefinitionComponents("FillFactor", DBTypes.TByte, 0, "FillFactor"));
					// The order id, icColID, IndexName, type is relied on by
					// __SCPTIFunction.GetValue, which reads these as args[0] to args[3].
					this.m_Defn.Add(new TableDefinitionComponents("ColumnName", DBTypes.TVarchar, 128, new string[]
					{
						"id",
						"icColID",
						"IndexName",
						"type"
					}, fn));
					this.m_Defn.Add(new TableDefinitionComponents("Descending", DBTypes.TBool, 0, "Descending"));
					this.m_Defn.Add(new TableDefinitionComponents("Statistics", DBTypes.TBool, 0, "Statistics"));
					this.m_Defn.Add(new TableDefinitionComponents("NoRecompute", DBTypes.TBool, 0, new string[]
					{
						"id",
						"icColID",
						"IndexName",
						"type"
					}, fn));
					this.m_Defn.Add(new TableDefinitionComponents("data_space_id", DBTypes.TInt, 0, "data_space_id"));
					this.m_Defn.Add(new TableDefinitionComponents("dataspacetype", DBTypes.TVarchar, 2, "dataspacetype"));
					this.m_Defn.Add(new TableDefinitionComponents("indexid", DBTypes.TInt, 0, "indexid"));
					this.m_Defn.Add(new TableDefinitionComponents("UsingIndex", DBTypes.TBool, 0, "UsingIndex"));
					this.m_Defn.Add(new TableDefinitionComponents("UsingIndexName", DBTypes.TVarchar, 128, "UsingIndexName"));
					// Computed by this class's own GetValue from the SecondaryXmlType alias.
					this.m_Defn.Add(new TableDefinitionComponents("SecondaryXMLType", DBTypes.TVarchar, 128, new string[]
					{
						"SecondaryXmlType"
					}, this));
					this.m_Defn.Add(new TableDefinitionComponents("key_ordinal", DBTypes.TByte, 0, "key_ordinal"));
					this.m_Defn.Add(new TableDefinitionComponents("partition_ordinal", DBTypes.TByte, 0, "partition_ordinal"));
					this.m_Defn.Add(new TableDefinitionComponents("allow_row_locks", DBTypes.TBool, 0, "allow_row_locks"));
					this.m_Defn.Add(new TableDefinitionComponents("allow_page_locks", DBTypes.TBool, 0, "allow_page_locks"));
					this.m_Defn.Add(new TableDefinitionComponents("is_disabled", DBTypes.TBool, 0, "is_disabled"));
					this.m_Defn.Add(new TableDefinitionComponents("is_system_named", DBTypes.TBool, 0, "is_system_named"));
					// These version checks mirror the ones in Sql, so every listed source column
					// exists in the query for that backup.
					if ((int)this.m_BackupViews.MajorVersion >= 10)
					{
						this.m_Defn.Add(new TableDefinitionComponents("filter_definition", DBTypes.TVarchar, 4000, "filter_definition"));
						this.m_Defn.Add(new TableDefinitionComponents("spatial_index_type", DBTypes.TInt, 0, "spatial_index_type"));
						this.m_Defn.Add(new TableDefinitionComponents("tessellation_scheme", DBTypes.TVarchar, 128, "tessellation_scheme"));
						this.m_Defn.Add(new TableDefinitionComponents("bounding_box_xmin", DBTypes.TDouble, 0, "bounding_box_xmin"));
						this.m_Defn.Add(new TableDefinitionComponents("bounding_box_ymin", DBTypes.TDouble, 0, "bounding_box_ymin"));
						this.m_Defn.Add(new TableDefinitionComponents("bounding_box_xmax", DBTypes.TDouble, 0, "bounding_box_xmax"));
						this.m_Defn.Add(new TableDefinitionComponents("bounding_box_ymax", DBTypes.TDouble, 0, "bounding_box_ymax"));
						this.m_Defn.Add(new TableDefinitionComponents("level_1_grid", DBTypes.TShort, 0, "level_1_grid"));
						this.m_Defn.Add(new TableDefinitionComponents("level_2_grid", DBTypes.TShort, 0, "level_2_grid"));
						this.m_Defn.Add(new TableDefinitionComponents("level_3_grid", DBTypes.TShort, 0, "level_3_grid"));
						this.m_Defn.Add(new TableDefinitionComponents("level_4_grid", DBTypes.TShort, 0, "level_4_grid"));
						this.m_Defn.Add(new TableDefinitionComponents("cells_per_object", DBTypes.TInt, 0, "cells_per_object"));
						this.m_Defn.Add(new TableDefinitionComponents("data_compression", DBTypes.TByte, 0, "data_compression"));
						this.m_Defn.Add(new TableDefinitionComponents("data_compression_partition_number", DBTypes.TInt, 0, "data_compression_partition_number"));
						this.m_Defn.Add(new TableDefinitionComponents("ObjectID", DBTypes.TInt, 0, "ObjectID"));
					}
					if ((int)this.m_BackupViews.MajorVersion >= 11)
					{
						this.m_Defn.Add(new TableDefinitionComponents("property_list_id", DBTypes.TInt, 0, "property_list_id"));
					}
					if ((int)this.m_BackupViews.MajorVersion >= 12)
					{
						this.m_Defn.Add(new TableDefinitionComponents("IsIncremental", DBTypes.TBool, 0, "IsIncremental"));
						this.m_Defn.Add(new TableDefinitionComponents("BucketCount", DBTypes.TInt, 0, "BucketCount"));
					}
				}
				return this.m_Defn;
			}
		}
		/// <summary>
		/// Computes the object-level and column-level values that the index query does not return.
		/// It issues one query per uncached object id or column key against the backup views, and
		/// keeps the answers in two dictionaries for its lifetime, so repeated rows for the same
		/// index column do not query again.
		/// </summary>
		internal sealed class __SCPTIFunction : TableDefinitionComponents.ITCFunction
		{
			/// <summary>
			/// Cached result of a column lookup: the column name and the statistics no_recompute
			/// value.
			/// </summary>
			internal struct __ColumnInfo
			{
				internal object m_ColumnName;
				internal object m_NoRecompute;
			}
			/// <summary>
			/// Cached result of an object lookup. m_Save records whether the object's rows are
			/// kept, and is handed back as saveMe on later cache hits.
			/// </summary>
			internal struct __ObjectInfo
			{
				internal object m_ParentName;
				internal object m_SchemaName;
				internal object m_IsTable;
				internal object m_IsView;
				internal bool m_Save;
			}
			private readonly BackupViews m_BackupViews;
			private readonly Dictionary<int, SCIndexPopulator.__SCPTIFunction.__ObjectInfo> m_DictOI;
			private readonly Dictionary<string, SCIndexPopulator.__SCPTIFunction.__ColumnInfo> m_DictCI;
			internal __SCPTIFunction(BackupViews backupViews)
			{
				this.m_BackupViews = backupViews;
				this.m_DictOI = new Dictionary<int, SCIndexPopulator.__SCPTIFunction.__ObjectInfo>(10);
				this.m_DictCI = new Dictionary<string, SCIndexPopulator.__SCPTIFunction.__ColumnInfo>(10);
			}
			/// <summary>
			/// Returns the column name and no-recompute flag for one index row, querying only on a
			/// cache miss. columnID is -1 when the row has no index column, and indexName is null
			/// when the index has no name.
			/// </summary>
			private SCIndexPopulator.__SCPTIFunction.__ColumnInfo GetColumnInfo(int objectID, int columnID, byte indexType, string indexName)
			{
				// The object id fills the low 32 bits and the column id the high 32 bits. For
				// object 5 and column 2 the key is 8589934597, and with index name IX and type 2
				// the cache key is "8589934597:IX:2". Adding the name and type keeps the same
				// column in different indexes apart.
				long key = (long)objectID;
				key |= (long)columnID << 32;
				string compoundKey = key + ":" + indexName + ":" + indexType;
				SCIndexPopulator.__SCPTIFunction.__ColumnInfo columnInfo;
				if (this.m_DictCI.TryGetValue(compoundKey, out columnInfo))
				{
					return columnInfo;
				}
				// A column id of -1 stands for a NULL icColID, so no column query runs and the
				// name stays null.
				if (columnID != -1)
				{
					BackupView columnsView = this.m_BackupViews.GetView(42);
					IDbCommand cmd = this.m_BackupViews.GetCommand();
					cmd.CommandTimeout = 60000;
					cmd.CommandText = string.Concat(new object[]
					{
						"SELECT\r\n                                c.name AS ColumnName\r\n                           FROM ",
						columnsView.ViewName,
						" AS c \r\n                           WHERE c.object_id=",
						objectID,
						" AND c.column_id=",
						columnID
					});
					DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
					// Only the first row is read; when no row comes back the name is null.
					columnInfo.m_ColumnName = (rs.Read() ? rs["ColumnName"] : null);
					rs.Close();
				}
				else
				{
					columnInfo.m_ColumnName = null;
				}
				// Without an index name there is nothing to match in the statistics view, so
				// NoRecompute defaults to false.
				if (indexName != null)
				{
					BackupView statsView = this.m_BackupViews.GetView(67);
					IDbCommand cmd2 = this.m_BackupViews.GetCommand();
					cmd2.CommandTimeout = 60000;
					DatabaseHelperResultSet rs2;
					switch (indexType)
					{
					// Type 3 matches statistics by name alone, not by object id, so any statistics
					// entry with that name supplies the value.
					case 3:
						cmd2.CommandText = "SELECT \r\n                                            s.no_recompute AS NoRecompute\r\n                                        FROM " + statsView.ViewName + " AS s \r\n                                        WHERE s.name='" + Utils.ReplaceUnsafeCharacters(indexName) + "'";
						break;
					// Type 4 finds the objects whose parent is this object and joins their
					// statistics by object id, with no name filter.
					case 4:
					{
						BackupView stats2View = this.m_BackupViews.GetView(14);
						cmd2.CommandText = string.Concat(new object[]
						{
							"SELECT \r\n                                            nrp.no_recompute AS NoRecompute\r\n                                        FROM ",
							stats2View.ViewName,
							" AS nro\r\n                                        JOIN ",
							statsView.ViewName,
							" AS nrp ON nro.object_id = nrp.object_id\r\n                                        WHERE nro.parent_object_id=",
							objectID
						});
						break;
					}
					// Every other type matches statistics by both object id and name.
					default:
						cmd2.CommandText = string.Concat(new object[]
						{
							"SELECT \r\n                                            s.no_recompute AS NoRecompute\r\n                                        FROM ",
							statsView.ViewName,
							" AS s \r\n                                        WHERE s.object_id=",
							objectID,
							" AND s.name='",
							Utils.ReplaceUnsafeCharacters(indexName),
							"'"
						});
						break;
					}
					rs2 = DatabaseHelperResultSetDataReader.NewInstance(cmd2, cmd2.ExecuteReader());
					// The first matching row supplies the value; when none matches, the flag is
					// false.
					if (rs2.Read())
					{
						columnInfo.m_NoRecompute = rs2["NoRecompute"];
					}
					else
					{
						columnInfo.m_NoRecompute = false;
					}
					rs2.Close();
				}
				else
				{
					columnInfo.m_NoRecompute = false;
				}
				// Add follows the failed TryGetValue above for the same key, so the key is not yet
				// present.
				this.m_DictCI.Add(compoundKey, columnInfo);
				return columnInfo;
			}
			/// <summary>
			/// Looks up an object's name, schema name and type once per id and caches the result,
			/// including negative results, so an unsupported or missing object is not queried
			/// again. On a cache hit, saveMe is set from the cached m_Save.
			/// </summary>
			private SCIndexPopulator.__SCPTIFunction.__ObjectInfo GetObjectInfo(int objectID, out bool saveMe)
			{
				SCIndexPopulator.__SCPTIFunction.__ObjectInfo objectInfo;
				if (this.m_DictOI.TryGetValue(objectID, out objectInfo))
				{
					saveMe = objectInfo.m_Save;
					return objectInfo;
				}
				BackupView objectsView = this.m_BackupViews.GetView(14);
				BackupView schemasView = this.m_BackupViews.GetView(7);
				IDbCommand cmd = this.m_BackupViews.GetCommand();
				cmd.CommandTimeout = 60000;
				// The schemas join is a LEFT JOIN, so SchemaName is null when the schema entry is
				// absent.
				cmd.CommandText = string.Concat(new object[]
				{
					"SELECT\r\n                                        o.name AS ParentName,\r\n                                        os.name AS SchemaName,\r\n                                        o.type AS type\r\n                                    FROM ",
					objectsView.ViewName,
					" AS o \r\n                                    LEFT JOIN ",
					schemasView.ViewName,
					" AS os ON o.schema_id=os.schema_id \r\n                                    WHERE o.object_id=",
					objectID
				});
				DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
				// Starts as saved; the type switch or a missing row clears it.
				objectInfo.m_Save = (saveMe = true);
				if (rs.Read())
				{
					// A NULL type reads as the default " ", which trims to an empty string and
					// falls to the default case. Trimming also turns a padded code such as "U "
					// into "U".
					string strType = DatabaseHelperResultSet.GetString(rs, "type", false, " ").TrimEnd(new char[0]);
					switch (strType)
					{
					case "U":
						objectInfo.m_IsTable = true;
						objectInfo.m_IsView = false;
						break;
					case "V":
						objectInfo.m_IsTable = false;
						objectInfo.m_IsView = true;
						break;
					// TF and TT objects are kept but flagged as neither table nor view.
					case "TF":
					case "TT":
						objectInfo.m_IsTable = false;
						objectInfo.m_IsView = false;
						break;
					// Any other object type is cached as not saved, and its names are not read.
					default:
						saveMe = (objectInfo.m_Save = false);
						break;
					}
					if (saveMe)
					{
						objectInfo.m_ParentName = rs["ParentName"];
						objectInfo.m_SchemaName = rs["SchemaName"];
					}
				}
				else
				{
					saveMe = (objectInfo.m_Save = false);
				}
				rs.Close();
				this.m_DictOI.Add(objectID, objectInfo);
				return objectInfo;
			}
			/// <summary>
			/// Dispatches on the component name. Object-level names go through GetObjectInfo with
			/// args[0] as the object id, and column-level names go through GetColumnInfo. saveMe
			/// carries the object's save flag back to the caller, and null is returned when it is
			/// false.
			/// </summary>
			object TableDefinitionComponents.ITCFunction.GetValue(TableDefinitionComponents tdc, object[] args, out bool saveMe)
			{
				saveMe = true;
				string name = tdc.Name;
				if (name == "ParentName" || name == "SchemaName" || name == "IsTable" || name == "IsView")
				{
					SCIndexPopulator.__SCPTIFunction.__ObjectInfo objectInfo = this.GetObjectInfo((int)args[0], out saveMe);
					if (!saveMe)
					{
						return null;
					}
					if (tdc.Name == "ParentName")
					{
						return objectInfo.m_ParentName;
					}
					if (tdc.Name == "SchemaName")
					{
						return objectInfo.m_SchemaName;
					}
					if (tdc.Name == "IsTable")
					{
						return objectInfo.m_IsTable;
					}
					if (tdc.Name == "IsView")
					{
						return objectInfo.m_IsView;
					}
				}
				else if (name == "ColumnName" || name == "NoRecompute")
				{
					// The object lookup runs first only for its save flag, so no column or
					// statistics query is issued for rows of objects that are not saved.
					this.GetObjectInfo((int)args[0], out saveMe);
					if (!saveMe)
					{
						return null;
					}
					// The arguments follow the order declared in TableDefinition: args[0] id,
					// args[1] icColID, args[2] IndexName, args[3] type. For a row with id 5,
					// icColID NULL, name IX and type 2, the call becomes GetColumnInfo(5, -1, 2,
					// "IX"), which returns a null name but still runs the statistics query.
					string indexName = (args[2] == DBNull.Value) ? null : ((string)args[2]);
					int columnID = (args[1] == DBNull.Value) ? -1 : ((int)args[1]);
					SCIndexPopulator.__SCPTIFunction.__ColumnInfo columnInfo = this.GetColumnInfo((int)args[0], columnID, (byte)args[3], indexName);
					if (tdc.Name == "ColumnName")
					{
						return columnInfo.m_ColumnName;
					}
					if (tdc.Name == "NoRecompute")
					{
						return columnInfo.m_NoRecompute;
					}
				}
				return null;
			}
		}
	}
}
