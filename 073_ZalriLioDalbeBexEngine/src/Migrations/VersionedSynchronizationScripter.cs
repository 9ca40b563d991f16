using ZalriLio.Shared.SQL.ExecutionBlock;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
	/// <summary>
	/// Scripts the database-level extended properties (names in MigrationsHelper) that record the
	/// source-control revision and folders a database was synchronized to.
	/// </summary>
	internal static class VersionedSynchronizationScripter
	{
		internal static void GenerateExtendedProperties(ExecutionBlock executionBlock, string version,
														ScriptsFolderLocation scriptFolderLocation,
														MigrationsV1FolderLocation migrationFolderLocation)
		{
			SetDatabaseExtendedProperty(executionBlock, MigrationsHelper.VersionExtendedPropertyName, version);
			SetDatabaseExtendedProperty(executionBlock, MigrationsHelper.ScriptFolderLocationExtendedPropertyName, scriptFolderLocation?.Xml);
			SetDatabaseExtendedProperty(executionBlock, MigrationsHelper.MigrationFolderLocationExtendedPropertyName, migrationFolderLocation?.Xml);
		}

		/// <summary>
		/// The old value is dropped first; a null value leaves the property unset.
		/// </summary>
		private static void SetDatabaseExtendedProperty(ExecutionBlock executionBlock, string name, string value)
		{
			var sqlName = SqlScriptsHelper.SQLString(name);
			executionBlock.AddBatch(string.Format("IF EXISTS (SELECT 1 FROM sys.extended_properties WHERE class = 0 AND name = {0})\r\nEXEC sp_dropextendedproperty {0}", sqlName));
			executionBlock.AddBatchMarker();
			if (value == null)
				return;
			executionBlock.AddBatch(string.Format("EXEC sp_addextendedproperty {0}, {1}", sqlName, SqlScriptsHelper.SQLString(value)));
			executionBlock.AddBatchMarker();
		}
	}
}
