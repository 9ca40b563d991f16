/*
 * Reads extended property rows from a backup's views with one joined query and wraps each row in
 * an object that answers named value lookups. EnumObjects puts view names into the query, keeps
 * the open reader in a field, and yields one SCExtendedProperty2005 per row that has an id. Each
 * object reads its own columns from the reader's current row in its constructor. Names the query
 * does not join, such as schema, assembly or type names, are fetched later through Utils name
 * queries, chosen by the row's property class. TableDefinition lists the column names that
 * GetTheValue resolves, and Dispose closes the reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;
using ZalriLio.Reflector;
using ZalriLio.DalbeBex.Rewriter;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	/// <summary>
	/// Queryer implementation for Extended Properties from a TSQL/2005 (Yukon) backup file.
	/// </summary>
	internal sealed class SCExtendedPropertiesQueryer : SCCTBComponentQueryer
	{
		/// <summary>
		/// Supplies the view names for the query and the connection for later per-property name
		/// lookups, which reach it through GetBackupView.
		/// </summary>
		private readonly BackupViews m_BackupViews;
		/// <summary>
		/// Column list built on the first read of TableDefinition and reused afterwards.
		/// </summary>
		private TableDefinition m_Defn;
		/// <summary>
		/// Reader of the most recent EnumObjects call. It stays open while that enumeration runs,
		/// because each yielded object reads its current row. It is closed by the next EnumObjects
		/// call or by Dispose.
		/// </summary>
		private DatabaseHelperResultSet m_reader;

		/// <summary>
		/// Creates a queryer for Extended Properties from tables used in Yukon (TSQL/2005 or
		/// TSQL/2008 or TSQL/2012).
		/// </summary>
		/// <param name="backupViews">the relevant views.</param>
		internal SCExtendedPropertiesQueryer(BackupViews backupViews)
		{
			// The views are only stored here; nothing is opened or queried until EnumObjects runs.
			m_BackupViews = backupViews;
		}

		/// <summary>
		/// Lets each SCExtendedProperty2005 run its name lookups against the same views that
		/// produced its row.
		/// </summary>
		internal BackupViews GetBackupView()
		{
			return m_BackupViews;
		}

		/// <summary>
		/// Wraps a reader so that the PropertyValue column is handled together with the
		/// __PropertyDataType column, using the SQL Server type mapper; both names are aliases in
		/// the query built by EnumObjects.
		/// </summary>
		internal override DatabaseHelperResultSet GetSpecialReader(DatabaseHelperResultSet reader)
		{
			return DatabaseHelperTypeMapper.NewInstance(reader, new[] { "PropertyValue" },
				new[] { "__PropertyDataType" }, new TypeMapperSqlServer());
		}

		/// <summary>
		/// Runs lazily as an iterator: the query executes on the first MoveNext, and each row
		/// becomes an object before the reader advances to the next one.
		/// </summary>
		[Rewrite]
		public override IEnumerable<IBindable> EnumObjects()
		{
			// When the views are not open, nothing is yielded and enumeration ends.
			if (m_BackupViews.State != ConnectionState.Open)
			{
				yield break;
			}
			// Views are fetched by number and only their ViewName is used, so each join below
			// depends on its number giving a view that has the columns its ON clause names.
			BackupView bvblUsers = m_BackupViews.GetView(7);
			BackupView bvblQueries = m_BackupViews.GetView(9);
			BackupView bvblScripts = m_BackupViews.GetView(14);
			BackupView bvblColumns = m_BackupViews.GetView(42);
			BackupView bvblParameters = m_BackupViews.GetView(43);
			BackupView bvblDdlTriggers = m_BackupViews.GetView(47);
			BackupView bbvblEventNotification = m_BackupViews.GetView(48);
			BackupView bvblSbQueues = m_BackupViews.GetView(49);
			BackupView bvblIndexes = m_BackupViews.GetView(27);

			// The command comes from the same views object, so the query runs against the backup
			// those view names belong to.
			IDbCommand command = m_BackupViews.GetCommand();

			// Every join is a LEFT JOIN from the property row, so a property keeps its row even
			// when the object, column, parameter, index, trigger or notification it points at has
			// no match; those columns then come back null. bvblUsers is joined three times (ss,
			// pu, qensqs) and bvblScripts twice (so, pso), each alias serving a different side of
			// the row.
			command.CommandText =
@"SELECT 
                    sp.major_id AS id, 
                    so.name AS ObjectName, 
                    ss.name AS ObjectOwner,  
                    so.type AS ObjectType,
                    sp.minor_id AS smallid,  
                    sp.name AS PropertyName, 
                    sp.value AS PropertyValue,
                    sp.value_type AS __PropertyDataType,
                    sp.value_binary AS __PropertyValueBinary,
                    sp.value_psl AS __PropertyValuePSL,
                    si.name AS IndexName,
                    pso.name AS ParentName,
                    pu.name AS ParentOwner,
                    pso.type AS ParentType,
                    sp.class AS type,
                    ddlt.name AS DdlTriggerName,
                    en.name AS EventNotificationName,
                    qensq.name AS ENQueueName,
                    qensqs.name AS ENQueueSchema,
                    spar.name AS __SparName,
                    sc.name AS __ScName
                    FROM " + bvblQueries.ViewName + @" AS sp
                    LEFT JOIN " + bvblScripts.ViewName + @" AS so ON so.object_id=sp.major_id
                    LEFT JOIN " + bvblUsers.ViewName + @" AS ss ON ss.schema_id=so.schema_id
                    LEFT JOIN " + bvblColumns.ViewName + @" AS sc ON sc.object_id=sp.major_id AND sc.column_id=sp.minor_id
                    LEFT JOIN " + bvblParameters.ViewName + @" AS spar ON spar.object_id=sp.major_id AND spar.parameter_id=sp.minor_id
                    LEFT JOIN " + bvblIndexes.ViewName + @" AS si ON si.object_id=sp.major_id AND si.index_id=sp.minor_id
                    LEFT JOIN " + bvblScripts.ViewName + @" AS pso ON so.parent_object_id=pso.object_id
                    LEFT JOIN " + bvblUsers.ViewName + @" AS pu ON pso.schema_id=pu.schema_id
                    LEFT JOIN " + bvblDdlTriggers.ViewName + @" AS ddlt ON ddlt.object_id=sp.major_id
                    LEFT JOIN " + bbvblEventNotification.ViewName + @" AS en ON en.object_id=sp.major_id
                    LEFT JOIN " + bvblSbQueues.ViewName + @" AS qensq ON qensq.object_id=en.parent_id
                    LEFT JOIN " + bvblUsers.ViewName + @" AS qensqs ON qensqs.schema_id=qensq.schema_id";

			// IDbCommand takes this timeout in seconds.
			command.CommandTimeout = 60000;
			Utils.InitSQL(m_BackupViews);

			// Only one reader is kept per queryer, so a new enumeration closes the reader of any
			// earlier one before replacing it.
			if (m_reader != null)
			{
				m_reader.Close();
			}

			m_reader = DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());

			// Called once per query, after the reader exists and before any row is read.
			TableDefinition.PopulateColumnNames(m_reader);

			// Each Read moves to the next row, and the object yielded below reads that row at
			// construction, before control comes back here.
			while (m_reader.Read())
			{
				//TSQL/2005 is fine here with 32 bit values
				int id = DatabaseHelperResultSet.GetInt(m_reader, "id", true, -1);
				// -1 is the fallback passed to GetInt, so a row whose id comes back as that
				// fallback gets no object and is skipped.
				if (-1 == id)
				{
					continue;
				}

				// The iterator suspends here, and the reader stays on this row until the caller
				// asks for the next item.
				yield return new SCExtendedProperty2005(this, id, m_reader);
			}
		}

		/// <summary>
		/// The reader is closed only when disposing is true, and the field is cleared so a later
		/// call does not close it twice.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && m_reader != null)
			{
				m_reader.Close();
				m_reader = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The first read builds the list, and later reads return the same instance. Several
		/// entries, such as UserName, UDTName, YukonObjectName, FieldName and the PropertyValue
		/// precision, scale and length columns, are not selected by the query; they are produced
		/// per object by GetTheValue and the base class it falls back to.
		/// </summary>
		public override TableDefinition TableDefinition
		{
			get
			{
				if (m_Defn == null)
				{
					m_Defn = new TableDefinition
						{
							new TableDefinitionComponents("id", DBTypes.TInt, 0, "id"),
							new TableDefinitionComponents("ObjectName", DBTypes.TVarchar, 128, "ObjectName"),
							new TableDefinitionComponents("ObjectOwner", DBTypes.TVarchar, 128, "ObjectOwner"),
							new TableDefinitionComponents("ObjectType", DBTypes.TVarchar, 128, "ObjectType"),
							new TableDefinitionComponents("smallid", DBTypes.TInt, 0, "smallid"),
							new TableDefinitionComponents("PropertyName", DBTypes.TVarchar, 128, "PropertyName"),
							new TableDefinitionComponents("PropertyValue", DBTypes.TByteArray, 8016, "PropertyValue"),
							new TableDefinitionComponents("PropertyValueBinary", DBTypes.TByteArray, 8016, "PropertyValueBinary"),
							new TableDefinitionComponents("PropertyValueBaseType", DBTypes.TVarchar, 128, "PropertyValueBaseType"),
							new TableDefinitionComponents("PropertyValuePrecision", DBTypes.TInt, 0, "PropertyValuePrecision"),
							new TableDefinitionComponents("PropertyValueScale", DBTypes.TInt, 0, "PropertyValueScale"),
							new TableDefinitionComponents("PropertyValueMaxLength", DBTypes.TInt, 0, "PropertyValueMaxLength"),
							new TableDefinitionComponents("UserName", DBTypes.TVarchar, 128, "UserName"),
							new TableDefinitionComponents("UDTName", DBTypes.TVarchar, 128, "UDTName"),
							new TableDefinitionComponents("UDTOwner", DBTypes.TVarchar, 128, "UDTOwner"),
							new TableDefinitionComponents("YukonObjectName", DBTypes.TVarchar, 128, "YukonObjectName"),
							new TableDefinitionComponents("YukonObjectOwner", DBTypes.TVarchar, 128, "YukonObjectOwner"),
							new TableDefinitionComponents("FieldName", DBTypes.TVarchar, 128, "FieldName"),
							new TableDefinitionComponents("IndexName", DBTypes.TVarchar, 128, "IndexName"),
							new TableDefinitionComponents("ParentName", DBTypes.TVarchar, 128, "ParentName"),
							new TableDefinitionComponents("ParentOwner", DBTypes.TVarchar, 128, "ParentOwner"),
							new TableDefinitionComponents("ParentType", DBTypes.TVarchar, 128, "ParentType"),
							new TableDefinitionComponents("type", DBTypes.TInt, 0, "type"),
							new TableDefinitionComponents("DdlTriggerName", DBTypes.TVarchar, 128, "DdlTriggerName"),
							new TableDefinitionComponents("EventNotificiationName", DBTypes.TVarchar, 128, "EventNotificationName"),
							new TableDefinitionComponents("ENQueueName", DBTypes.TVarchar, 128, "ENQueueName"),
							new TableDefinitionComponents("ENQueueSchema", DBTypes.TVarchar, 128, "ENQueueSchema"),
							new TableDefinitionComponents("__PropertyDataType", DBTypes.TInt, 0, "__PropertyDataType")
						};
				}
				return m_Defn;
			}
		}
	}


	/// <summary>
	/// Class for accessing ExtendedProperties for TSQL-2005 DBs
	/// </summary>
	internal sealed class SCExtendedProperty2005 : SCExtendedPropertyBase
	{
		/// <summary>
		/// Kept so the name lookups below can reach the views through GetBackupView.
		/// </summary>
		private readonly SCExtendedPropertiesQueryer m_Queryer;

		[Rewrite]
		private readonly string m_DdlTriggerName;

		[Rewrite]
		private readonly string m_EventNotificationName;

		[Rewrite]
		private readonly string m_ENQueueName;

		[Rewrite]
		private readonly string m_ENQueueSchema;

		[Rewrite]
		private readonly string m___SparName;

		[Rewrite]
		private readonly string m___ScName;

		[Rewrite]
		private readonly int m___PropertyValuePSL;

		[Rewrite]
		private readonly byte[] m___PropertyValueBinary;

		/// <summary>
		/// Runs while the reader is on this property's row; each column is read with a false flag
		/// and a null or zero fallback.
		/// </summary>
		internal SCExtendedProperty2005(SCExtendedPropertiesQueryer queryer, int id, DatabaseHelperResultSet reader)
			: base(id, reader)
		{
			m_Queryer = queryer;
			m_DdlTriggerName = DatabaseHelperResultSet.GetString(reader, "DdlTriggerName", false, null);
			m_EventNotificationName = DatabaseHelperResultSet.GetString(reader, "EventNotificationName", false, null);
			m_ENQueueName = DatabaseHelperResultSet.GetString(reader, "ENQueueName", false, null);
			m_ENQueueSchema = DatabaseHelperResultSet.GetString(reader, "ENQueueSchema", false, null);
			m___SparName = DatabaseHelperResultSet.GetString(reader, "__SparName", false, null);
			m___ScName = DatabaseHelperResultSet.GetString(reader, "__ScName", false, null);
			m___PropertyValuePSL = DatabaseHelperResultSet.GetInt(reader, "__PropertyValuePSL", false, 0);
			m___PropertyValueBinary = DatabaseHelperResultSet.GetByteArray(reader, "__PropertyValueBinary", false, null);
		}

		public override object GetTheValue(string propertyName, out bool saveMe)
		{
			// Set first so every name handled here reports true; names passed on to the base class
			// get whatever value the base assigns.
			saveMe = true;
			// Names are compared exactly, case included. For example, "PropertyValueBinary"
			// returns the raw bytes from __PropertyValueBinary, not the PropertyValue column.
			if (propertyName == "YukonObjectName")
			{
				return SqlServer2005ObjectName;
			}
			if (propertyName == "YukonObjectOwner")
			{
				return SqlServer2005ObjectOwner;
			}
			if (propertyName == "DdlTriggerName")
			{
				return DdlTriggerName;
			}
			if (propertyName == "EventNotificationName")
			{
				return EventNotificationName;
			}
			if (propertyName == "ENQueueName")
			{
				return ENQueueName;
			}
			if (propertyName == "ENQueueSchema")
			{
				return ENQueueSchema;
			}
			if (propertyName == "PropertyValueBinary")
			{
				return __PropertyValueBinary;
			}
			if (propertyName == "PropertyValueBaseType")
			{
				return PropertyValueBaseType;
			}
			if (propertyName == "PropertyValuePrecision")
			{
				return PropertyValuePrecision;
			}
			if (propertyName == "PropertyValueScale")
			{
				return PropertyValueScale;
			}
			if (propertyName == "PropertyValueMaxLength")
			{
				return PropertyValueMaxLength;
			}
			// Any name not matched above, including id, ObjectName, UserName, UDTName and
			// FieldName, is resolved by the base class.
			return base.GetTheValue(propertyName, out saveMe);
		}

		#region "Special Case"

		/// <summary>
		/// Parameter name from the spar join, used by FieldName when the property class is
		/// Parameter.
		/// </summary>
		private string __SparName
		{
			get
			{
				return m___SparName;
			}
		}

		/// <summary>
		/// Column name from the sc join, which matches on both the object id and the minor id.
		/// </summary>
		private string __ScName
		{
			get
			{
				return m___ScName;
			}
		}
		#endregion

		#region "Normal Case"
		/// <summary>
		/// Only the DatabaseOrDatabasePrincipal class yields a name, looked up with USER_NAME on
		/// the row's id; every other class gives null.
		/// </summary>
		internal override string UserName
		{
			get
			{
				switch (type)
				{
					case (byte) ExtendedPropertyClasses.DatabaseOrDatabasePrincipal:
						return m_Queryer.GetBackupView().USER_NAME(id);

					default:
						return null;
				}
			}
		}

		/// <summary>
		/// Only the Type class yields a name, found by running the types query with the row's id.
		/// UDTOwner below uses the same rule with the schema-and-types query.
		/// </summary>
		internal override string UDTName
		{
			get
			{
				switch (type)
				{
					case (byte) ExtendedPropertyClasses.Type:
						return Utils.DoNameQuery(m_Queryer.GetBackupView(), Utils.s_TypesSql, id);

					default:
						return null;
				}
			}
		}

		internal override string UDTOwner
		{
			get
			{
				switch (type)
				{
					case (byte) ExtendedPropertyClasses.Type:
						return Utils.DoNameQuery(m_Queryer.GetBackupView(), Utils.s_SchemaAndTypesSql, id);

					default:
						return null;
				}
			}
		}

		/// <summary>
		/// Picks a query text by property class and runs DoNameQuery with the row's id. The lookup
		/// runs again on every read, with no caching, and classes not listed give null.
		/// </summary>
		internal string SqlServer2005ObjectName
		{
			get
			{
				switch (type)
				{
					case (byte) ExtendedPropertyClasses.Schema:
						return Utils.DoNameQuery(m_Queryer.GetBackupView(), Utils.s_SchemaSql, id);

					case (byte) ExtendedPropertyClasses.Assembly:
						return Utils.DoNameQuery(m_Queryer.GetBackupView(), Utils.s_AssembliesSql, id);

					case (byte) ExtendedPropertyClasses.XmlSchemaCollection:
						return Utils.DoNameQuery(m_Queryer.GetBackupView(), Utils.s_XmlSchemaCollectionsSql, id);

					case (byte) ExtendedPropertyClasses.MessageType:
						return Utils.DoNameQuery(m_Queryer.GetBackupView(), Utils.s_ServiceMessageTypesSql, id);

					case (byte) ExtendedPropertyClasses.ServiceContract:
						return Utils.DoNameQuery(m_Queryer.GetBackupView(), Utils.s_ServiceContractsSql, id);

					case (byte) ExtendedPropertyClasses.Service:
						return Utils.DoNameQuery(m_Queryer.GetBackupView(), Utils.s_ServicesSql, id);

					case (byte) ExtendedPropertyClasses.RemoteServiceBinding:
						return Utils.DoNameQuery(m_Queryer.GetBackupView(), Utils.s_RemoteServiceBindingsSql, id);

					case (byte) ExtendedPropertyClasses.Route:
						return Utils.DoNameQuery(m_Queryer.GetBackupView(), Utils.s_RoutesSql, id);

					case (byte) ExtendedPropertyClasses.PartitionScheme:
						return Utils.DoNameQuery(m_Queryer.GetBackupView(), Utils.s_PartitionSchemesSql, id);

					case (byte) ExtendedPropertyClasses.PartitionFunction:
						return Utils.DoNameQuery(m_Queryer.GetBackupView(), Utils.s_PartitionFunctionsSql, id);

					default:
						return null;
				}
			}
		}

		/// <summary>
		/// Follows the same pattern as SqlServer2005ObjectName but covers more classes and returns
		/// the owner. Type and XmlSchemaCollection use DoSchemaNameQuery, while every other listed
		/// class uses DoUserNameQuery.
		/// </summary>
		internal string SqlServer2005ObjectOwner
		{
			get
			{
				switch (type)
				{
					case (byte) ExtendedPropertyClasses.Schema:
						return Utils.DoUserNameQuery(m_Queryer.GetBackupView(), Utils.s_SchemaSql, id);

					case (byte) ExtendedPropertyClasses.DatabaseOrDatabasePrincipal:
						return Utils.DoUserNameQuery(m_Queryer.GetBackupView(), Utils.s_DatabasePrincipalsSql, id);

					case (byte) ExtendedPropertyClasses.Assembly:
						return Utils.DoUserNameQuery(m_Queryer.GetBackupView(), Utils.s_AssembliesSql, id);

					case (byte) ExtendedPropertyClasses.Type:
						return Utils.DoSchemaNameQuery(m_Queryer.GetBackupView(), Utils.s_TypesSql, id);

					case (byte) ExtendedPropertyClasses.XmlSchemaCollection:
						return Utils.DoSchemaNameQuery(m_Queryer.GetBackupView(), Utils.s_XmlSchemaCollectionsSql, id);

					case (byte) ExtendedPropertyClasses.MessageType:
						return Utils.DoUserNameQuery(m_Queryer.GetBackupView(), Utils.s_ServiceMessageTypesSql, id);

					case (byte) ExtendedPropertyClasses.ServiceContract:
						return Utils.DoUserNameQuery(m_Queryer.GetBackupView(), Utils.s_ServiceContractsSql, id);

					case (byte) ExtendedPropertyClasses.Service:
						return Utils.DoUserNameQuery(m_Queryer.GetBackupView(), Utils.s_ServicesSql, id);

					case (byte) ExtendedPropertyClasses.RemoteServiceBinding:
						return Utils.DoUserNameQuery(m_Queryer.GetBackupView(), Utils.s_RemoteServiceBindingsSql, id);

					case (byte) ExtendedPropertyClasses.Route:
						return Utils.DoUserNameQuery(m_Queryer.GetBackupView(), Utils.s_RoutesSql, id);

					case (byte) ExtendedPropertyClasses.FullText:
						return Utils.DoUserNameQuery(m_Queryer.GetBackupView(), Utils.s_FullTextCatalogsSql, id);

					case (byte) ExtendedPropertyClasses.SymmetricKey:
						return Utils.DoUserNameQuery(m_Queryer.GetBackupView(), Utils.s_SymmetricKeysSql, id);

					case (byte) ExtendedPropertyClasses.Certificate:
						return Utils.DoUserNameQuery(m_Queryer.GetBackupView(), Utils.s_CertificatesSql, id);

					case (byte) ExtendedPropertyClasses.Contract:
						return Utils.DoUserNameQuery(m_Queryer.GetBackupView(), Utils.s_AssymetricKeysSql, id);

					default:
						return null;
				}
			}
		}

		internal override string FieldName
		{
			get
			{
				// Parameter rows take their name from the parameter join; every other class uses
				// the column join value.
				switch (type)
				{
					case (byte) ExtendedPropertyClasses.Parameter:
						return __SparName;

					default:
						//note: This is the Yukon special case and we get a shot of column name
						//also! No need for secondary column name
						return __ScName;
				}
			}
		}

		/// <summary>
		/// ENQueueName and ENQueueSchema come from the joins that follow the event notification's
		/// parent_id to a queue and then to that queue's schema, so in the query they are null
		/// whenever no event notification matched.
		/// </summary>
		internal string ENQueueSchema
		{
			get
			{
				return m_ENQueueSchema;
			}
		}

		internal string ENQueueName
		{
			get
			{
				return m_ENQueueName;
			}
		}

		internal string EventNotificationName
		{
			get
			{
				return m_EventNotificationName;
			}
		}

		/// <summary>
		/// Copied from the ddlt join at construction; no lookup runs on read.
		/// </summary>
		internal string DdlTriggerName
		{
			get
			{
				return m_DdlTriggerName;
			}
		}
		#endregion

		#region "New sp_addextendedproperty params"

		/// <summary>
		/// Base type for this Extended Property.
		/// </summary>
		internal string PropertyValueBaseType
		{
			// sql_variant is reported as varbinary. Any other type uses the enum member name with
			// its first three characters removed and then lowercased, so a member named
			// sqlNvarchar would give nvarchar.
			get
			{
				BackupSqlType bst = (BackupSqlType) __PropertyDataType;
				if (bst == BackupSqlType.sqlSql_variant)
				{
					return "varbinary";
				}
				return bst.ToString().Substring(3).ToLower(); //get rid of leading SQL_ and lower case for safety
			}
		}

		// Expose non-public fields to Rewritten methods
		internal byte[] __PropertyValueBinary
		{
			// Raw value_binary bytes read at construction, returned by GetTheValue for the name
			// PropertyValueBinary.
			get
			{
				return m___PropertyValueBinary;
			}
		}

		/// <summary>
		/// Packed value with precision in bits 24 to 31, scale in bits 16 to 23 and max length in
		/// the low 16 bits. It falls back to 0, which makes all three parts 0.
		/// </summary>
		internal int __PropertyValuePSL
		{
			get
			{
				return m___PropertyValuePSL;
			}
		}

		/// <summary>
		/// Precision, taken from the packed precision/scale/length value.
		/// </summary>
		internal int PropertyValuePrecision
		{
			get
			{
				// Example: a packed value of 0x0A020009 gives (0x0A020009 >> 24) & 0xFF = 10. The
				// mask keeps the result in 0 to 255 even when the sign bit is set.
				return (__PropertyValuePSL >> 24) & 0xFF;
			}
		}

		/// <summary>
		/// Scale, taken from the packed precision/scale/length value.
		/// </summary>
		internal int PropertyValueScale
		{
			get
			{
				// For 0x0A020009, shifting by 16 gives 0x0A02, and the mask leaves 2.
				return (__PropertyValuePSL >> 16) & 0xFF;
			}
		}

		/// <summary>
		/// Max length in bytes, taken from the packed precision/scale/length value.
		/// </summary>
		internal int PropertyValueMaxLength
		{
			get
			{
				// For 0x0A020009, the low 16 bits give 9, and the result always lies in 0 to
				// 65535.
				return (__PropertyValuePSL) & 0xFFFF;
			}
		}
		#endregion
	}
}
