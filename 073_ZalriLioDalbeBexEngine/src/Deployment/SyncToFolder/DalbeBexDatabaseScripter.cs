/*
 * Writes a source database into a scripts folder by loading the folder's current contents as a
 * target Database, comparing the source against it, and executing the resulting script
 * synchronization actions. The public DeployToFolder builds the options for this run, registers
 * the target, and passes both to the private overload. That overload turns the Differences into a
 * Work and runs Check before Execute. The target Database is disposed once the private overload
 * returns or throws.
 */
using System.IO;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.DatabaseFromFolderPopulator;
using ZalriLio.Shared.ComparisonInterfaces;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder
{
	public class DalbeBexDatabaseScripter : IDatabaseScripter<Database>
	{
		private readonly Options m_Options;
	    private readonly ScriptDatabaseInformation m_DbInfo;
		private readonly IFileNameGenerator m_Generator;

		public DalbeBexDatabaseScripter(Options options, IFileNameGenerator generator, ScriptDatabaseInformation dbInfo)
		{
			m_Options = options;
			m_Generator = generator;
			m_DbInfo = dbInfo;
		}

		public void DeployToFolder(Database sourceDatabase, DirectoryInfo targetScriptsFolder)
		{
			EngineLogger.Engine.LogInformation("Start SaveToFolder: {0}", targetScriptsFolder.FullName);

			Options deploymentOptions = GetDeploymentOptions(sourceDatabase, targetScriptsFolder);
			using(Database targetDatabase = RegisterTarget(targetScriptsFolder, deploymentOptions))
			{
				DeployToFolder(sourceDatabase, targetDatabase, deploymentOptions);
			}
		}

		/// <summary>
		/// Starts from the constructor's options, adds CaseSensitiveObjectDefinition when the
		/// source is case sensitive, and then merges in options read from the target folder.
		/// </summary>
		private Options GetDeploymentOptions(IDatabase sourceDatabase, DirectoryInfo targetScriptsFolder)
		{
			Options options = m_Options;
			if (sourceDatabase.CaseSensitive)
				options = options.Plus(Options.CaseSensitiveObjectDefinition);
			options = options.WithOptionsFromFolder(targetScriptsFolder.FullName);
			return options;
		}

		/// <summary>
		/// Loads the existing folder contents into a fresh Database, which is used as the
		/// comparison target.
		/// </summary>
		private Database RegisterTarget(DirectoryInfo targetScriptsFolder, Options options)
		{
			var db = new Database();
			db.Register(targetScriptsFolder.FullName, m_DbInfo, options);
			return db;
		}

		/// <summary>
		/// Status is copied from the source onto the Work and again onto its
		/// ScriptSynchronizationActions before Check and Execute run, in that order.
		/// </summary>
		private void DeployToFolder(IDatabase sourceDatabase, Database targetDatabase, Options options)
		{
			Differences differences = sourceDatabase.CompareWith(targetDatabase, options);
			var work = new Work {Status = sourceDatabase.Status};
			work.BuildFromDifferences(differences, options, true, m_DbInfo, m_Generator);
			work.ScriptSynchronizationActions.Status = sourceDatabase.Status;
			work.ScriptSynchronizationActions.Check();
			work.ScriptSynchronizationActions.Execute();
		}
	}
}
