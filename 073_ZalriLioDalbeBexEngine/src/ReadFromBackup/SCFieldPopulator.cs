/*
 * Reads column metadata from a backup's catalog views and defines how each result row becomes a
 * field of the output table. The Sql property builds one query that joins the column view to
 * types, schemas, defaults, identity data and XML collections, ordered by object and column id.
 * The TableDefinition property lists the output fields. Most fields copy a query column directly;
 * the rest are computed per row from the ids that row supplies, by one shared __SCFTCFunction
 * instance or, for collation, by SCCollationResolver. __SCFTCFunction runs small follow-up queries
 * for each table, default, rule, full-text column or computed column and caches every answer, so a
 * repeated id costs one query.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using System.Data.OleDb;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	/// <summary>
	/// Implements ISCSimplePopulator for table columns. Both members read the same BackupViews,
	/// whose MajorVersion decides whether the three extra column flags appear in both the query and
	/// the definition.
	/// </summary>
	internal sealed class SCFieldPopulator: ISCSimplePopulator
	{
		/// <summary>
		/// Built on the first read of TableDefinition and reused afterwards, so the __SCFTCFunction
		/// inside it, and its caches, live as long as this populator.
		/// </summary>
		private TableDefinition m_Defn = null;
		private BackupViews m_BackupViews;

		internal SCFieldPopulator(BackupViews backupViews)
		{
			m_BackupViews = backupViews;
		}
		#region ISCSimplePopulator Members

		string ISCSimplePopulator.Sql 
		{
			get 
			{
				// Each GetView call yields a BackupView whose ViewName is spliced into the query
				// text, so the query reads whatever view names BackupViews assigns.
				BackupView dategenerated = m_BackupViews.GetView(BackupViewDefinitions.DATE_GENERATED);
				BackupView defaultview = m_BackupViews.GetView(BackupViewDefinitions.DEFAULT);
				BackupView syscolumns = m_BackupViews.GetView(BackupViewDefinitions.SYSCOLUMNS);
				BackupView systypes = m_BackupViews.GetView(BackupViewDefinitions.SYSTYPES);
				BackupView xmlsyscolls = m_BackupViews.GetView(BackupViewDefinitions.XML_SYS_SCHEMA_COLLECTION);
				m_BackupViews.GetView(BackupViewDefinitions.FULLTEXT_INDEX_COLUMNS);
				m_BackupViews.GetView(BackupViewDefinitions.SYS_OBJECTS);
				BackupView schemas = m_BackupViews.GetView(BackupViewDefinitions.SYS_SCHEMAS);
				m_BackupViews.GetView(BackupViewDefinitions.COMPUTED_COLUMNS);
				
				// Length halves max_length only for nchar and nvarchar, because max_length counts
				// bytes and those types use two bytes per character: nvarchar(50) reports 100 and
				// becomes 50. The >=0 test keeps the max marker -1 as -1. NotForReplication falls
				// back to 0 when the identity join found no row. is_system_named is 0 both for
				// user-named defaults and for columns with no default. DefaultTextID and defaultid
				// carry the same value because the definition both copies it and feeds it to the
				// default lookups.
				string strSQLSELECT = "SELECT \r\n                        c.object_id AS id,\r\n                        c.name AS ColumnName, \r\n                        c.column_id AS ColumnID, \r\n                        c.precision AS Precision,\r\n                        types.name AS TypeName,\r\n                        basetypes.name AS BaseTypeName,\r\n                        st.name AS TypeSchemaName,\r\n                        (CASE WHEN c.max_length>=0 AND types.name IN ('nchar', 'nvarchar') THEN c.max_length/2 ELSE c.max_length END) AS Length,\r\n                        c.scale AS Scale,\r\n                        c.is_identity AS Identity,\r\n                        c.is_computed AS IsComputed,\r\n                        (case WHEN ic.is_not_for_replication IS NULL THEN 0 ELSE ic.is_not_for_replication END) AS NotForReplication,\r\n                        ic.seed_value AS IdentitySeed,\r\n                        ic.last_value AS IdentityCurrent,\r\n                        ic.increment_value AS IdentityIncrement,\r\n                        c.is_nullable AS AllowNulls,\r\n                        c.default_object_id AS DefaultTextID,\r\n                        c.default_object_id AS defaultid,\r\n                        c.rule_object_id AS ruleobjectid,\r\n                        c.is_rowguidcol AS IsRowGuidCol,\r\n                        c.collation_id AS collation_id,\r\n                        c.is_xml_document AS XMLDocument,\r\n                        (CASE WHEN dc.is_system_named = 1 THEN 1 ELSE 0 END) As is_system_named,\r\n                        xscs.name AS XMLCollection,\r\n                        xsc.name AS XMLCollectionSchemaName ";
	
				// The filestream, sparse and column-set flags are selected only for major version
				// 10 or higher. The same test in TableDefinition adds the matching fields, so the
				// two checks must change together.
				if ((int)m_BackupViews.MajorVersion >= 10)
				{
					strSQLSELECT += ",\r\n                                c.is_filestream AS Filestream,\r\n                                c.is_sparse AS Sparse,\r\n                                c.is_column_set AS ColumnSet ";
				}

				// The basetypes join keeps only type rows whose system_type_id equals
				// user_type_id, which are the built-in types. For an alias type, TypeName is
				// therefore the alias and BaseTypeName the underlying system type. Every join is
				// LEFT, so a column still appears when its type, schema, default or identity row
				// is absent. The ORDER BY groups rows by table, with columns in column_id order.
				string strSQLFROM = " \r\n                     FROM " + syscolumns.ViewName + " c \r\n                     LEFT JOIN " + defaultview.ViewName + " AS dc ON c.default_object_id = dc.object_id\r\n                     LEFT JOIN " + systypes.ViewName + " AS basetypes ON c.system_type_id=basetypes.system_type_id AND basetypes.system_type_id=basetypes.user_type_id\r\n                     LEFT JOIN " + systypes.ViewName + " AS types ON c.user_type_id=types.user_type_id\r\n                     LEFT JOIN " + schemas.ViewName + " AS st ON st.schema_id=types.schema_id\r\n                     LEFT JOIN " + dategenerated.ViewName + " AS ic ON ic.object_id=c.object_id AND ic.column_id=c.column_id\r\n                     LEFT JOIN " + xmlsyscolls.ViewName + " AS xscs ON xscs.xml_collection_id=c.xml_collection_id\r\n                     LEFT JOIN " + schemas.ViewName + " AS xsc ON xsc.schema_id=xscs.schema_id\r\n                     ORDER BY c.object_id, c.column_id";

				return strSQLSELECT + strSQLFROM;
			}
		}

		TableDefinition ISCSimplePopulator.TableDefinition 
		{ 
			get 
			{
				// Built only once; later reads return the same instance, including its single
				// __SCFTCFunction, so cached lookups are shared across all rows.
				if (m_Defn == null)
				{
					// Every computed field except Collation uses this one instance. Its GetValue
					// picks a lookup by comparing the field name, so each name given here must
					// match a string tested there.
					__SCFTCFunction tcfTables = new __SCFTCFunction(m_BackupViews);

					m_Defn = new TableDefinition();
					// The array names the query columns this field depends on; GetValue treats
					// args[0] for the table fields as the object id, which is the "id" listed
					// here.
					m_Defn.Add(new TableDefinitionComponents("TableName",  DBTypes.TVarchar,  128, new string[]{"id"}, tcfTables));
					m_Defn.Add(new TableDefinitionComponents("SchemaName",  DBTypes.TVarchar,  128, new string[]{"id"}, tcfTables));
					m_Defn.Add(new TableDefinitionComponents("ColumnName",    DBTypes.TVarchar,  128, "ColumnName"));
					m_Defn.Add(new TableDefinitionComponents("ColumnID",     DBTypes.TInt,  0, "ColumnID"));
					m_Defn.Add(new TableDefinitionComponents("Precision", DBTypes.TInt,  0, "Precision"));
					m_Defn.Add(new TableDefinitionComponents("TypeName",      DBTypes.TVarchar,  128, "TypeName"));
					m_Defn.Add(new TableDefinitionComponents("BaseTypeName",  DBTypes.TVarchar,  128, "BaseTypeName"));
					m_Defn.Add(new TableDefinitionComponents("TypeSchemaName",  DBTypes.TVarchar,  128, "TypeSchemaName"));
					m_Defn.Add(new TableDefinitionComponents("Length",  DBTypes.TInt,  0, "Length"));
					m_Defn.Add(new TableDefinitionComponents("Scale",  DBTypes.TInt,  0, "Scale"));
					m_Defn.Add(new TableDefinitionComponents("Identity",  DBTypes.TBool,  0, "Identity"));
					m_Defn.Add(new TableDefinitionComponents("IsComputed",  DBTypes.TBool,  0, "IsComputed"));
					m_Defn.Add(new TableDefinitionComponents("NotForReplication",  DBTypes.TBool,  0, "NotForReplication"));
					m_Defn.Add(new TableDefinitionComponents("IdentitySeed",  DBTypes.TInt, 0, "IdentitySeed"));
					m_Defn.Add(new TableDefinitionComponents("IdentityCurrent",  DBTypes.TInt, 0, "IdentityCurrent"));
					m_Defn.Add(new TableDefinitionComponents("IdentityIncrement",  DBTypes.TInt, 0, "IdentityIncrement"));
					m_Defn.Add(new TableDefinitionComponents("AllowNulls",  DBTypes.TBool, 0, "AllowNulls"));
					m_Defn.Add(new TableDefinitionComponents("DefaultTextID",  DBTypes.TInt, 0, "DefaultTextID"));
					// DefaultName, DefaultSchemaName and IsBoundDefault take defaultid. A null,
					// DBNull or zero id gives null names and an IsBoundDefault of 0 without
					// running any query.
					m_Defn.Add(new TableDefinitionComponents("DefaultName",  DBTypes.TVarchar, 128, new string[]{"defaultid"}, tcfTables));
					m_Defn.Add(new TableDefinitionComponents("defaultid",  DBTypes.TInt, 0, "defaultid"));
					m_Defn.Add(new TableDefinitionComponents("DefaultSchemaName",  DBTypes.TVarchar, 128, new string[]{"defaultid"}, tcfTables));
					m_Defn.Add(new TableDefinitionComponents("IsBoundDefault",  DBTypes.TBool,  0, new string[]{"defaultid"}, tcfTables));
					m_Defn.Add(new TableDefinitionComponents("RuleName",  DBTypes.TVarchar, 128, new string[]{"ruleobjectid"}, tcfTables));
					m_Defn.Add(new TableDefinitionComponents("RuleSchemaName",  DBTypes.TVarchar, 128, new string[]{"ruleobjectid"}, tcfTables));
					// The full-text and computed fields pass the object id and then the column id,
					// matching the (int)args[0] and (int)args[1] casts in GetValue.
					m_Defn.Add(new TableDefinitionComponents("FullTextIndexed",  DBTypes.TBool, 0, new string[]{"id", "ColumnID"}, tcfTables));
					m_Defn.Add(new TableDefinitionComponents("ComputedText",  DBTypes.TVarchar, 4000, new string[]{"id", "ColumnID"}, tcfTables));
					m_Defn.Add(new TableDefinitionComponents("IsRowGuidCol",  DBTypes.TBool,  0, "IsRowGuidCol"));
					// Collation is resolved from collation_id by its own SCCollationResolver
					// rather than by the shared function.
					m_Defn.Add(new TableDefinitionComponents("Collation",  DBTypes.TVarchar, 128, new string[]{"collation_id"}, new SCCollationResolver("Collation", m_BackupViews)));
					m_Defn.Add(new TableDefinitionComponents("FullTextLanguage",  DBTypes.TInt, 0, new string[]{"id", "ColumnID"}, tcfTables));
					m_Defn.Add(new TableDefinitionComponents("FullTextTypeColumn",  DBTypes.TVarchar, 128, new string[]{"id", "ColumnID"}, tcfTables));
					m_Defn.Add(new TableDefinitionComponents("XMLDocument",  DBTypes.TBool,  0, "XMLDocument"));
					m_Defn.Add(new TableDefinitionComponents("is_system_named",  DBTypes.TBool,  0, "is_system_named"));
					m_Defn.Add(new TableDefinitionComponents("XMLCollection",  DBTypes.TVarchar,  128, "XMLCollection"));
					m_Defn.Add(new TableDefinitionComponents("XMLCollectionSchemaName",  DBTypes.TVarchar,  128, "XMLCollectionSchemaName"));
					// Holds up to three characters and carries the raw, possibly padded object
					// type cached by GetTableInfo.
					m_Defn.Add(new TableDefinitionComponents("type",  DBTypes.TVarchar,  3, new string[]{"id"}, tcfTables));
					m_Defn.Add(new TableDefinitionComponents("IsPersisted",  DBTypes.TBool,  0, new string[]{"id", "ColumnID"}, tcfTables));

					if ((int)m_BackupViews.MajorVersion >= 10)
					{
						m_Defn.Add(new TableDefinitionComponents("Filestream",  DBTypes.TBool,  0, "Filestream"));
						m_Defn.Add(new TableDefinitionComponents("Sparse",  DBTypes.TBool,  0, "Sparse"));
						m_Defn.Add(new TableDefinitionComponents("ColumnSet",  DBTypes.TBool,  0, "ColumnSet"));
					}
				}

				return m_Defn;
			}
		}

		#endregion

		/// <summary>
		/// Computes the per-row fields that the main query does not select. Each request is
		/// answered from a dictionary keyed by the id it concerns, and the backup views are queried
		/// only on a miss. Entries are only ever added, so the caches grow with the number of
		/// distinct objects and columns seen.
		/// </summary>
		internal sealed class __SCFTCFunction: TableDefinitionComponents.ITCFunction
		{
			private BackupViews m_BackupViews;
			private Dictionary<int, __DefaultInfo> m_DictDefaults;
			private Dictionary<int, __RuleInfo> m_DictRules;
			/// <summary>
			/// Keyed by object id and column id packed into one long, as built in
			/// GetComputedColumnsInfo and GetFullTextInfo.
			/// </summary>
			private Dictionary<long, __FullTextInfo> m_DictFTI;
			private Dictionary<long, __ComputedColumnsInfo> m_DictCCI;
			/// <summary>
			/// Stores the wanted flag alongside the names, so objects of other types are cached too
			/// and never queried twice.
			/// </summary>
			private Dictionary<int, __TableInfo> m_DictTI;

			internal struct __ComputedColumnsInfo
			{
				internal object m_ComputedText;
				internal object m_IsPersisted;
			}

			internal struct __DefaultInfo
			{
				internal object m_DefaultName;
				internal object m_DefaultSchemaName;
				internal object m_IsBoundDefault;
			}
			internal struct __FullTextInfo
			{
				internal object m_FullTextIndexed;
				internal object m_FullTextLanguage;
				internal object m_FullTextTypeColumn;
			}

			internal struct __RuleInfo
			{
				internal object m_RuleName;
				internal object m_RuleSchemaName;
			}

			internal struct __TableInfo
			{
				internal object m_TableName;
				internal object m_SchemaName;
				internal object m_Type;
				/// <summary>
				/// False when the object has no row or its type is not one of the accepted codes;
				/// the name fields then stay null.
				/// </summary>
				internal bool m_SaveMe;
			}

		
			internal __SCFTCFunction(BackupViews backupViews)
			{
				m_BackupViews = backupViews;
				m_DictDefaults = new Dictionary<int, __DefaultInfo>(10);
				m_DictRules = new Dictionary<int, __RuleInfo>(10);
				m_DictFTI = new Dictionary<long, __FullTextInfo>(10);
				m_DictCCI = new Dictionary<long, __ComputedColumnsInfo>(10);
				m_DictTI = new Dictionary<int, __TableInfo>(10);
			}

			/// <summary>
			/// Returns the name, schema and raw type of one object, and reports through saveMe
			/// whether its type is U, FT, TF, IF or TT. A miss runs one query and adds the result
			/// to m_DictTI whether or not the object is wanted.
			/// </summary>
			private __TableInfo GetTableInfo(int objectID, out bool saveMe)
			{
				__TableInfo ti;
				if (m_DictTI.TryGetValue(objectID, out ti))
				{
					saveMe = ti.m_SaveMe;
					return ti;
				}

				BackupView objects = m_BackupViews.GetView(BackupViewDefinitions.SYS_OBJECTS);
				BackupView schemas = m_BackupViews.GetView(BackupViewDefinitions.SYS_SCHEMAS);

				IDbCommand cmd = m_BackupViews.GetCommand();
				// CommandTimeout is in seconds, so each lookup may wait up to 60000 seconds.
				cmd.CommandTimeout = 60000;
				cmd.CommandText = 
					@"SELECT
                                        t.name AS TableName,
                                        sc.name AS SchemaName,
                                        t.type AS type
                                    FROM " + objects.ViewName + @" AS t 
                                    LEFT JOIN " + schemas.ViewName + @" AS sc ON t.schema_id=sc.schema_id 
                                    WHERE t.object_id=" + objectID;


				DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());

				// Starts as wanted until the checks below say otherwise; every change is written
				// to both the out parameter and the struct that gets cached.
				saveMe = ti.m_SaveMe = true;
				if (rs.Read())
				{
					// The value of type may come back padded.
					// Just deal with it being such
					String x = DatabaseHelperResultSet.GetString(rs, "type", false, " ").TrimEnd(null);
					// The trimmed copy is used only for this test; the value stored below is the
					// raw column value.
					if ((x!="U") && (x!="FT") && (x!="TF") && (x!="IF")  && (x!="TT"))
					{
						saveMe = ti.m_SaveMe = false;
					}
					if (saveMe)
					{
						ti.m_Type = rs["type"];
						ti.m_TableName = rs["TableName"];
						ti.m_SchemaName = rs["SchemaName"];
					}
				}
				else
				{
					// An object id with no row is treated as unwanted rather than raising an
					// error.
					saveMe = ti.m_SaveMe = false;
				}
				rs.Close();

				// By storing the value of saveMe in the dictionary, we
				// avoid rechecking whether the object's columns are wanted.
				m_DictTI.Add(objectID, ti);
				return ti;
			}

			/// <summary>
			/// Gets the definition text and persisted flag of one column. When the column has no
			/// computed-column row, the text defaults to null and the flag to false.
			/// </summary>
			private __ComputedColumnsInfo GetComputedColumnsInfo(int objectID, int columnID)
			{
				__ComputedColumnsInfo cci;
				long key = objectID;
				// The column id fills the upper 32 bits and the object id the lower: object 5,
				// column 3 gives 3 * 4294967296 + 5 = 12884901893.
				key |= ((long)columnID) << 32;
				if (m_DictCCI.TryGetValue(key, out cci))
				{
					return cci;
				}

				BackupView computedCols = m_BackupViews.GetView(BackupViewDefinitions.COMPUTED_COLUMNS);

				IDbCommand cmd = m_BackupViews.GetCommand();
				cmd.CommandTimeout = 60000;
				cmd.CommandText = 
					@"SELECT
                                        cc.definition AS ComputedText,
                                        (case WHEN cc.is_persisted IS NULL THEN 0 ELSE cc.is_persisted END) AS IsPersisted 
                                    FROM " + computedCols.ViewName + @" AS cc 
                                    WHERE cc.object_id=" + objectID + " AND cc.column_id=" + columnID + @" 
                                    ";

				DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());

				if (rs.Read())
				{
					cci.m_IsPersisted = rs["IsPersisted"];
					cci.m_ComputedText = rs["ComputedText"];
				}
				else
				{
					cci.m_IsPersisted = false;
					// A non-computed column would not appear in the
					// computed_columns table.
					cci.m_ComputedText = null;
				}

				rs.Close();

				m_DictCCI.Add(key, cci);
				return cci;
			}

			/// <summary>
			/// Gets whether a column is full-text indexed, its language, and the name of its type
			/// column. Up to two queries run: one on the full-text index column view and, when a
			/// type column id is present, one on the column view to turn that id into a name.
			/// </summary>
			private __FullTextInfo GetFullTextInfo(int objectID, int columnID)
			{
				__FullTextInfo fti;
				long key = objectID;
				key |= ((long) columnID) << 32;
				if (m_DictFTI.TryGetValue(key, out fti))
				{
					return fti;
				}

				BackupView syscolumns = m_BackupViews.GetView(BackupViewDefinitions.SYSCOLUMNS);
				BackupView fulltext_index_columns = m_BackupViews.GetView(BackupViewDefinitions.FULLTEXT_INDEX_COLUMNS);

				IDbCommand cmd = m_BackupViews.GetCommand();
				cmd.CommandTimeout = 60000;
				cmd.CommandText = 
					@"SELECT
                                        fi.language_id AS FullTextLanguage,
                                        fi.type_column_id AS TypeColumnID
                                    FROM " + fulltext_index_columns.ViewName + @" fi
                                    WHERE fi.object_id=" + objectID + " AND fi.column_id=" + columnID;

				DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
				
				if (rs.Read())
				{
					fti.m_FullTextLanguage = rs["FullTextLanguage"];
					// Indexed is true exactly when a language value came back, so a row with a
					// null language counts as not indexed.
					fti.m_FullTextIndexed = ((fti.m_FullTextLanguage != null) && (fti.m_FullTextLanguage != System.DBNull.Value));
					
					if (rs["TypeColumnID"] != System.DBNull.Value)
					{
						Object oTCID = rs["TypeColumnID"];

						// The type column id may come back as ASCII text; convert it back to an int.
						if (oTCID.GetType() == typeof(byte[]))
						{
							try
							{
								oTCID = System.Convert.ToInt32(new System.Text.ASCIIEncoding().GetString((byte[]) oTCID));
							}
							catch (Exception)
							{
								// When the bytes do not parse, the id becomes null and the
								// follow-up query filters with "is NULL" instead of "=". Bytes
								// reading "12" instead give 12 and the filter "fisc.column_id =
								// 12".
								oTCID = null;
							}
						}
						// Looks up the type column's name within the same object, matched by
						// column_id.
						IDbCommand cmd2 = m_BackupViews.GetCommand();
						cmd2.CommandTimeout = 60000;
						cmd2.CommandText = 
							@"SELECT 
                                                fisc.name AS FullTextTypeColumn 
                                            FROM " + syscolumns.ViewName + @" fisc 
                                            WHERE fisc.object_id = " + objectID + " AND fisc.column_id " + 
							(oTCID == null? " is NULL" : " = " + oTCID);

						DatabaseHelperResultSet rs2 = DatabaseHelperResultSetDataReader.NewInstance(cmd2, cmd2.ExecuteReader());

						if (rs2.Read())
						{
							fti.m_FullTextTypeColumn = rs2["FullTextTypeColumn"];
						}
						else
						{
							fti.m_FullTextTypeColumn = null;
						}
						rs2.Close();

					}
					else
					{
						fti.m_FullTextTypeColumn = null;
					}
				}
				else
				{
					// With no full-text row, the column is not indexed and has no language or type
					// column.
					fti.m_FullTextIndexed = false;
					fti.m_FullTextLanguage = fti.m_FullTextTypeColumn = null;
				}
				rs.Close();

				m_DictFTI.Add(key, fti);
				return fti;
			}

			/// <summary>
			/// Gets the name and schema of a rule object by id; both are null when the id has no
			/// object row. The result is cached per rule id.
			/// </summary>
			private __RuleInfo GetRuleInfo(int ruleID)
			{
				__RuleInfo ri;
				if (m_DictRules.TryGetValue(ruleID, out ri))
				{
					return ri;
				}

				BackupView objects = m_BackupViews.GetView(BackupViewDefinitions.SYS_OBJECTS);
				BackupView schemas = m_BackupViews.GetView(BackupViewDefinitions.SYS_SCHEMAS);

				IDbCommand cmd = m_BackupViews.GetCommand();
				cmd.CommandTimeout = 60000;
				cmd.CommandText = 
					@"SELECT
                                       rs.name AS RuleName, 
                                       rsc.name AS RuleSchemaName  
                                    FROM " + objects.ViewName + @" AS rs 
                                    LEFT JOIN " + schemas.ViewName + @" AS rsc ON rsc.schema_id=rs.schema_id 
                                    WHERE rs.object_id = "  + ruleID;
			
				DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
				if (rs.Read())
				{
					ri.m_RuleName = rs["RuleName"];
					ri.m_RuleSchemaName = rs["RuleSchemaName"];
				}
				else
				{
					ri.m_RuleName = ri.m_RuleSchemaName = null;
				}

				rs.Close();

				m_DictRules.Add(ruleID, ri);
				return ri;
			}

			/// <summary>
			/// Gets a default object's name, schema and IsBoundDefault flag. An id with no row
			/// yields null names and 0; the result is cached per default id.
			/// </summary>
			private __DefaultInfo GetDefaultInfo(int defaultID)
			{
				__DefaultInfo di;
				if (m_DictDefaults.TryGetValue(defaultID, out di))
				{
					return di;
				}

				BackupView objects = m_BackupViews.GetView(BackupViewDefinitions.SYS_OBJECTS);
				BackupView schemas = m_BackupViews.GetView(BackupViewDefinitions.SYS_SCHEMAS);

				IDbCommand cmd = m_BackupViews.GetCommand();
				cmd.CommandTimeout = 60000;
				// IsBoundDefault is 0 when parent_object_id is null; otherwise it tests whether
				// parent_object_id is 0, meaning a default object not owned by any table.
				cmd.CommandText = 
					@"SELECT
                                       ds.name AS DefaultName, 
                                       dsc.name AS DefaultSchemaName, 
                                       (case WHEN ds.parent_object_id IS NULL THEN 0 ELSE (ds.parent_object_id=0) END) AS IsBoundDefault 
                                    FROM " + objects.ViewName + @" AS ds 
                                    LEFT JOIN " + schemas.ViewName + @" AS dsc ON dsc.schema_id=ds.schema_id 
                                    WHERE ds.object_id = " + defaultID;
				DatabaseHelperResultSet rs = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
				if (rs.Read())
				{
					di.m_DefaultName = rs["DefaultName"];
					di.m_DefaultSchemaName = rs["DefaultSchemaName"];
					di.m_IsBoundDefault = rs["IsBoundDefault"];
				}
				else
				{
					di.m_IsBoundDefault = 0;
					di.m_DefaultName = di.m_DefaultSchemaName = null;
				}

				rs.Close();

				m_DictDefaults.Add(defaultID, di);
				return di;
			}

			#region ITCFunction Members

			/// <summary>
			/// Dispatches on tdc.Name to one of the cached lookups and returns the requested
			/// member; a name matched by no branch returns null. saveMe starts true and only the
			/// table lookup can clear it. When it is cleared, the table fields return null.
			/// </summary>
			object TableDefinitionComponents.ITCFunction.GetValue(TableDefinitionComponents tdc, object[] args, out bool saveMe)
			{
				saveMe = true;
				if ((tdc.Name == "TableName") || (tdc.Name == "SchemaName") || (tdc.Name == "type"))
				{
					__TableInfo ti = GetTableInfo((int) args[0], out saveMe);
					if (!saveMe)
					{
						return null;
					}
					if (tdc.Name == "TableName")
					{
						return ti.m_TableName;
					}
					else if (tdc.Name == "SchemaName")
					{
						return ti.m_SchemaName;
					}
					else if (tdc.Name == "type")
					{
						return ti.m_Type;
					}
				}
				else if ((tdc.Name == "DefaultName") || (tdc.Name == "DefaultSchemaName") || (tdc.Name == "IsBoundDefault"))
				{
					// Columns without a default carry null, DBNull or 0 here. IsBoundDefault then
					// reports 0, the names report null, and no query runs.
					if ((args[0] == null) || (args[0] == System.DBNull.Value) || (((int)args[0]) == 0))
					{
						if (tdc.Name == "IsBoundDefault")
						{
							return 0;
						}

						return null;
					}

					__DefaultInfo di = GetDefaultInfo((int) args[0]);
					if (tdc.Name == "DefaultName")
					{
						return di.m_DefaultName;
					}
					else if (tdc.Name == "DefaultSchemaName")
					{
						return di.m_DefaultSchemaName;
					}
					else if (tdc.Name == "IsBoundDefault")
					{
						return di.m_IsBoundDefault;
					}
				}
				else if ((tdc.Name == "RuleName") || (tdc.Name == "RuleSchemaName"))
				{
					// An absent rule id gives null for both rule fields without querying.
					if ((args[0] == null) || (args[0] == System.DBNull.Value) || (((int)args[0]) == 0))
					{
						return null;
					}

					__RuleInfo ri = GetRuleInfo((int) args[0]);
					if (tdc.Name == "RuleName")
					{
						return ri.m_RuleName;
					}
					else if (tdc.Name == "RuleSchemaName")
					{
						return ri.m_RuleSchemaName;
					}
				}
				else if ((tdc.Name == "FullTextIndexed") || (tdc.Name == "FullTextLanguage") || (tdc.Name == "FullTextTypeColumn" ))
				{
					// Both ids are unboxed as int, so args must hold boxed ints in
					// object-then-column order.
					__FullTextInfo fti = GetFullTextInfo((int) args[0], (int) args[1]);
					if (tdc.Name == "FullTextIndexed")
					{
						return fti.m_FullTextIndexed;
					}
					else if (tdc.Name == "FullTextLanguage")
					{
						return fti.m_FullTextLanguage;
					}
					else if (tdc.Name == "FullTextTypeColumn")
					{
						return fti.m_FullTextTypeColumn;
					}
				}
				else if ((tdc.Name == "ComputedText") || (tdc.Name == "IsPersisted" ))
				{
					__ComputedColumnsInfo cci = GetComputedColumnsInfo((int) args[0], (int) args[1]);
					if (tdc.Name == "ComputedText")
					{
						return cci.m_ComputedText;
					}
					else if (tdc.Name == "IsPersisted")
					{
						return cci.m_IsPersisted;
					}
				}

				return null;
			}
			#endregion
		}
	}
}
