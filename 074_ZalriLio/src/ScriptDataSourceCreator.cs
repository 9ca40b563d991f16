using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.SQLToolsCommandLine;
using Project = ZalriLio.DalbeBex.Engine.Project;

/// <summary>
/// Exposes some SQLDataCompare.Engine functionality. Allows the 
/// migration of a data source to a folder of scripts
/// </summary>
internal sealed class ScriptDataSourceCreator : DataSourceCreator
{
	// For logging and progress feedback, and allows use of the configured controller.
	private readonly ZalriLio.SQLDataCompare.CommandLine.CommandProcessor processor;

	public ScriptDataSourceCreator(ZalriLio.SQLDataCompare.CommandLine.CommandProcessor processor)
	{
		this.processor = processor;
	}

	/// <summary>
	/// Create a folder of .sql scripts from a data source specified by the dataSource parameter
	/// </summary>
	/// <param name="folderPath"></param>
	/// <param name="dataSource"></param>
	/// <param name="dbInfo"></param>
	/// <param name="options"></param>
	public override void CreateScripts(string folderPath, IDataSource dataSource, ScriptDatabaseInformation dbInfo, ZalriLio.DalbeBex.Engine.Options options)
	{
		// The registered database is disposed when scripting and migration finish, including when
		// a step throws.
		using (Database db = RegisterDatabase(dataSource, options))
		{
			base.CreateScriptsFromDatabase(db, dataSource, folderPath, dbInfo);

			// Project pairing the source with the folder just written, so the migration compares
			// the live data against the new scripts.
			Project dbProject = new Project
				{
					DataSource1 = dataSource,
					DataSource2 = new FolderDataSource(folderPath) { DatabaseInformation = dbInfo },
					ComparisonOptions = options
				};

			// we use a controller to re-use the migrator code from the data compare engine and pipe the results back to output
			CommandProcessor2 controller = new CommandProcessor2(dbProject)
				{
					RawDB1 = db,
					Parameters = processor.Parameters,
				};

			// Only the first task batch runs here; the second is queued only after it completes,
			// so a failure or cancellation skips it.
			controller.AddTasks(38);

			// log what's happening
			Logger.Verbose(string.Format(ZalriLio.SQLDataCompare.CommandLine.Strings.RegisteringScriptsForDataMigrationLog, folderPath));

			// The processor runs tasks on its current controller, so this must be set before
			// RunPendingTasks is called.
			processor.SetSyncController(controller);

			ProgressExecResult result = processor.RunPendingTasks(ZalriLio.SQLDataCompare.CommandLine.Strings.DataMigrationError);
			if (result == ProgressExecResult.Completed)
			{
				controller.AddTasks(384);
				result = processor.RunPendingTasks(ZalriLio.SQLDataCompare.CommandLine.Strings.DataMigrationError);
			}
			switch (result)
			{
				case ProgressExecResult.Completed:
					Logger.Verbose(ZalriLio.SQLToolsCommandLine.Strings.LOG_OK);
					break;
				case ProgressExecResult.Aborted:
					processor.ProcessThreadException();
					break;
				case ProgressExecResult.Cancelled:
					ExitCode.Value = ExitCodes.ExecutionAborted;
					Logger.Log(ZalriLio.SQLToolsCommandLine.Strings.LOG_CANCELLED);
					break;
			}
		}
	}
}
