/*
 * Drives the data compare command line. LoadProject builds the project from a file or from
 * parameters and resolves the compare options, then folds -include and -exclude into the record
 * session settings. GetController creates the CommandProcessor2 that the base keeps, and the
 * Controller property casts it back. SetupControllerSynchronizationTasks queues work only once the
 * second data source names a server and a database, and TasksSuccess prints the table report.
 * SetSyncController lets ScriptDataSourceCreator install its own controller, and
 * SqlDataCompareLicenceDialog supplies the licence dialog's product, icon and captions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLToolsCommandLine;
using ZalriLio.SQLToolsCommandLine.Licencing;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;
using Project = ZalriLio.DalbeBex.Engine.Project;

namespace ZalriLio.SQLDataCompare.CommandLine
{
	/// <summary>
	/// The main class that will be executed when SQLDataCompare.exe is launched
	/// </summary>
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = CommandProcessor.ZalriLioPublicKey)]
	public sealed class CommandProcessor : SQLToolsCommandLine.CommandProcessor
	{
		/// <summary>
		/// Key named by the StrongNameIdentityPermission link demands on this class and on
		/// DataCompareOptionsResolver, so only callers signed with the matching key may link to
		/// them.
		/// </summary>
		internal const string ZalriLioPublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9";

		/// <summary>
		/// The name of the application
		/// </summary>
		private static readonly string productName = String.Concat("SQL Data Compare ", typeof(CommandProcessor).Assembly.GetName().Version.Major);

		/// <summary>
		/// Creates a SQLDataCompare command line processor
		/// </summary>
		/// <param name="parms"></param>
		public CommandProcessor(Parameters parms) : base(parms) {}

		/// <summary>
		/// Returns the licence dialog suitable to this CommandProcessor instance
		/// </summary>
		/// <returns></returns>
		protected override LicenceDialog GetLicenceDialog()
		{
			return new SqlDataCompareLicenceDialog ();
		}

		/// <summary>
		/// Get the Controller for this CommandProcessor instance
		/// </summary>
		/// <param name="project"></param>
		/// <returns></returns>
		protected override IController GetController(Project project)
		{
			var controller = new CommandProcessor2(project);
			// Projects built from parameters have no file name and so get SetMappingsFlag(false).
			// Forcing follows IncludeIdenticalSpecified, which this class widens to cover
			// exporting identical tables.
			if (project.FileName == null)
				controller.SetMappingsFlag(false);
			controller.SetForced(IncludeIdenticalSpecified());
			return controller;
		}

		protected override DataSourceCreator GetDataSourceCreator()
		{
			return new ScriptDataSourceCreator(this);
		}

		protected override string ProductName
		{
			get { return productName; }
		}

		/// <summary>
		/// Hides the base property with a cast. A controller of another type in the base would
		/// throw InvalidCastException here, while null passes through.
		/// </summary>
		new internal CommandProcessor2 Controller
		{
			get { return (CommandProcessor2) base.Controller; }
		}

		internal void SetSyncController(CommandProcessor2 controller)
		{
			base.Controller = controller;
		}

		internal Parameters Parameters
		{
			get { return base.Parameters; }
		}

		internal Project Project
		{
			get { return base.Project;}
		}

		/// <summary>
		/// Load the project, either from a file, or create one from parameters
		/// To be called after a successful Initialize().
		/// </summary>
		protected override void LoadProject()
		{
			base.Project = this.InitializeProject();

			// These defaults for parameter-built projects are set before the resolver and
			// HandleIncludeExcludeOptions run, so command-line options can still change them.
			if ( String.IsNullOrEmpty(Project.FileName) )
			{
				Project.DCOptions.SqlOptions |= SqlOptions.OutputComments;
				Project.SessionSettings &= ~SessionSettings.IncludeIdenticalRecords;
			}

			// The resolver starts from a clone of the project's options, and its result replaces
			// them.
			Project.DCOptions = new DataCompareOptionsResolver().ResolveCompareOptions(Parameters, Project.DCOptions);
			HandleIncludeExcludeOptions();
		}

		/// <summary>
		/// Transforms the combination of -include and -exclude parameters into either a subtractive or additive
		/// session settings combination.
		/// </summary>
		private void HandleIncludeExcludeOptions()
		{
			SessionSettings sessionSettings = this.Project.SessionSettings;
			IList includeParams = (IList)this.Parameters["include"];
			if (includeParams != null)
			{
				bool gotAdditiveSetting = false; //Used to determine if there are any restricting options to switch the default option settings
				SessionSettings incSessionSettings = 0;
				foreach (IList list in includeParams)
				{
					foreach (string setting in list)
					{
						// Unrecognised words are ignored, here and in the exclude loop.
						switch (setting.ToLowerInvariant())
						{
							case "identical":
								incSessionSettings |= SessionSettings.IncludeIdenticalRecords;
								break;

							case "different":
								incSessionSettings |= SessionSettings.IncludeDifferentRecords;
								gotAdditiveSetting = true;
								break;

							case "missing":
								incSessionSettings |= SessionSettings.IncludeRecordsInOne;
								gotAdditiveSetting = true;
								break;

							case "additional":
								incSessionSettings |= SessionSettings.IncludeRecordsInTwo;
								gotAdditiveSetting = true;
								break;
						}
					}
				}

				// Example: start with all four record kinds included. -include:missing clears them
				// and leaves only IncludeRecordsInOne. -include:identical alone sets no additive
				// flag, so it only adds identical records to the current settings.
				if (gotAdditiveSetting)
					sessionSettings = sessionSettings & ~(SessionSettings.IncludeRecordsInTwo | SessionSettings.IncludeRecordsInOne | SessionSettings.IncludeDifferentRecords | SessionSettings.IncludeIdenticalRecords);

				sessionSettings |= incSessionSettings;
			}
			IList excludeParams = (IList)this.Parameters["exclude"];
			if (excludeParams != null)
			{
				foreach (IList list in excludeParams)
				{
					foreach (string setting in list)
					{
						// Excludes run after includes, so -include:identical -exclude:identical
						// leaves identical records off.
						switch (setting != null ? setting.ToLowerInvariant() : null)
						{
							case "identical":
								sessionSettings = sessionSettings & ~SessionSettings.IncludeIdenticalRecords;
								break;
							case "different":
								sessionSettings = sessionSettings & ~SessionSettings.IncludeDifferentRecords;
								break;
							case "missing":
								sessionSettings = sessionSettings & ~SessionSettings.IncludeRecordsInOne;
								break;
							case "additional":
								sessionSettings = sessionSettings & ~SessionSettings.IncludeRecordsInTwo;
								break;
						}
					}
				}
			}
			this.Project.SessionSettings = sessionSettings;
		}

		/// <summary>
		/// Verify that a project was loaded or created
		/// </summary>
		/// <returns></returns>
		private bool VerifyDatasource()
		{
			// True only when the second data source has both a server name and a database name.
			return (!String.IsNullOrEmpty(Controller.Project.DataSource2.ServerName) &&
			        !String.IsNullOrEmpty(Controller.Project.DataSource2.DatabaseName));
		}

		protected override bool IncludeIdenticalSpecified()
		{
			// Export together with exportidenticaltables also counts as asking for identical
			// records.
			return base.IncludeIdenticalSpecified() || (this.Parameters["export"] != null && this.Parameters["exportidenticaltables"] != null);
		}

		/// <summary>
		/// Get the tasks for data migration
		/// </summary>
		protected override bool SetupControllerSynchronizationTasks()
		{
			// Without a complete second data source, nothing is queued and false is returned.
			if (!this.VerifyDatasource())
				return false;

			// Task set 384 is the same one ScriptDataSourceCreator queues after its first pass
			// completes.
			Controller.AddTasks(384);
			return true;
		}

		protected override void TasksSuccess()
		{
			Logger.Log(ZalriLio.SQLDataCompare.CommandLine.Strings.OperationCompletedStatus);
			// The report is printed after the completion status and before the verbose OK line. It
			// uses both raw databases and the session's table differences.
			new TableDifferencePrinter(this)
				.PrintDifferences(Controller.RawDB1, Controller.RawDB2, Controller.Session.TableDifferences);
			Logger.Verbose(ZalriLio.SQLToolsCommandLine.Strings.LOG_OK);
		}

		protected override void ProcessThreadException(Exception e)
		{
			// Provider exceptions become fatal execution errors; all others go to the base
			// handling.
			if (e is SqlProviderException)
				FatalExecutionExceptionHelper.Throw(ExitCodes.FatalExecutionError, e);
			base.ProcessThreadException(e);
		}

		internal bool IsObjectSelected(string objectName)
		{
			// Before a controller exists, no object counts as selected.
			if(Controller == null) return false;
			return Controller.ContainsViewName(objectName);		
		}
	}
}

internal class SqlDataCompareLicenceDialog : LicenceDialog
{
	public SqlDataCompareLicenceDialog()
	{
		// The product is described with a fixed ID and version numbers, and the icon comes from a
		// resource embedded in the executing assembly.
		base.Product = new Product("SQL Data Compare", 
			ProductID.DataCompare, 9, 0, "Blob2");
		Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ZalriLio.SQLDataCompare.CommandLine.Product.ico");
		base.Icon = new System.Drawing.Icon(stream);
	}

	protected override string GetTextItem(string name)
	{
		switch(name)
		{
			case "Title" :
				return "SQL Data Compare Command Line";
			case "Welcome" :
				return "Welcome to the SQL Data Compare Command Line from ZalriLio Software";
			case "Activate" :
				return "Activate my copy of SQL Data Compare Command Line...";
			case "ReActivate" :
				return "ReActivate my copy of SQL Data Compare Command Line...";
		}
		// Captions exist only for the four keys above; any other name yields null.
		return null;
	}
}
