/*
 * Lists stored procedures from the backup views, keeping types 'P ' and 'PC' and dropping
 * ms-shipped ones and those tagged with the microsoft_database_tools_support extended property,
 * and describes the table their rows fill. Plain columns copy query results by name. Eight columns
 * are computed per row by one shared SCSPTCFunction. It receives the row's id, plus a second query
 * value for three of those columns, and runs a separate query on the sql modules view for that
 * object. It caches the last object id, so consecutive columns of the same procedure reuse one
 * query.
 */
using System;
using System.Data;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	/// <summary>
	/// Class to encapsulate data gathering from backup for stored procedures
	/// </summary>
	internal sealed class SCStoredProceduresPopulator : ISCSimplePopulator
	{
		internal SCStoredProceduresPopulator(BackupViews backupViews)
		{
			m_BackupViews=backupViews;
		}

		#region ISCSimplePopulator Members

		string ISCSimplePopulator.Sql
		{
			get
			{
				var so=m_BackupViews.GetView(BackupViews.ViewIndex.Procedures);
				var us=m_BackupViews.GetView(BackupViews.ViewIndex.Users);
				var cols=m_BackupViews.GetView(BackupViews.ViewIndex.Schemas);
				var am=m_BackupViews.GetView(BackupViews.ViewIndex.AssemblyModules);
				var a=m_BackupViews.GetView(BackupViews.ViewIndex.Assemblies);
				var xp=m_BackupViews.GetView(BackupViews.ViewIndex.ExtendedProperties);
				var sm=m_BackupViews.GetView(BackupViews.ViewIndex.SqlModules);
				// Every join is LEFT, so a procedure still appears without an owner, schema or
				// assembly module; the Users view is joined twice, as p for the owner and p2 for
				// the assembly module's execute-as principal. aepid is NULL when there is no
				// assembly module row, 1 when its execute_as_principal_id is -2 and 0 otherwise,
				// so a T-SQL procedure gets NULL and its execute_as_owner falls back to the sql
				// module lookup. The type codes carry a trailing space to match the two-character
				// type column, and the CASE filter keeps a row only when it yields 0.
				return
					"SELECT " +
					"s.name AS ProcedureName, " +
					"p.name AS ProcedureOwner," +
						"ss.name AS SchemaName," +
						"s.object_id AS id," +
						"s.type AS ProcedureType,"+
						"am.assembly_class AS assembly_class,"+
						"am.assembly_method AS assembly_method, " +
						"am.null_on_null_input AS AMnull_on_null_input,  " +
						"p2.name AS p2Name,"+
						"(CASE WHEN am.object_id IS NULL THEN NULL WHEN am.execute_as_principal_id = -2 THEN 1 ELSE 0 END) AS aepid,  " +
						"a.name AS assembly " +
					"FROM " + so.ViewName + " s " +
					"LEFT JOIN " + us.ViewName + " p ON p.principal_id=s.principal_id " +
					"LEFT JOIN " + cols.ViewName + " ss ON ss.schema_id=s.schema_id " +
					"LEFT JOIN " + am.ViewName + " am ON am.object_id=s.object_id " +
					"LEFT JOIN " + a.ViewName + " a ON a.assembly_id=am.assembly_id " +
					"LEFT JOIN " + us.ViewName + " p2 ON p2.principal_id=am.execute_as_principal_id " +
					"WHERE s.type IN ('P ','PC') AND " +
						"((CASE WHEN s.is_ms_shipped = 1 then 1 " +
    					    			"WHEN (SELECT xp.major_id FROM " + xp.ViewName + " xp WHERE " +
                                     "xp.major_id = s.object_id AND xp.minor_id = 0 AND xp.class = 1 AND " +
                                     "xp.name = 'microsoft_database_tools_support') IS NOT NULL THEN 1 " +
                                     "ELSE 0 " +
                        "END)=0)";
			}
		}

		TableDefinition ISCSimplePopulator.TableDefinition
		{
			get
			{
				if (m_Defn==null)
				{
                    var m=new SCSPTCFunction(m_BackupViews);
					// Built once and then cached in m_Defn. Columns given a string array name the
					// query columns handed to m as args, and each lists id first because GetValue
					// casts args[0] to the object id; all eight share m and therefore its
					// per-object cache.
					this.m_Defn=
						new TableDefinition()
						{
							new TableDefinitionComponents("ProcedureName",DBTypes.TVarchar,128,"ProcedureName"),
							new TableDefinitionComponents("ProcedureOwner",DBTypes.TVarchar,128,"ProcedureOwner"),
							new TableDefinitionComponents("SchemaName",DBTypes.TVarchar,128,"SchemaName"),
							new TableDefinitionComponents("id",DBTypes.TInt,0,"id"),
							new TableDefinitionComponents("SchemaBound",DBTypes.TBool,0,new string[]{"id"},m),
							new TableDefinitionComponents("AnsiNulls",DBTypes.TBool,0,new string[]{"id"},m),
							new TableDefinitionComponents("QuotedIdentifier",DBTypes.TBool,0,new string[]{"id"},m),
							new TableDefinitionComponents("NativelyCompiled",DBTypes.TBool,0,new string[]{"id"},m),
							new TableDefinitionComponents("ProcedureType",DBTypes.TChar,2,"ProcedureType"),
							new TableDefinitionComponents("assembly_class",DBTypes.TVarchar,128,"assembly_class"),
							new TableDefinitionComponents("assembly_method",DBTypes.TVarchar,128,"assembly_method"),
							new TableDefinitionComponents("null_on_null_input",DBTypes.TBool,0,new string[]{"id","AMnull_on_null_input"},m),
							new TableDefinitionComponents("execute_as",DBTypes.TVarchar,256,new string[]{"id","p2Name"},m),
							new TableDefinitionComponents("execute_as_owner",DBTypes.TBool,0,new string[]{"id","aepid"},m),
							new TableDefinitionComponents("assembly",DBTypes.TVarchar,128,"assembly"),
							new TableDefinitionComponents("encrypted",DBTypes.TBool,0,new string[]{"id"},m),
						};
				}
				return this.m_Defn;
			}
		}
		#endregion

		#region Class Member Declarations
		private TableDefinition m_Defn;
		#endregion

        private readonly BackupViews m_BackupViews;

		/// <summary>
		/// Fetches the sql module details of one procedure at a time
		/// </summary>
		internal sealed class SCSPTCFunction : TableDefinitionComponents.ITCFunction
		{
			/// <summary>
			/// Object id whose module details the fields below hold; it starts at -1 so the first
			/// GetValue call with a different id runs DoQuery.
			/// </summary>
			private int m_ObjectID;
			/// <summary>
			/// Results of the last DoQuery, kept as object so either a value read from the result
			/// set or the fallback false or null can be stored.
			/// </summary>
			private object m_SchemaBound;
			private object m_AnsiNulls;
			private object m_QuotedIdentifier;
			private object m_NativelyCompiled;
			private object m_Encrypted;
			private object m_SMNullOnNullInput;
			private object m_P3Name;
			private object m_Sepid;
			private readonly BackupViews m_BackupViews;

			internal SCSPTCFunction(BackupViews backupViews)
			{
				m_BackupViews=backupViews;
				m_ObjectID=-1;
			}

			/// <summary>
			/// Reads the sql module row for m_ObjectID into the cached fields, so m_ObjectID must
			/// be set first. The CASE expressions turn NULL flags into 0, encrypted is 1 when the
			/// definition is NULL, and sepid is 1 when execute_as_principal_id is -2; only the
			/// first result row is read.
			/// </summary>
			private void DoQuery()
			{
				BackupView sm=m_BackupViews.GetView(BackupViews.ViewIndex.SqlModules);
				BackupView us=m_BackupViews.GetView(BackupViews.ViewIndex.Users);
				IDbCommand cmd=m_BackupViews.GetCommand();
				cmd.CommandTimeout=60000;
				cmd.CommandText=
					"SELECT " +
						"(CASE WHEN sm.is_schema_bound IS NULL THEN 0 ELSE sm.is_schema_bound END) AS SchemaBound," +
						"(CASE WHEN sm.uses_ansi_nulls IS NULL THEN 0 ELSE sm.uses_ansi_nulls END) AS AnsiNulls," +
						"(CASE WHEN sm.uses_quoted_identifier IS NULL THEN 0 ELSE sm.uses_quoted_identifier END) AS QuotedIdentifier," +
						"(CASE WHEN sm.uses_native_compilation IS NULL THEN 0 ELSE sm.uses_native_compilation END) AS NativelyCompiled," +
						"sm.null_on_null_input AS SMnull_on_null_input," +
						"p3.Name AS p3Name," +
						"(CASE WHEN sm.definition is null THEN 1 else 0 END) AS encrypted," +
						"(CASE WHEN sm.execute_as_principal_id = -2 THEN 1 ELSE 0 END) AS sepid " +
					"FROM " + sm.ViewName + " sm " +
					"LEFT JOIN " + us.ViewName + " p3 ON p3.principal_id=sm.execute_as_principal_id " +
					"WHERE sm.object_id = " + m_ObjectID;
				DatabaseHelperResultSet rs=DatabaseHelperResultSetDataReader.NewInstance(cmd,cmd.ExecuteReader());
				if (rs.Read())
				{
					m_SchemaBound=rs["SchemaBound"];
					m_AnsiNulls=rs["AnsiNulls"];
					m_QuotedIdentifier=rs["QuotedIdentifier"];
					m_NativelyCompiled=rs["NativelyCompiled"];
					m_Encrypted=rs["encrypted"];
					m_SMNullOnNullInput=rs["SMnull_on_null_input"];
					m_P3Name=rs["p3Name"];
					m_Sepid=rs["sepid"];
				}
				else
				{
					// No sql module row: the flags default to false, while the values GetValue
					// combines with main-query values become null.
					m_SchemaBound=false;
					m_AnsiNulls=false;
					m_QuotedIdentifier=false;
					m_NativelyCompiled=false;
					m_Encrypted=false;
					m_P3Name=null;
					m_SMNullOnNullInput=null;
					m_Sepid=null;
				}
				rs.Close();
			}

			/// <summary>
			/// Returns one computed column for a row. args[0] must be a boxed int; a new id
			/// triggers DoQuery first, saveMe is always set true, and a column name not matched
			/// below returns null.
			/// </summary>
			object TableDefinitionComponents.ITCFunction.GetValue(TableDefinitionComponents tdc, object[] args, out bool saveMe)
			{
				int objectID=(int)args[0];
				saveMe=true;
				if (objectID!=m_ObjectID)
				{
					m_ObjectID=objectID;
					DoQuery();
				}
				if (tdc.Name=="SchemaBound")
				{
					return m_SchemaBound;
				}
				if (tdc.Name=="AnsiNulls")
				{
					return m_AnsiNulls;
				}
				if (tdc.Name=="QuotedIdentifier")
				{
					return m_QuotedIdentifier;
				}
				if (tdc.Name=="NativelyCompiled")
				{
					return m_NativelyCompiled;
				}
				if (tdc.Name=="null_on_null_input")
				{
					// AMnull_on_null_input is DBNull when the procedure has no assembly module, so
					// the sql module value is used; a CLR procedure returns its own value.
					if (args[1]==DBNull.Value)
					{
						return m_SMNullOnNullInput;
					}
					return args[1];
				}
				if (tdc.Name=="encrypted")
				{
					return m_Encrypted;
				}
				if (tdc.Name=="execute_as")
				{
					// The assembly module's execute-as name in args[1] is passed first, with the
					// sql module's name second.
					return TableDefinitionComponents.Coalesce(args[1],m_P3Name);
				}
				if (tdc.Name=="execute_as_owner")
				{
					// args[1] is aepid, NULL for a T-SQL procedure, with sepid from the sql module
					// given second.
					return TableDefinitionComponents.Coalesce(args[1],m_Sepid);
				}
				return null;
			}
		}
    }
}
