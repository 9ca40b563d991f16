using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.Utils.ProgressTasks;
using ZalriLio.SQLToolsCommandLine.Licencing;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;

namespace ZalriLio.SQLToolsCommandLine
{
    /// <summary>
    /// The base of the command-line tools' command processors. Run checks the switches, then the
    /// licence, then builds the project from the switches (two data sources: server/database or a
    /// scripts folder for each side), hands it to the tool's controller and processes the commands:
    /// compare, then synchronize or write a script when asked.
    /// </summary>
    public abstract class CommandProcessor : IDisposable
    {
        /// <summary>The tasks that register both sources, map and compare them (the controller's AddTasks bits).</summary>
        protected const int CompareTasks = 1 | 2 | 4 | 16 | 32;

        /// <summary>The task that exports the compared results (074's controller).</summary>
        protected const int ExportTask = 512;

        private Exception _threadException;

        protected CommandProcessor(Parameters parameters)
        {
            Parameters = parameters;
        }

        protected Parameters Parameters { get; }

        protected Project Project { get; set; }

        protected IController Controller { get; set; }

        protected abstract string ProductName { get; }

        protected abstract LicenceDialog GetLicenceDialog();

        protected abstract IController GetController(Project project);

        protected abstract DataSourceCreator GetDataSourceCreator();

        protected abstract void LoadProject();

        /// <summary>Queues the synchronization tasks; false when there is nothing to synchronize.</summary>
        protected abstract bool SetupControllerSynchronizationTasks();

        /// <summary>Reports the outcome once the tasks have run.</summary>
        protected abstract void TasksSuccess();

        protected virtual void SaveStateToProject()
        {
        }

        public void Run()
        {
            CheckAdvancedCmdLineDeps();
            using (var prompt = new LicencePrompt(GetLicenceDialog()))
            {
                prompt.PromptIfNeeded();
                if (prompt.DialogResult != DialogResult.OK)
                {
                    ExitCode.Value = ExitCodes.ZalriLio_InvalidLicence;
                    throw new FatalExecutionException(ProductName + " is not licensed.");
                }
            }
            LoadProject();
            Controller = GetController(Project);
            Controller.Parameters = Parameters;
            ProcessCommands();
        }

        /// <summary>
        /// Compares the sources; then, with /synchronize or /scriptfile, queues and runs the
        /// synchronization; TasksSuccess reports when every task completed.
        /// </summary>
        protected virtual void ProcessCommands()
        {
            // /makescripts writes the first data source as a new scripts folder instead (074).
            if (Parameters["makescripts"] is string folder)
            {
                GetDataSourceCreator().CreateScripts(folder, Project.DataSource1, new ScriptDatabaseInformation(), Project.ComparisonOptions);
                return;
            }
            // /export (074) writes the results to files after the comparison.
            Controller.AddTasks(CompareTasks | (Parameters["export"] != null ? ExportTask : 0));
            if ((Parameters["synchronize"] != null || Parameters["scriptfile"] != null) && !SetupControllerSynchronizationTasks())
                return;
            if (RunPendingTasks(Strings.ERR_COMPARISONFAILED) == ProgressExecResult.Completed)
                TasksSuccess();
        }

        /// <summary>Runs the controller's queued tasks; a task's failure is processed (it ends the run).</summary>
        internal ProgressExecResult RunPendingTasks(string errorMessage)
        {
            _threadException = null;
            ProgressExecResult result = Controller.RunPendingTasks((sender, e) => _threadException = e.WorkerException);
            if (result == ProgressExecResult.Aborted)
            {
                Logger.Error(errorMessage);
                ProcessThreadException();
            }
            return result;
        }

        internal void ProcessThreadException()
        {
            ProcessThreadException(_threadException);
        }

        protected virtual void ProcessThreadException(Exception e)
        {
            if (e is FatalExecutionException)
                throw e;
            FatalExecutionExceptionHelper.Throw(ExitCodes.FatalExecutionError, e);
        }

        /// <summary>The switches each of which gives the second data source.</summary>
        protected virtual Set<string> GetDatabase2Arguments()
        {
            return new Set<string>(new[] { "database2", "scripts2", "makescripts" });
        }

        /// <summary>Without a project, a second data source is needed.</summary>
        protected virtual void CheckAdvancedCmdLineDeps()
        {
            if (Parameters["project"] == null && !GetDatabase2Arguments().Any(name => Parameters[name] != null))
            {
                ExitCode.Value = ExitCodes.Usage;
                throw new CommandLineException(string.Format(Strings.ERR_NOSECONDSOURCE, string.Join(", /", GetDatabase2Arguments())));
            }
        }

        /// <summary>
        /// The /project file's project (a missing or unreadable file ends the run), else a new
        /// project of the two data sources the switches give.
        /// </summary>
        protected Project InitializeProject()
        {
            if (Parameters["project"] is string projectFile)
            {
                try
                {
                    var loaded = CompareHelpers.LoadProject(projectFile);
                    // A saved folder is read with its database information and named, as a folder named by a switch is.
                    foreach (var folder in new[] { loaded.DataSource1, loaded.DataSource2 }.OfType<FolderDataSource>())
                    {
                        folder.RefreshFromPath();
                        folder.DatabaseName = new System.IO.DirectoryInfo(folder.Path).Name;
                        folder.ServerName = folder.Path;
                    }
                    return loaded;
                }
                catch (System.IO.IOException e)
                {
                    FatalExecutionExceptionHelper.Throw(ExitCodes.FileNotFoundException_Failure, e);
                }
                catch (System.Xml.XmlException e)
                {
                    FatalExecutionExceptionHelper.Throw(ExitCodes.EXIT_CODE_FILE_CORRUPTED, e);
                }
            }
            var project = new Project();
            project.DataSource1 = CreateDataSource(project, DataSourceNumber.One);
            project.DataSource2 = CreateDataSource(project, DataSourceNumber.Two);
            return project;
        }

        /// <summary>/scripts1 (or 2) gives a scripts folder, else /server1 and /database1 a live database.</summary>
        protected virtual IDataSource CreateDataSource(Project project, DataSourceNumber sourceNumber)
        {
            int number = (int)sourceNumber;
            if (Parameters["scripts" + number] is string path)
            {
                var scripts = new FolderDataSource(path);
                ConfigureFolderDataSource(project, scripts, number);
                return scripts;
            }
            return new LiveDatabaseSource
            {
                ServerName = Parameters["server" + number] as string ?? "(local)",
                DatabaseName = Parameters["database" + number] as string,
                UserName = Parameters["username" + number] as string,
                Password = Parameters["password" + number] as string,
                AuthenticationType = Parameters["username" + number] != null ? AuthenticationType.Sql : AuthenticationType.Windows
            };
        }

        /// <summary>The folder is named after its database and read with its database information; a missing folder is an error.</summary>
        protected virtual void ConfigureFolderDataSource(Project project, FolderDataSource scripts, int number)
        {
            if (!scripts.IsValid)
                FatalExecutionExceptionHelper.Throw(ExitCodes.NoInput, Strings.ERR_NOSCRIPTSFOLDER, scripts.Path);
            // The folder's own database information (its data files among it) is read with it.
            scripts.RefreshFromPath();
            scripts.DatabaseName = new System.IO.DirectoryInfo(scripts.Path).Name;
            // A folder has no server: its path stands in the server's place (074 checks that the target names both).
            scripts.ServerName = scripts.Path;
        }

        /// <summary>True when /include names identical objects.</summary>
        protected virtual bool IncludeIdenticalSpecified()
        {
            var includes = (System.Collections.IList)Parameters["include"];
            return includes != null && includes.Cast<System.Collections.IList>().Any(include => include.Contains("identical"));
        }

        /// <summary>A value under HKEY_CURRENT_USER; null when the key or value is missing.</summary>
        protected static object GetHKCURegistryValue(string keyName, string valueName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName))
                return key?.GetValue(valueName);
        }

        public void Dispose()
        {
            Controller?.Dispose();
        }

        /// <summary>
        /// Reports what the parser made of a scripts folder's files: each message as a warning with
        /// its file and line.
        /// </summary>
        public static void CheckParserMessages(Parameters parameters, string path, System.Collections.Generic.IList<ParserMessage> messages)
        {
            if (messages == null)
                return;
            foreach (ParserMessage message in messages)
                Logger.Warn(string.Format(Strings.WARN_PARSERMESSAGE, path, message.File?.Name, message.LineNumber, message.Type, message.ErrorString ?? message.LineText));
        }

        /// <summary>
        /// Names a database in the tools' output: "server.database", or the database name alone
        /// (a scripts folder's name) when it has no server.
        /// </summary>
        public static string GetDatabaseIdentifier(Database database)
        {
            string databaseName = database.GetMetadata<DatabaseName>()?.Name;
            string serverName = database.GetMetadata<ServerName>()?.Name;
            return string.IsNullOrEmpty(serverName) ? databaseName : serverName + "." + databaseName;
        }
    }
}
