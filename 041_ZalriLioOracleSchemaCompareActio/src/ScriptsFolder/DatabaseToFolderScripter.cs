/*
 * Scripts the live database's selected schemas into a scripts folder. It builds a model of
 * whatever the folder already holds, compares the database against that model with every
 * difference included, then hands the comparison to SyncFolder to write the scripts. Options come
 * from the constructor unless passed to Script directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.Common.ObjectModel;
using Parser;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder
{
	public class DatabaseToFolderScripter : ICancellable
	{
		readonly string m_Folder;
		readonly ISchemaCompareDatabase m_Database;
		/// <summary>
		/// Falls back to Options.Default when the two-argument constructor is used; the
		/// parameterless Script passes this field on.
		/// </summary>
		private ObjectModel.Options m_Options;

		public IOracleDatabase Database
		{
			get { return m_Database; }
		}

		public DatabaseToFolderScripter(ISchemaCompareDatabase database, string folder)
		{
			m_Database = database;
			m_Folder = folder;
			m_Options = ObjectModel.Options.Default;
		}

		public DatabaseToFolderScripter(ISchemaCompareDatabase database, string folder, ObjectModel.Options options)
		{
			m_Database = database;
			m_Folder = folder;
			m_Options = options;
		}

		/// <summary>
		/// Initiates the scripting.
		/// </summary>
		public void Script()
		{
			Script(m_Options);
		}

		/// <summary>
		///  Initiates the scripting with choice to filter output
		/// </summary>
		/// <param name="options">The options, this is passed when called by CI</param>
        /// <param name="schemaMapping">The schema mapping, this is passed when called by CI</param>
		public void Script(ObjectModel.Options options, IDictionary<string, string> schemaMapping = null)
		{
			Directory.CreateDirectory(m_Folder);
			// Only schemas whose dictionary value is true are populated, compared and mapped.
			ScriptsFolderPopulator populator = new ScriptsFolderPopulator(m_Folder, m_Database.DatabaseVersion, m_Database.Schemas.Where(x => x.Value).Select(x => x.Key), null, options);
			populator.Initialize();
			populator.Populate();
            // Without a supplied mapping, each selected schema maps to itself, for example HR to
            // HR.
            var mapping = schemaMapping ?? m_Database.Schemas.Where(x => x.Value).Select(x => x.Key).ToDictionary(x => x, x => x);
			DatabaseComparison comparison = new DatabaseComparison(m_Database, populator.Database, mapping, options, false);
			comparison.Compare();
			// Every difference is marked for inclusion, so the sync writes all of them rather than
			// a chosen subset.
			comparison.IncludeAll();

			// With ExcludeTargetSchemaName set, a schema-removing mapper is built from the owner
			// mapping; otherwise a plain dictionary mapper is used.
			var schemaMapper = options[Option.ExcludeTargetSchemaName] ?
			    new SchemaRemovingObjectMapper(comparison.OwnerMapping)
				: new DictionaryObjectMapper(comparison.OwnerMapping);

			var syncTask = new SyncFolder(comparison, schemaMapper, null, null, null);
			syncTask.Execute();
		}

		public void CancelOperation()
		{
		}

		public StatusEventHandler Status { get; set; }

		/// <summary>
		/// This explicit interface property has its own storage, separate from the public Status
		/// above.
		/// </summary>
		StatusEventHandler ICancellable.Status { get; set; }
	}
}
