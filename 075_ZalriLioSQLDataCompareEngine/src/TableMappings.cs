using System.Linq;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums;
using ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex;
using ZalriLio.SQLDataCompare.Engine.SQLProvider;

namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// This class is a collection of TableMapping objects, each of which represent a mapping
	/// between two database tables.
	/// </summary>
	public class TableMappings : DataCompareMappings<TableMapping, ViewTableSuperClass>
	{
		/// <summary>
		/// Constructor - creates an empty TableMappings object.
		/// </summary>
		public TableMappings()
			: base(PrepareString)
		{
			Options = new EngineDataCompareOptions ();
		}

		/// <summary>
		/// Constructor - creates a new TableMapping object based on the contents of another (via its interface).
		/// </summary>
		/// <param name="tableMappings">An existing TableMappings object on which to base the new object</param>
		public TableMappings(Mappings<TableMapping, ViewTableSuperClass, EngineDataCompareOptions> tableMappings) : base(tableMappings)
		{
		    if(tableMappings == null)
		    {
		        throw new System.ArgumentNullException("tableMappings");
		    }
		}

		internal bool ShouldIncludeInternal(ViewTableSuperClass obj1, ViewTableSuperClass obj2, object extra)
		{
			return ShouldInclude(obj1, obj2, extra);
		}

		///<summary>
		/// This is a Virtual Method which allows you to define if two tables of views should be joined or not.
		/// This allows you to avoid wasting time and resources joining tables which you know you shouldn't do, for
		/// example different schemas.
		/// The default behaviour returns true when no owners are given, otherwise it compares the owner with the given one.
		///</summary>
		protected override bool ShouldInclude(ViewTableSuperClass obj1, ViewTableSuperClass obj2, object extra)
		{
			if(obj1 == null && obj2 == null)
			{
				throw new MappingException("ShouldInclude() called with null arguments.");
			}

			if(extra == null)
			{
				return true;
			}

			string[] owners = (string[])extra;
			string prefix = null;
			string owner = null;
			if(obj1 != null)
			{
				prefix = obj1.Owner;
				owner = owners[0];
			}

			// When both objects are present, the second object's owner decides the result.
			if(obj2 != null)
			{
				prefix = obj2.Owner;
				owner = owners[1];
			}
			// Both names are normalised with the mapping options, so for example case can be
			// ignored before Equals.
			prefix = EngineDataCompareOptions.PrepareString(Options.MappingOptions, prefix);
			owner = EngineDataCompareOptions.PrepareString(Options.MappingOptions, owner);
			return (prefix.Equals(owner));
			
		}

		///<returns>
		///This method allows to create mappings between tables contained in the given database.
		///</returns>
		///<param name="in1">Tables in first database</param>
		///<param name="in2">Tables in second database</param>
		public void CreateMappings(IDatabaseObjects<Table> in1, IDatabaseObjects<Table> in2)
		{
			CreateMappings(in1, in2, null, true);
			// Period columns are excluded after the mappings exist, because the exclusion works on
			// field mappings.
			ExcludeGeneratedAlwaysFromTemporalTables();
		}

		///<param name="db1">SQL database containing the tables represented by the source folder Index</param>
		///<param name="db2">SQL database containing the tables represented by the target folder Index</param>
		public void PrepareScriptIndexes(IDatabase db1, IDatabase db2)
		{
			ProviderType db1Type = SQLProviderFactory.GetSQLProviderType(db1);
			ProviderType db2Type = SQLProviderFactory.GetSQLProviderType(db2);

			if (db1Type != ProviderType.Scripts && db2Type != ProviderType.Scripts)
				return;

			IDatabase scriptsDb, realDb;

			// When both sides are script folders, the second is used as the database whose indexes
			// are copied.
			if (db1Type == ProviderType.Scripts && db2Type == ProviderType.Scripts)
			{
				scriptsDb = db1;
				realDb = db2;
			}
			else
			{
				scriptsDb = db1Type == ProviderType.Scripts ? db1 : db2;
				realDb = db1Type != ProviderType.Scripts ? db1 : db2;
			}

			// Loop over scripts tables
			foreach (Table table in scriptsDb.Tables)
			{
			    //restore indixes to the state they would have been, had they not been cleared on value type comparisons are switched on
			    table.Indexes.Clear();

				Table realTable = realDb.Tables[table.FullyQualifiedName];

				// Tables missing from the real database, or with no indexes there, get no indexes.
				if (realTable == null || !realTable.Indexes.Any())
					continue;

				// Initialize index structure for the given table
			    var sfi = new ScriptFileIndex(scriptsDb.CaseSensitive);
				sfi.InitializeIndex(table);

				// Loop over indexes for our real table
				foreach (ZalriLio.DalbeBex.Engine.Index realIndex in realTable.Indexes)
				{
					// Each real index column becomes a sort key; a column that is not Descending
					// sorts ascending.
					var realIndexFieldSorting = realIndex.Fields
						.Select(field => new ScriptFileSortParams(field.Name, !field.Descending, null, default(ComparisonOptions), default(ZalriLio.Shared.SQL.Server.SQLVersion), false))
						.ToList();

					// We can use the ScriptFileIndex to check if we can use an index on our table for this index.
					if (!sfi.CanIndex(realIndexFieldSorting))
						continue;

					// Only relational indexes can be copied onto the scripts table
					RelationalIndex ri = realIndex as RelationalIndex;
					// Only relational indexes can be copied; other index kinds are skipped even
					// when the script index could support them.
					if (ri == null)
						continue;

					RelationalIndex newIndex = new RelationalIndex(ri, table);
					// Add the relational index
					table.Indexes.Add(newIndex);
				}
			}
		}

		internal void CreateMappingsInternal(Tables in1, Tables in2, object extra, bool useFullName)
        {
        	CreateMappings(in1, in2, extra, useFullName);
        }

		internal void CreateMappingsInternal(Views in1, Views in2, object extra, bool useFullName)
		{
			CreateMappings(in1, in2, extra, useFullName);
		}

		///<returns>This method allows to create mappings between views contained in the given database.</returns>
		///<param name="in1">Views in first database</param>
		///<param name="in2">Views in second database</param>
		public void CreateMappings(Views in1, Views in2)
		{
			CreateMappings(in1, in2, null, true);
		}

		///<returns>This method joins the given tables and maps their fields and indexes</returns>
		///<param name="obj1">Table in first database</param>
		///<param name="obj2">Table in second database</param>
		public override TableMapping Join(ViewTableSuperClass obj1, ViewTableSuperClass obj2)
		{
			return MapFieldsAndIndexes(obj1, obj2);
		}

		private TableMapping MapFieldsAndIndexes(ViewTableSuperClass obj1, ViewTableSuperClass obj2)
		{
			if((obj1 == null) && (obj2 == null))
			{
				throw new System.ArgumentException("TableMappings.Join must called with ViewTableSuperClass arguments.");
			}

			// A mapping with both sides starts as Success; a one-sided mapping starts as
			// UnableToCompare.
			var mapping = CreateTableMapping(obj1, obj2);

			// Mapping.Obj2 is checked rather than obj2, so the first branch covers a missing
			// target.
			if (mapping.Obj2 == null)
			{
				MapFieldsAndIndexesForNoTargetTable(mapping);
			}
			else if (obj1 == null)
			{
				MapFieldsAndIndexesForNoSourceTable(mapping);
			}
			else
			{
				MapSourceAndTargetFieldsAndIndexes(mapping);
			}

			Add(mapping);
			return mapping;
		}

		private TableMapping CreateTableMapping(ViewTableSuperClass obj1, ViewTableSuperClass obj2) {
			TableMapping mapping;

			if (obj1 != null && obj2 != null)
			{
				mapping = new TableMapping(obj1, obj2, TableMappingStatus.Success);
			}
			else
			{
				mapping = new TableMapping(obj1, obj2, TableMappingStatus.UnableToCompare);
			}
			
			mapping.FieldMappings.Options = Options;
			mapping.IndexMappings.Options = Options;
			return mapping;
		}

		private static void CreateFieldMappings(FieldMappings fieldMappings, Fields sourceFields, Fields targetFields)
		{
			fieldMappings.CreateMappings(sourceFields, targetFields);
		}

		private static void MapSourceAndTargetFieldsAndIndexes(TableMapping mapping)
		{
			CreateFieldMappings(mapping.FieldMappings, mapping.Obj1.Fields, mapping.Obj2.Fields);
			mapping.SetupIndexMappings();

			// Only a fully successful mapping can be downgraded; any field that fails or is
			// excluded makes it PartialSuccess.
			if (mapping.Status != TableMappingStatus.Success)
				return;

			foreach (var fieldMapping in mapping.FieldMappings)
			{
				if ((fieldMapping.Status == FieldMappingStatus.Success) && fieldMapping.Include)
					continue;
				mapping.Status = TableMappingStatus.PartialSuccess;
				return;
			}
		}

		private void MapFieldsAndIndexesForNoSourceTable(TableMapping mapping) {
			CreateFieldMappings(mapping.FieldMappings, null, mapping.Obj2.Fields);
			// A table existing only in the second database is included only when rows on one side
			// only are wanted.
			if (false)
			{
				mapping.Status = TableMappingStatus.Success;
				mapping.Include = true;
			}
			mapping.SetupIndexMappings();
		}

		private void MapFieldsAndIndexesForNoTargetTable(TableMapping mapping) {
			CreateFieldMappings(mapping.FieldMappings, mapping.Obj1.Fields, null);
			// A table existing only in the first database is included only when rows on two side
			// only are wanted.
			if ((Options.MappingOptions & MappingOptions.MissingFrom2AsInclude) == MappingOptions.MissingFrom2AsInclude)
			{
				mapping.Status = TableMappingStatus.Success;
				mapping.Include = true;
			}
			mapping.SetupIndexMappings();
		}

		/// <summary>
		/// Period start and end columns of system-versioned tables are excluded from comparison.
		/// </summary>
		internal void ExcludeGeneratedAlwaysFromTemporalTables()
		{
			foreach(var mapping in this)
			{
				foreach (var field in mapping.FieldMappings)
				{
					// The first object's column is checked first; a period column on the second
					// side is only examined when the first side's column is not one.
					if (
						field.Obj1?.Field?.GeneratedAlwaysType == GeneratedAlwaysType.AsRowStart ||
						field.Obj1?.Field?.GeneratedAlwaysType == GeneratedAlwaysType.AsRowEnd
					)
					{
						ExcludeGeneratedAlwaysColumn(field, field.Obj1.Field);
					}
					else if(
						field.Obj2?.Field?.GeneratedAlwaysType == GeneratedAlwaysType.AsRowStart ||
						field.Obj2?.Field?.GeneratedAlwaysType == GeneratedAlwaysType.AsRowEnd
					)
					{
						ExcludeGeneratedAlwaysColumn(field, field.Obj2.Field);
					}
				}
			}
		}

		/// <summary>
		/// Excludes the column and records an informational message naming it and both mapped
		/// sides.
		/// </summary>
		private static void ExcludeGeneratedAlwaysColumn(FieldMapping field, IField column)
		{
			field.Include = false;
			field.Messages.Add(new Message(
				"exclude",
				"Column mapping excluded",
				column,
				ZalriLio.Shared.ComparisonInterfaces.Deployment.WarningSeverity.Information,
				$"Excluded {column.FullyQualifiedName} because it is GENERATED ALWAYS AS {column.GeneratedAlwaysType}",
				field.Obj1?.FullyQualifiedName,
				field.Obj2?.FullyQualifiedName
			));
		}
	}
}
