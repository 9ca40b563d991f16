/*
 * Builds, saves, loads and re-synchronises data-generation projects against a database schema.
 * Save and Load pass the project through an XML serialize formatter under a fixed root element,
 * and Load falls back to an older project type before collecting the passwords that saved sources
 * still need. Create and RemapProject both read the schema into a Database, from a live connection
 * or from a snapshot file or scripts folder. They then wrap each table and column in SDGTable and
 * SDGField objects with generators chosen by the GeneratorManager. RemapProject marks every
 * existing object as old, matches tables by owner and name and fields by name, keeps compatible
 * settings, rebuilds the rest and removes whatever is still marked old.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;

using log4net;

using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Legacy.Serialization;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SQLDataGenerator.Engine.Generators.Manager;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys;
using ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.IO;
using ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.SmartAssembly;
using ZalriLio.SQLDataGenerator.Engine.TableSources;
using ZalriLio.SQLDataGenerator.Engine.TableSources.SQL;
using ZalriLio.SQLDataGenerator.Engine.Utils;
using ZalriLio.SQLDataGenerator.Engine.Generators;

namespace ZalriLio.SQLDataGenerator.Engine.Project
{
	using Options = ZalriLio.DalbeBex.Engine.Options;
	/// <summary>
	/// The application options held here are read only by CreateSDGTable, to set inclusion, row
	/// counts and invalid-row behaviour for newly created tables.
	/// </summary>
	internal class SDGProjectFactory
	{
		private readonly ApplicationOptions m_AppOptions;

		private static readonly ILog s_Log = LogManager.GetLogger("SDGProjectFactory");
		/// <summary>
		/// Type name written for projects on save and expected on load; the older name below maps
		/// to RefreshProject and is tried only when the first load throws.
		/// </summary>
		private const string s_TypeName = "SDGProject";
		private const string s_MaskerOldTypeName = "DataMaskerProject";
		private const string s_RootName = "Project";

		public SDGProjectFactory(ApplicationOptions applicationOptions)
		{
			m_AppOptions = applicationOptions;
		}

		/// <summary>
		/// Calls PreSerialize with the generator manager before writing, then serializes under the
		/// root element with the project's version, writing UTF-16 text through a MirrorFile. The
		/// project name comes from the file name without extension, so saving as "Orders.sdg"
		/// renames the project to "Orders". This happens only after the write has completed.
		/// </summary>
		public void Save(SDGProject project, string fileName, GeneratorManager generatorManager)
		{
			project.PreSerialize(generatorManager);

			using (MirrorFile mirrorFile = new MirrorFile(fileName, Encoding.Unicode))
			{
				var projectSerializeFormatter = new XMLSerializeFormatter();

				projectSerializeFormatter.AddType(s_TypeName, typeof(SDGProject));

				StreamWriter writeFile = mirrorFile.Open();

				projectSerializeFormatter.SerializeRootObject(writeFile, s_RootName, project, project.Version);

				mirrorFile.Close(false);
			}

			project.Name = Path.GetFileNameWithoutExtension(fileName);
		}

		[DoNotCaptureVariables]
		public SDGProject Load(string fileName, IOverrideConnection overrideConnection, GeneratorManager generatorManager, PasswordManager passwordManager, CancellableController ccontroller)
		{
			SDGProject project;
			try
			{
				var projectSerializeFormatter = new XMLSerializeFormatter();

				projectSerializeFormatter.AddType(s_TypeName, typeof(SDGProject));

				// Any exception from the current format sends the file to the older-format reader
				// below; if that also throws, the exception leaves Load.
				project = (SDGProject)projectSerializeFormatter.DeserializeRootObject(fileName, s_RootName, s_TypeName);
			}
			catch
			{
				var masker3ProjectSerializeFormatter = new XMLSerializeFormatter();

				masker3ProjectSerializeFormatter.AddType(s_MaskerOldTypeName, typeof(RefreshProject));
				project = (RefreshProject)masker3ProjectSerializeFormatter.DeserializeRootObject(fileName, s_RootName, s_MaskerOldTypeName);
				// Projects read through the older type are flagged as data-refresh style, which
				// the rest of the engine checks.
				project.IsSqlDataRefreshStyleProject = true;
			}

			var passwordSources = new List<LiveDatabaseSource>();
			// A caller-supplied override can change the connection of a live database source;
			// snapshot sources and a null override skip this.
			LiveDatabaseSource liveDatabaseSource = project.DataSource as LiveDatabaseSource;
			if (liveDatabaseSource != null && overrideConnection != null)
			{
				overrideConnection.OverrideConnection(liveDatabaseSource);
			}

			// Only mapped tables' data sources and generated fields' generators are asked which
			// live sources need passwords that were not saved.
			foreach (SDGTable sdgTable in project.SDGTables)
			{
				if (sdgTable.SDGTableType == SDGTableType.Mapped)
				{
					IRequestUnsavedPasswords needUnsavedPasswords = sdgTable.TableDataSource as IRequestUnsavedPasswords;
					if (needUnsavedPasswords != null)
					{
						passwordSources.AddRange(needUnsavedPasswords.ListPasswordsNeeded());
					}
				}
				foreach (SDGField sdgField in sdgTable.SDGFields)
				{
					if (sdgField.SDGFieldType == SDGFieldType.Generated)
					{
						IRequestUnsavedPasswords needUnsavedPasswords = sdgField.Generator as IRequestUnsavedPasswords;
						if (needUnsavedPasswords != null)
						{
							passwordSources.AddRange(needUnsavedPasswords.ListPasswordsNeeded());
						}
					}

					if (sdgField.ForeignKey && sdgField.GeneratorDetails == null)
					{
						//Need to update the foreign key here to set the correct default
						sdgField.AssignGenerator(null);
						s_Log.Info("Updating FK " + sdgField.Name);
					}
				}
			}

			// Identical sources are grouped so the user is asked once per group. For example,
			// three requests where two describe the same connection give two groups and two
			// prompts, each made through the group's first member.
			var uniqueDatabaseSources = PasswordManager.GetUniqueLiveDatabaseSources(passwordSources);
			var uniqueSources = (from list in uniqueDatabaseSources select list[0]).ToList();

			passwordManager.GetPasswords(uniqueSources);

			// Assign all the identicals back as copies
			PasswordManager.UpdatePasswords(uniqueDatabaseSources);

			project.Name = Path.GetFileNameWithoutExtension(fileName);

			return project;
		}

		/// <summary>
		/// Writes each generated field's current generator settings into its GeneratorDetails, then
		/// rebuilds the schema mapping, so the remap starts from the latest settings.
		/// </summary>
		public void Refresh(SDGProject project, GeneratorManager generatorManager, CancellableController ccontroller)
		{
			foreach (SDGTable sdgTable in project.SDGTables)
			{
				foreach (SDGField sdgField in sdgTable.SDGFields)
				{
					if (sdgField.SDGFieldType == SDGFieldType.Generated)
					{
						sdgField.GeneratorDetails = generatorManager.SaveGeneratorProperties(sdgField.Generator, sdgField.GeneratorDetails);
					}
				}
			}

			RemapProject(project, generatorManager, ccontroller);
		}

		/// <summary>
		/// Reads the schema again and reconciles the project with it. The cancellable controller is
		/// pointed at the new Database while schema is read, and its previous target is put back at
		/// the end.
		/// </summary>
		public void RemapProject(SDGProject project, GeneratorManager generatorManager, CancellableController ccontroller)
		{
			Database database = new Database();

			ICancellable oldController = ccontroller.CancelableObject;

			ccontroller.CancelableObject = database;

			string serverName = string.Empty;
			string databaseName = string.Empty;

			if (project.DataSource is LiveDatabaseSource)
			{
				// Live sources connect once in GetDalbeBexEngineOptions to learn case sensitivity
				// and the server and database names before the Database is registered.
				ConnectionProperties connectionProperties = ((LiveDatabaseSource)project.DataSource).ToConnectionProperties();
				Options options = GetDalbeBexEngineOptions(connectionProperties, out serverName,
															 out databaseName);
				database.Register(connectionProperties, options, null);
				try
				{
					// The CLR type helper is created only for SQL100 or later servers; an older
					// server or any failure while creating it leaves it null.
					project.BuiltInCLRTypeUtils = database.ServerMajorVersion >= SQLVersion.SQL100 ? new BuiltInCLRTypeUtils(connectionProperties) : null;
				}
				catch
				{
					project.BuiltInCLRTypeUtils = null;
				}
			}
			else if (project.DataSource is SnapshotSource)
			{
				LoadSnapshot(database, ((SnapshotSource)project.DataSource).FileName);
				project.BuiltInCLRTypeUtils = null;

				// Names come from the connection recorded in the snapshot when it has one;
				// otherwise the snapshot path stands in as the server name.
				if (database.ConnectionProperties != null)
				{
					serverName = ((SqlConnectionProperties)database.ConnectionProperties).ServerName;
					databaseName = ((SqlConnectionProperties)database.ConnectionProperties).DatabaseName;
				}
				else
				{
					serverName = ((SnapshotSource)project.DataSource).FileName;
					databaseName = project.DataSource.DatabaseName;
				}
			}

			project.Database = database;
			project.ServerName = serverName;
			project.DatabaseName = databaseName;
			project.LoadedAllAssemblies = false;

			// Every table and field is marked old and its cached CLR parse data is cleared.
			// Objects matched to the new schema are unmarked below, and tables still marked old
			// are removed at the end.
			foreach (SDGTable sdgTable in project.SDGTables)
			{
				foreach (SDGField sdgField in sdgTable.SDGFields)
				{
					if (sdgField.SDGFieldType == SDGFieldType.Generated)
					{
						sdgField.GeneratorDetails = generatorManager.SaveGeneratorProperties(sdgField.Generator, sdgField.GeneratorDetails);
					}
					sdgField.OldObject = true;
					sdgField.ClrType = null;
					sdgField.FastParseInvoker = null;
					sdgField.ClrParseMethodInfo = null;
				}
				sdgTable.OldObject = true;
				sdgTable.PreviewTable = null;
			}

			if (database.Tables != null)
			{
				foreach (Table table in database.Tables)
				{
					// Existing tables are found by owner and name, so a renamed table is treated
					// as dropped and re-created.
					var sdgTable = project.SDGTables[table.Owner, table.Name];

					if (sdgTable == null)
					{
						// Unmatched tables are appended with the current table count as index, and
						// every new table and field is flagged as a schema change.
						sdgTable = CreateSDGTable(project, project.SDGTables.Count, database, table, generatorManager);
						sdgTable.SchemaChanged = true;
						sdgTable.OldObject = false;
						foreach (SDGField sdgField in sdgTable.SDGFields)
						{
							sdgField.SchemaChanged = true;
							sdgField.OldObject = false;
						}
						project.SDGTables.AddTable(sdgTable);
					}
					else
					{
						sdgTable.Name = table.Name;
						sdgTable.Schema = table.Owner;
						// A matched table keeps its settings but takes the name, schema and index
						// from the new schema before its fields are remapped.
						sdgTable.TableIndex = project.SDGTables.GetTableIndex(table.Owner, table.Name);
						sdgTable.OldObject = false;
						MapSDGTable(project, sdgTable, database, table, generatorManager);
					}

					// For mapped tables whose data source reports a refreshed, non-null schema,
					// each data-bound generator receives that schema. If SetTableSchema returns
					// true or throws, the field is given the default generator for its parameters.
					if (sdgTable.SDGTableType == SDGTableType.Mapped)
					{
						if (sdgTable.TableDataSource != null)
						{
							if (sdgTable.TableDataSource.RefreshSchema())
							{
								ITableSchema tableSchema = sdgTable.TableDataSource.TableSchema;
								if (tableSchema != null)
								{
									foreach (var sdgField in sdgTable.SDGFields)
									{
										var generator = sdgField.Generator as IDataBoundGenerator;
										if (generator != null)
										{
											GeneratorParameters genParams = new GeneratorParameters(sdgField);
											try
											{
												if (generator.SetTableSchema(tableSchema))
												{
													var detail = generatorManager.GetDefaultGenerator(genParams);
													sdgField.AssignGenerator(detail);
												}
											}
											catch (Exception e)
											{
												s_Log.Warn("Error remaping DataPassthrough generator", e);
												var detail = generatorManager.GetDefaultGenerator(genParams);
												sdgField.AssignGenerator(detail);
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// The index advances only when nothing is removed, because removal shifts later tables
			// down. For example, [old, new, old] removes index 0, keeps the new table at 0, then
			// removes index 1.
			for (int i = 0; i < project.SDGTables.Count; )
			{
				if (project.SDGTables[i].OldObject)
				{
					project.SDGTables.RemoveTable(i);
				}
				else
				{
					i++;
				}
			}

			ccontroller.CancelableObject = oldController;
		}

		/// <summary>
		/// Builds a new project from the initialization details. Tables take their index from the
		/// Database's table order, and the same live or snapshot reading as RemapProject supplies
		/// the names.
		/// </summary>
		public SDGProject Create(SDGProjectInitialization miniProject, GeneratorManager generatorManager, CancellableController ccontroller)
		{
			Database database = new Database();
			SDGProject project = new SDGProject(miniProject, database);

			ICancellable oldController = ccontroller.CancelableObject;

			ccontroller.CancelableObject = database;

			string serverName = string.Empty;
			string databaseName = string.Empty;

			LiveDatabaseSource liveDatabaseSource = project.DataSource as LiveDatabaseSource;
			if (liveDatabaseSource != null)
			{
				var connectionProperties = liveDatabaseSource.ToConnectionProperties();
				Options options = GetDalbeBexEngineOptions(connectionProperties, out serverName, out databaseName);
				database.Register(connectionProperties, options, null);
				try
				{
					project.BuiltInCLRTypeUtils = database.ServerMajorVersion >= SQLVersion.SQL100 ? new BuiltInCLRTypeUtils(connectionProperties) : null;
				}
				catch
				{
					project.BuiltInCLRTypeUtils = null;
				}
			}
			else if (project.DataSource is SnapshotSource)
			{
				LoadSnapshot(database, ((SnapshotSource)project.DataSource).FileName);
				project.BuiltInCLRTypeUtils = null;

				if (database.ConnectionProperties != null)
				{
					serverName = ((SqlConnectionProperties)database.ConnectionProperties).ServerName;
					databaseName = ((SqlConnectionProperties)database.ConnectionProperties).DatabaseName;
				}
				else
				{
					serverName = ((SnapshotSource)project.DataSource).FileName;
					databaseName = project.DataSource.DatabaseName;
				}
			}

			project.ServerName = serverName;
			project.DatabaseName = databaseName;

			// The project's table lookups follow the case sensitivity found for the database.
			project.SDGTables.CaseSensitive = database.CaseSensitive;
			project.IsSqlDataRefreshStyleProject = miniProject.IsDataRefresh;

			for (int i = 0; i < database.Tables.Count; i++)
			{
				var table = database.Tables[i];
				var sdgTable = CreateSDGTable(project, i, database, table, generatorManager);

				// For refresh-style projects, each table is mapped to the same table in the live
				// source, so the cast assumes a live data source. Each field then takes a bound
				// generator whose ColumnName property equals the field name.
				if (project.IsSqlDataRefreshStyleProject)
				{
					sdgTable.MapTable(new SQLTableDataSource((LiveDatabaseSource)project.DataSource, sdgTable.Schema, sdgTable.Name));
					foreach (var sdgField in sdgTable.SDGFields)
					{
						//Take the first match. Usually there is only 1. Could be more if they use the same column multiple times
						foreach (var gen in generatorManager.GetBoundGeneratorList(project, sdgTable, sdgField))
						{
							if (gen.GeneratorPropertyBag["ColumnName"].Equals(sdgField.Name))
							{
								sdgField.AssignGenerator(gen);
								break;
							}
						}
					}
				}
				project.SDGTables.AddTable(sdgTable);
			}

			ccontroller.CancelableObject = oldController;

			// New projects carry this placeholder name until they are saved.
			project.Name = "New File";

			return project;
		}

		/// <summary>
		/// Reads the major version from the first two characters of ServerVersion, so "10.50.1600"
		/// gives 10. Any parsing error is swallowed and the default is returned.
		/// </summary>
		internal static int GetConnectionVersion(SqlConnection connection)
		{
			int version = 8; // this is the default if it fails.
			try
			{
				if (connection.ServerVersion != null)
				{
					version = int.Parse(connection.ServerVersion.Substring(0, 2));
				}
			}
			catch
			{
			}
			return version;
		}

		/// <summary>
		/// Brings one matched table in line with the new schema. Each visible column either keeps
		/// its SDGField, updated in place, or gets a newly created one. Fields are then pruned and
		/// sorted, and foreign-key, unique and temporal settings are rebuilt in that order.
		/// </summary>
		private static void MapSDGTable(SDGProject sdgProject, SDGTable sdgTable, Database database, Table table, GeneratorManager generatorManager)
		{
			sdgTable.Table = table;
			sdgTable.SDGProject = sdgProject;
			sdgTable.GeneratorManager = generatorManager;

			foreach (IField field in table.Fields)
			{
				// Hidden columns get no SDGField, matching CreateSDGTable.
				if (field.Hidden)
				{
					continue;
				}

				bool primaryKey;
				bool foreignKey;
				bool unique;
				bool allowsNulls;

				GetFieldProperties(table, field, out primaryKey, out foreignKey, out unique, out allowsNulls);

				SDGField sdgField = sdgTable.SDGFields[field.Name];

				bool remapField = false;
				bool changeDetected = false;

				SqlType fieldBaseSqlType = FieldUtils.GetBaseSqlType(field);
				// True for columns whose values the server supplies. Identity counts only when the
				// column is not a foreign key and the table is not set to generate identity data
				// itself.
				bool isGeneratedType = (field.Identity && !foreignKey && !sdgTable.DataGeneratorWillGenerateIdentityData)
									   || (fieldBaseSqlType == SqlType.RowVersion
										   || field.Computed
										   || field.ColumnSet
										   || field.GeneratedAlwaysType != ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums.GeneratedAlwaysType.NotApplicable
										   || field.GraphType != ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums.GraphType.None);
				// A field is rebuilt when it is new, its foreign-key flag or base type changed, or
				// it has no generator. It is also rebuilt when being Default no longer agrees with
				// the server supplying the value; for example, a Default field whose column
				// stopped being computed.
				if (sdgField == null ||
					sdgField.ForeignKey != foreignKey ||
					sdgField.BaseSqlType != FieldUtils.GetBaseSqlType(field) ||
					(sdgField.SDGFieldType == SDGFieldType.Default) != isGeneratedType ||
					sdgField.SDGFieldType == SDGFieldType.NoGeneratorFound)
				{
					remapField = true;
					changeDetected = true;
				}
				else
				{
					if (sdgField.PrimaryKey != primaryKey)
					{
						changeDetected = true;
						sdgField.PrimaryKey = primaryKey;
					}

					// For compatible fields, only these types compare scale, precision or size;
					// other types keep their stored values.
					switch (sdgField.BaseSqlType)
					{
						case SqlType.Decimal:
						case SqlType.DateTimeOffset:
						case SqlType.Time:
						case SqlType.DateTime2:
							// A scale, precision or size change is combined with any primary key
							// change flagged just above.
							changeDetected |= field.Scale != sdgField.Scale || field.Precision != sdgField.Precision || field.DefinedSize != sdgField.DefinedSize;
							sdgField.Scale = field.Scale;
							sdgField.Precision = field.Precision;
							sdgField.DefinedSize = field.DefinedSize;
							break;
						case SqlType.VarChar:
						case SqlType.NVarChar:
						case SqlType.VarBinary:
						case SqlType.Binary:
						case SqlType.NChar:
						case SqlType.Char:
							// A size change is combined with any earlier primary key change
							// flag.
							changeDetected |= !(field.DefinedSize == sdgField.DefinedSize);
							sdgField.DefinedSize = field.DefinedSize;
							break;
					}
				}

				// Compatible fields keep their generator; RemapColumn rebinds them to the new
				// column first.
				if (!remapField)
				{
					//Update Column Name
					RemapColumn(sdgField, sdgTable, field, generatorManager);
					if (sdgField.SDGFieldType == SDGFieldType.Generated)
					{
						//Update Nullable
						if (sdgField.AllowsNulls != allowsNulls)
						{
							// A nullability change is pushed into generators that handle nulls.
							sdgField.AllowsNulls = allowsNulls;
							changeDetected = true;
							if (sdgField.Generator is INullableGenerator)
							{
								((INullableGenerator)sdgField.Generator).NullsAllowed = sdgField.AllowsNulls;
							}
						}

						//Update UniqueConstraint
						if (sdgField.Unique != unique)
						{
							// A uniqueness change is pushed into generators that support it. A
							// field that becomes unique with a generator that cannot be made
							// unique is rebuilt by the block below, because remapField is checked
							// again after this one.
							sdgField.Unique = unique;
							changeDetected = true;
							if (sdgField.Generator is IUniqueableGenerator)
							{
								((IUniqueableGenerator)sdgField.Generator).Unique = unique;
							}
							else if (unique)
							{
								remapField = true;
							}
						}
					}
					if (changeDetected)
					{
						sdgField.SchemaChanged = changeDetected;
						sdgField.SDGTable.SchemaChanged = changeDetected;
					}
				}

				// The replaced field is marked old and a new one is appended with the current
				// count as index. RemoveOldObjects and SortFieldOrder then drop the old one and
				// restore column order and indexes.
				if (remapField)
				{
					if (sdgField != null)
					{
						sdgField.OldObject = true;
					}
					var field2 = CreateSDGField(sdgTable.SDGFields.Count, sdgTable, primaryKey, foreignKey, unique, allowsNulls, database, table, field, generatorManager);
					field2.OldObject = false;
					field2.SchemaChanged = true;
					sdgTable.SchemaChanged = true;
					sdgTable.SDGFields.InnerList.Add(field2);
				}
			}

			RemoveOldObjects(sdgTable);

			SortFieldOrder(sdgTable);

			ForeignKeyEngine.RemapForeignKeyProperties(sdgTable, sdgTable.Table);

			// apply unique constraints after properties have been established
			AddUniqueConstraints(sdgTable);

			ConfigureTemporalTable(sdgTable);
		}

		private static void ConfigureTemporalTable(SDGTable sdgTable)
		{
			// Only tables whose TemporalType is TemporalTable are marked temporal; the history
			// table is copied as given.
			sdgTable.IsTemporal = sdgTable.Table.TemporalType == ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums.TemporalType.TemporalTable;
			sdgTable.TemporalHistoryTable = sdgTable.Table.HistoryTable;
		}

		/// <summary>
		/// Removes fields still marked old, advancing only when nothing is removed, and flags the
		/// table as changed if any field goes.
		/// </summary>
		private static void RemoveOldObjects(SDGTable sdgTable)
		{
			//Remove the old fields
			for (int i = 0; i < sdgTable.SDGFields.Count; )
			{
				if (sdgTable.SDGFields[i].OldObject)
				{
					sdgTable.SDGFields.InnerList.RemoveAt(i);
					sdgTable.SchemaChanged = true;
				}
				else
				{
					i++;
				}
			}
		}

		/// <summary>
		/// Sorts by ColumnID and then rewrites FieldIndex to match each field's position in the
		/// list.
		/// </summary>
		private static void SortFieldOrder(SDGTable sdgTable)
		{
			//Sort the list based on the order given by ZalriLio.DalbeBex.Engine
			sdgTable.SDGFields.InnerList.Sort(new SDGFieldComparer());

			//Set the FieldIndex again
			for (int i = 0; i < sdgTable.SDGFields.Count; i++)
			{
				sdgTable.SDGFields[i].FieldIndex = i;
			}
		}

		private class SDGFieldComparer : IComparer<SDGField>
		{
			public int Compare(SDGField x, SDGField y)
			{
				// Subtracting ColumnIDs orders ascending; ColumnID 3 against 5 gives -2, so the
				// first field sorts earlier.
				return x.Field.ColumnID - y.Field.ColumnID;
			}
		}

		/// <summary>
		/// Rebinds a kept field to the new column and reapplies its saved generator details. The
		/// type name is captured before the reassignment so it can be logged if the generator can
		/// no longer be found. In that case the default generator for the field's parameters
		/// replaces it.
		/// </summary>
		private static void RemapColumn(SDGField sdgField, SDGTable sdgTable, IField field, GeneratorManager generatorManager)
		{
			sdgField.Name = field.Name;
			sdgField.Field = field;
			sdgField.GeneratorManager = generatorManager;
			sdgField.SDGTable = sdgTable;
			sdgField.OldObject = false;
			sdgField.FieldIndex = sdgTable.SDGFields.GetFieldIndex(field.Name);

			if (sdgField.SDGFieldType == SDGFieldType.Generated)
			{
				var genDetails = sdgField.GeneratorDetails.GeneratorTypeName;
				sdgField.AssignGenerator(sdgField.GeneratorDetails, false);

				// Find new Default Generator
				if (sdgField.SDGFieldType == SDGFieldType.NoGeneratorFound)
				{
					s_Log.ErrorFormat("Error trying to assign Generator {0} to field {1}.{2}", genDetails, sdgField.SDGTable.FullyQualifiedName, sdgField.FullyQualifiedName);
					var genParams = new GeneratorParameters(sdgField);
					var newGen = generatorManager.GetDefaultGenerator(genParams);
					sdgField.AssignGenerator(newGen, false);
				}
			}
		}

		/// <summary>
		/// A snapshot source names a snapshot file or a scripts folder, whose scripts are read as the
		/// schema (the window's new project over a scripts folder).
		/// </summary>
		private static void LoadSnapshot(Database database, string fileName)
		{
			// An existing directory is read as a scripts folder; any other path is loaded as a
			// snapshot file.
			if (Directory.Exists(fileName))
			{
				database.Register(fileName, new ZalriLio.DalbeBex.Engine.ReadFromFolder.ScriptDatabaseInformation());
			}
			else
			{
				database.LoadFromDisk(fileName);
			}
		}

		/// <summary>
		/// Chooses the field type. Server-supplied columns become Default with no generator.
		/// Foreign keys get a default generator with the foreign-key flag set, or the ForeignKey
		/// type when none exists. Other columns get a default generator, or NoGeneratorFound when
		/// none exists. Unlike MapSDGTable, the identity test here ignores the table's identity
		/// setting.
		/// </summary>
		private static SDGField CreateSDGField(int fieldIndex, SDGTable sdgTable, bool primaryKey, bool foreignKey, bool unique, bool allowsNulls, Database database, Table table, IField field, GeneratorManager generatorManager)
		{
			SDGFieldType sdgType;
			Generators.Manager.GeneratorDetails generatorDetails;

			SqlType baseTypeType = FieldUtils.GetBaseSqlType(field);
			if ((field.Identity && !foreignKey)
				|| baseTypeType == SqlType.RowVersion
				|| field.Computed
				|| field.ColumnSet
				|| field.GeneratedAlwaysType != ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums.GeneratedAlwaysType.NotApplicable
				|| field.GraphType != ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums.GraphType.None)
			{
				generatorDetails = null;
				sdgType = SDGFieldType.Default;
			}
			else if (foreignKey)
			{
				var generatorParams = new GeneratorParameters(database, table, field, primaryKey, true, unique);
				generatorDetails = generatorManager.GetDefaultGenerator(generatorParams);
				sdgType = SDGFieldType.Generated;
				if (generatorDetails == null)
				{
					sdgType = SDGFieldType.ForeignKey;
				}
			}
			else
			{
				var generatorParams = new GeneratorParameters(database, table, field, primaryKey, false, unique);
				generatorDetails = generatorManager.GetDefaultGenerator(generatorParams);
				sdgType = SDGFieldType.Generated;
				if (generatorDetails == null)
				{
					sdgType = SDGFieldType.NoGeneratorFound;
				}
			}

			return new SDGField(fieldIndex, sdgTable, generatorManager, primaryKey, foreignKey, unique, allowsNulls, sdgType, field, generatorDetails);
		}

		/// <summary>
		/// A column is a primary key if any primary-key index contains it, and unique if it is a
		/// key column, not an included one, of any unique index. It is a foreign key if any key
		/// that does not reference its own table contains it by ColumnID. The key search stops at
		/// the first match.
		/// </summary>
		private static void GetFieldProperties(Table table, IField field, out bool primaryKey, out bool foreignKey, out bool unique, out bool allowsNulls)
		{
			primaryKey = false;
			foreignKey = false;
			unique = false;

			//Remap Primary Keys and Unique Keys
			foreach (Index index in table.Indexes)
			{
				if (DalbeBexIndexHelper.IsPrimaryKey(index))
				{
					if (index.Fields[field.Name] != null)
					{
						primaryKey = true;
					}
				}

				if (DalbeBexIndexHelper.IsUnique(index))
				{
					if (index.Fields[field.Name] != null && !index.Fields[field.Name].Included)
					{
						unique = true;
					}
				}
			}

			allowsNulls = field.AllowNulls;

			//Update ForeignKeys
			foreach (ForeignKey foreignKey1 in table.ForeignKeys)
			{
				//If it is a Self Referencing Key, it will be seen as the referenced table NOT the table it currently exists in
				if (!(ForeignKeyUtils.IsSelfReferencingKey(table, foreignKey1)))
				{
					if (foreignKey1.Fields.Any(fkField => field.ColumnID == fkField.ColumnID))
					{
						foreignKey = true;
					}
				}
				if (foreignKey)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Clears every field's constraints, then builds one constraint per unique index from its
		/// key columns and shares that object among those fields. For example, a unique index on A
		/// and B that includes C adds a constraint over [A, B] to A and B only. Columns without an
		/// SDGField are skipped.
		/// </summary>
		private static void AddUniqueConstraints(SDGTable sdgTable)
		{
			foreach (var field in sdgTable.SDGFields)
			{
				field.SDGUniqueConstraints = new SDGUniqueConstraints();
			}
			foreach (var index in sdgTable.Table.Indexes)
			{
				if (DalbeBexIndexHelper.IsUnique(index))
				{
					var fieldNames = index.Fields.Where(field => !field.Included).Select(field => field.Name).ToList();
					var constraint = new SDGUniqueConstraint(index.Name, fieldNames);
					foreach (var field in index.Fields)
					{
						if (!field.Included)
						{
							sdgTable.SDGFields[field.Name]?.SDGUniqueConstraints.InnerList.Add(constraint);
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens a connection to find the collation and the server and database names. A null
		/// password is replaced with an empty string before the connection string is built.
		/// </summary>
		private static Options GetDalbeBexEngineOptions(ConnectionProperties connectionProperties, out string serverName, out string databaseName)
		{
			bool isCaseSensitive = true;
			Options options = Options.Default;

			((SqlConnectionProperties)connectionProperties).Password = ((SqlConnectionProperties)connectionProperties).Password ?? string.Empty;
			using (SqlConnection connection = new SqlConnection(connectionProperties.ToString()))
			{
				connection.Open();
				//Determine if the database is case sensitive
				using (SqlCommand command = new SqlCommand("SELECT DATABASEPROPERTYEX(db_name(), 'Collation') AS [Collation]", connection))
				{
					// CommandTimeout is in seconds.
					command.CommandTimeout = 6000;
					using (SqlDataReader reader = command.ExecuteReader())
					{
						if (reader.Read())
						{
							string databaseCollation = reader["Collation"] as string;
							if (databaseCollation != null)
							{
								// The database counts as case sensitive unless the collation
								// contains "_CI_", so "Latin1_General_CI_AS" gives false. With no
								// row or a null collation the value stays true.
								isCaseSensitive = (databaseCollation.IndexOf("_CI_", StringComparison.Ordinal)) < 0;
							}
						}
					}
				}

				QueryUtils.GetConnectionDetails(connection, out serverName, out databaseName);
			}

			options = isCaseSensitive ? options.Plus(Options.CaseSensitiveObjectDefinition) : options.Except(Options.CaseSensitiveObjectDefinition);
			return options;
		}

		/// <summary>
		/// This is for creating new SDGTables
		/// </summary>
		private SDGTable CreateSDGTable(SDGProject sdgProject, int tableIndex, Database database, Table table, GeneratorManager generatorManager)
		{
			//Map the SQLTable
			ForeignKeyProperties fkTableProperties = ForeignKeyEngine.CreateForeignKeyProperties(table);

			// Population starts at 1000 rows and is replaced by the configured row count or time
			// in seconds; any other setting type keeps 1000.
			bool includeTable = m_AppOptions.DefaultSelectIncludeTable;
			PopulationDetails populationDetails = new PopulationDetails(1000L);
			switch (m_AppOptions.DefaultRowGenerationSettingsType)
			{
				case PopulationType.RowCount:
					populationDetails.Populate(m_AppOptions.DefaultRowGenerationSettingsNumber);
					break;
				case PopulationType.Time:
					populationDetails.Populate(new TimeSpan(0, 0, m_AppOptions.DefaultRowGenerationSettingsTimeInSeconds));
					break;
			}


			var sdgTable = new SDGTable(tableIndex, includeTable, sdgProject, generatorManager, SDGTableType.Generated, populationDetails, table, fkTableProperties, m_AppOptions.InvalidRowBehaviour);

			// The field index is the column's position in table.Fields, hidden columns included,
			// so indexes can skip numbers until SortFieldOrder runs.
			for (int j = 0; j < table.Fields.Count; j++)
			{
				if (!table.Fields[j].Hidden)
				{
					IField field = table.Fields[j];
					bool primaryKey;
					bool foreignKey;
					bool unique;
					bool allowsNulls;

					GetFieldProperties(table, field, out primaryKey, out foreignKey, out unique, out allowsNulls);

					sdgTable.SDGFields.InnerList.Add(CreateSDGField(j, sdgTable, primaryKey, foreignKey, unique, allowsNulls, database, table, field, generatorManager));
				}
			}

			// Unique constraints are added after all fields exist, so each field can be found by
			// name.
			AddUniqueConstraints(sdgTable);
			return sdgTable;
		}
	}
}
