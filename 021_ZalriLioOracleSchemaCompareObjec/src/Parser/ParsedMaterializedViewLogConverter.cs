/*
 * Parses the text of a CREATE MATERIALIZED VIEW LOG script and turns it into a materialized view
 * log object for the compare database. ParseAndConvert parses the text, wraps the statement in a
 * converter, and Convert copies its options, storage and columns onto a new MaterializedViewLog.
 * Columns are bound to the table found in the database's Tables under the remapped schema and the
 * log's name. The ignore rules are checked only after conversion, and a skipped log is returned as
 * null.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.Utils;

namespace Parser
{
	internal class ParsedMaterializedViewLogConverter
	{
		/// <summary>
		/// Parsed statement that Convert and the Get helpers all read from.
		/// </summary>
		private readonly ICreateMaterializedViewLogStatement m_Statement;

		private ParsedMaterializedViewLogConverter(ICreateMaterializedViewLogStatement statement)
		{
			m_Statement = statement;
		}

		public static IMaterializedViewLog ParseAndConvert(IFolderSchemaMapper schemaMapper, string fileContents, SchemaCompareDatabase database)
		{
			var parser = new SqlParser();
			var statement = parser.ParseMaterializedViewLog(fileContents);
			var converter = new ParsedMaterializedViewLogConverter(statement);
			var mView = converter.Convert(schemaMapper, database, fileContents);
			// Conversion always runs, even for a skipped log; the ignore check only decides
			// whether the caller gets the object or null.
			return IgnoreRulesSkip(statement, database) ? null : mView;
		}

		private static bool IgnoreRulesSkip(ICreateMaterializedViewLogStatement statement, SchemaCompareDatabase database)
		{
			// With no ignore rules, or a filter that is not active, nothing is skipped.
			if (database.IgnoreRules == null || !database.IgnoreRules.IsActiveFilter)
				return false;

			if (database.IgnoreRules.IsSkipped("materializedView", statement.Name.Name))
				return true;

			return false;
		}

		private IMaterializedViewLog Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database, string fileContents)
		{
			// Turns the refresh mode text into the RefreshMode enum, with Fast passed as the
			// default.
			var refreshMode = EnumUtils.ParseOrDefault(m_Statement.RefreshMode, RefreshMode.Fast, true);
			Func<string, string, TableObject> getTable = (schema, name) =>
				{
					ITable table = null;
					database.Tables.TryGetValue(schema, name, out table);
					return table as TableObject;
				};
			// If no table exists under the remapped schema and name, or it is not a TableObject,
			// getTable returns null and the log gets an empty column collection.
			var columns = GetColumns(m_Statement.Columns, getTable(schemaRemapper.GetRemappedSchema(m_Statement.Name.Schema), m_Statement.Name.Name));
			var mView = new MaterializedViewLog(schemaRemapper.GetRemappedSchema(m_Statement.Name.Schema), m_Statement.Name.Name, database)
			{
				PrimaryKey = m_Statement.PrimaryKey,
				RowID = m_Statement.RowID,
				ObjectID = m_Statement.ObjectID,
				Sequence = m_Statement.Sequence,
				IncludeNewValues = m_Statement.IncludeNewValues,
				RefreshMode = refreshMode,
				RefreshModeStagingLog = m_Statement.RefreshModeStagingLog,
				CommitScn = m_Statement.CommitScn,

				PurgeAsync = m_Statement.PurgeAsync,
				PurgeDeferred = m_Statement.PurgeDeferred,
				PurgeStart = m_Statement.PurgeStart(fileContents) ?? String.Empty,
				PurgeInterval = m_Statement.PurgeInterval(fileContents) ?? String.Empty,

				ParallelDegree = m_Statement.ParallelDegree,
				ParallelInstances = m_Statement.ParallelInstances,
				Storage = GetStorage(),
				Columns = columns
			};

			return mView;
		}

		private TableStorage GetStorage()
		{
			var storage = new TableStorage
			{
				Tablespace = m_Statement.TablespaceId,
				Logging = m_Statement.Logging
			};

			GetPhysicalAttributes(storage);
			GetStorageClause(storage);

			return storage;
		}

		private void GetStorageClause(TableStorage storage)
		{
			foreach (var attribute in m_Statement.StorageClause)
			{
				// Keys other than these six are ignored, and a repeated key leaves the last value
				// it had.
				switch (attribute.Key)
				{
					case "INITIAL":
						storage.InitialExtent = attribute.Value;
						break;
					case "NEXT":
						storage.NextExtent = attribute.Value;
						break;
					case "MINEXTENTS":
						storage.MinExtents = attribute.Value;
						break;
					case "MAXEXTENTS":
						storage.MaxExtents = attribute.Value;
						break;
					case "FREELISTS":
						storage.FreeLists = attribute.Value;
						break;
					case "FREELIST GROUPS":
						storage.FreelistGroups = attribute.Value;
						break;
				}
			}
		}

		private void GetPhysicalAttributes(TableStorage storage)
		{
			foreach (var attribute in m_Statement.PhysicalAttributes)
			{
				// Only these three physical attributes are copied; any other key is dropped.
				switch (attribute.Key)
				{
					case "PCTFREE":
						storage.PctFree = (byte?) attribute.Value;
						break;
					case "PCTUSED":
						storage.PctUsed = (byte?) attribute.Value;
						break;
					case "INITRANS":
						storage.IniTrans = (byte?) attribute.Value;
						break;
				}
			}
		}

		private ColumnCollection GetColumns(IList<string> Columns, TableObject parent)
		{
			var columns = new ColumnCollection();
			// Positions are zero-based in statement order, so columns A and B get 0 and 1.
			int position = 0;
			if (parent != null)
			{
				foreach (var jColumn in Columns)
				{
					columns.Add(new Column(parent, jColumn, position++));
				}
			}
			return columns;
		}
	}
}
