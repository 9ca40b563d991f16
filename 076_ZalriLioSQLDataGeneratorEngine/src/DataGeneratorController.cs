/*
 * Runs each project operation (create, load, save, refresh, reinitialise, seed changes, preview,
 * action plan, data generation) as a single cancellable ProgressTask through a caller-supplied
 * IProgressTaskExecutor and returns the executor's result. The tasks share the controller's state:
 * the current SDGProject, the ActionPlan from the last plan calculation, the GenerationReport from
 * the last run, the optional refresh destination DataSourceOut, and one GeneratorManager that is
 * passed to every project factory call. Data generation uses whatever ActionPlan was stored
 * earlier, so a plan is normally calculated before GenerateData. Custom generator reloads are
 * filtered by a per-file timestamp check.
 */
using System;
using System.Collections.Generic;
using log4net;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Manager;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;
using ZalriLio.SQLDataGenerator.Engine.Usage;
using ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.SmartAssembly;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine
{
    /// <summary>
    /// This object is responsible for the main interaction with all the main engine. 
    /// Its main role is to initialise, run and save the SDGproject, run the data generation process, 
    /// calculate warnings, and reinitialise the project when a user changes the database source after 
    /// a project has been loaded. 
    /// 
    /// The user can cancel any task ran from the controller object.
    /// </summary>
    public class DataGeneratorController : IDisposable
    {
        /// <summary>
        /// The last update times of each generator file.  This is used for a cheap detection that a file has been modified already.
        /// </summary>
        private readonly Dictionary<string, DateTime> m_LastUpdates = new Dictionary<string, DateTime>();

        /// <summary>
        /// One logger is shared by all controller instances, since the field is static.
        /// </summary>
        private static readonly ILog s_Log = LogManager.GetLogger("DataGeneratorController");
        private readonly ApplicationOptions m_ApplicationOptions;
        private readonly SDGProjectFactory m_SDGProjectFactory;
        private readonly ISqlDataGeneratorUsage m_UsageHelper;

        /// <summary>
        /// This is a public field, not an event accessor. When it is null, SaveGeneratorDetails
        /// reloads the shared generators itself.
        /// </summary>
        public CustomGeneratorsUpdatedEvent CustomGeneratorsUpdated;
        private bool m_Disposed;

        /// <summary>
        /// The same manager instance is handed to the factory for create, load, remap, refresh and
        /// save, so generator definitions stay consistent across projects.
        /// </summary>
        internal GeneratorManager GeneratorManager { get; } = new GeneratorManager();

        /// <summary>
        /// Passed to the factory when loading, so project passwords can be resolved.
        /// </summary>
        public PasswordManager PasswordManager { get; } = new PasswordManager();

        public DataGeneratorController(ApplicationOptions applicationOptions, ISqlDataGeneratorUsage usageHelper)
        {
            // usageHelper is required because GenerateDataTask reports usage through it.
            // applicationOptions is stored without a check.
            if (usageHelper == null) throw new ArgumentNullException("usageHelper");
            m_ApplicationOptions = applicationOptions;
            m_UsageHelper = usageHelper;
            // Used by load, remap, refresh and save. CreateProjectTask builds a separate factory
            // from the same options.
            m_SDGProjectFactory = new SDGProjectFactory(m_ApplicationOptions);
        }

        /// <summary>
        /// Holds the project currently being worked on
        /// </summary>
        public SDGProject SDGProject { get; set; }

        /// <summary>
        /// Holds the calculated action plan for data generation
        /// </summary>
        public ActionPlan ActionPlan { get; private set; }

        /// <summary>
        /// This holds the report from the last time data was generated
        /// </summary>
        public GenerationReport GenerationReport { get; private set; }

        /// <summary>
        /// This holds the SqlDataRefresh destination database. null if we are just generating data.
        /// </summary>
        public LiveDatabaseSource DataSourceOut { get; set; }

        public void SaveGeneratorDetails(string fileToSaveTo, GeneratorDetails details,  List<SqlType> sqlTypes, List<SDGMatch> matches)
        {
            // If no handler is attached, the reload happens here. The null hint makes RunUpdate
            // return true, so the reload is never skipped by the timestamp check.
            GeneratorManager.SaveGeneratorDetails(fileToSaveTo, details, sqlTypes, matches);
            if (CustomGeneratorsUpdated == null)
            {
                UpdateCustomGenerators(null);
            }
            // else the the UI will update the generator repository...
        }

        #region Public Controller task methods

        public ProgressExecResult CreateProject(IProgressTaskExecutor progressTaskExecutor, SDGProjectInitialization miniConfiguration)
        {
            // Creation disposes and replaces the current SDGProject only after the new project has
            // been built.
            return Run(progressTaskExecutor, "Create Project",
                       delegate (CancellableController cancellable)
                       {
                           CreateProjectTask(miniConfiguration, cancellable);
                       });
        }

        /// <summary>
        /// Anonymous methods cannot use out parameters, so the delegate writes to a local, which is
        /// copied to loadedProject once Run returns. If the task fails or is cancelled before
        /// assignment, loadedProject is null. This method does not set SDGProject.
        /// </summary>
        [DoNotCaptureVariables]
        public ProgressExecResult LoadProject(IProgressTaskExecutor progressTaskExecutor, string filename, IOverrideConnection overrideConnection, out SDGProject loadedProject)
        {
            SDGProject loadedProjectFromTask = null;
            ProgressExecResult taskResult = Run(progressTaskExecutor, "Loading Project",
                       delegate (CancellableController cancellable)
                       {
                           LoadProjectTask(filename, overrideConnection, cancellable, out loadedProjectFromTask);
                       });

            loadedProject = loadedProjectFromTask;
            return taskResult;
        }

        public ProgressExecResult SaveProject(IProgressTaskExecutor progressTaskExecutor, string filename)
        {
            // Saves whatever SDGProject is current when the task runs.
            return Run(progressTaskExecutor, "Saving Project",
                       delegate (CancellableController cancellable)
                       {
                           SaveProjectTask(filename);
                       });
        }

        public ProgressExecResult ChangeAllSeeds(IProgressTaskExecutor progressTaskExecutor, int offset)
        {
            // Shifts every seedable generator's seed by offset and drops cached previews.
            return Run(progressTaskExecutor, "Updating Seeds",
                       delegate (CancellableController cancellable)
                       {
                           ChangeAllSeedsTask(offset, cancellable);
                       });
        }

        /// <summary>
        /// The schema is refreshed only when alwaysRefresh is set or the data source changed. The
        /// refresh works on a clone with the new source, so a failed or cancelled refresh leaves
        /// the caller's project untouched. When the result is success, options and scripts are
        /// copied from miniProject, whether or not a refresh ran.
        /// </summary>
        public ProgressExecResult ReinitializeProject(IProgressTaskExecutor progressTaskExecutor, ref SDGProject project, SDGProjectInitialization miniProject, bool alwaysRefresh)
        {
            ProgressExecResult result = ProgressExecResult.Success;
            var controller = new CancellableController();

            // New project (initialise new db schema information)
            SDGProject newProject = null;
            // project must be non-null here, because its DataSource is read before any check.
            if (alwaysRefresh || project.DataSource.IsDifferentSource(miniProject.DataSource))
            {
                // The clone receives the new data source, and the refresh runs against it.
                newProject = project.Clone(this);

                newProject.DataSource = miniProject.DataSource;

                // Execute the refresh with progress form
                var tasks = new List<ProgressTask>();
                var task1 = new ProgressTask(() => RefreshProjectTask(newProject, controller), controller)
                                {
                                    TaskName = "Refreshing Project"
                                };
                tasks.Add(task1);

                progressTaskExecutor.SetTasks(tasks);
                result = progressTaskExecutor.Run();
            }

            // We only want to re-do the project if nothing went wrong,
            // like the form being closed. 
            if (result != ProgressExecResult.Success)
            {
                // Returns before project is reassigned, so the caller keeps its original project
                // and the refreshed clone is dropped.
                return result;
            }

            // Set the basic project info back first
            if (newProject != null)
            {
                // Got a new one
                project = newProject;
            }

            // These settings apply to the new clone when a refresh ran, otherwise to the original
            // project.
            project.ProjectOptions = miniProject.ProjectOptions;
            project.PreScripts = miniProject.PreScripts;
            project.PostScripts = miniProject.PostScripts;
            return result;
        }

        public ProgressExecResult RefreshProject(IProgressTaskExecutor progressTaskExecutor)
        {
            // Refreshes the current SDGProject in place. Unlike the generation methods, there is
            // no null check first.
            return Run(progressTaskExecutor, "Refreshing Project",
                       delegate(CancellableController cancellable) 
                       { 
                           RefreshProjectTask(SDGProject, cancellable); 
                       });
        }

        public ProgressExecResult GeneratePreviewData(IProgressTaskExecutor progressTaskExecutor, SDGTable sdgTable, int rowCount)
        {
            // Throws an ArgumentException before any task is queued if no project is loaded.
            CheckGenerateHasProject();
            return Run(progressTaskExecutor, "Generating Preview Data",
                       delegate(CancellableController cancellable)
                           {
                               GeneratePreviewDataTask(sdgTable, rowCount, cancellable);
                           });
        }

        public ProgressExecResult RefreshPreviewData(IProgressTaskExecutor progressTaskExecutor, PreviewTable previewTable, int? columnCount)
        {
            CheckGenerateHasProject();
            return Run(progressTaskExecutor, "Refreshing Preview Data",
                       delegate(CancellableController cancellable)
                           {
                               RefreshPreviewDataTask(previewTable, columnCount, cancellable);
                           });
        }

        public ProgressExecResult CreateActionPlan(IProgressTaskExecutor progressTaskExecutor)
        {
            CheckGenerateHasProject();
            // The method group matches Action<CancellableController>, so it is passed directly to
            // Run.
            return Run(progressTaskExecutor, "Generating Action Plan", CreateActionPlanTask);
        }

        public ProgressExecResult GenerateData(IProgressTaskExecutor progressTaskExecutor)
        {
            CheckGenerateHasProject();
            // Generation reads the ActionPlan property at run time, so it uses the plan stored by
            // the most recent CreateActionPlan.
            return Run(progressTaskExecutor, "Generating Data", GenerateDataTask);
        }

        public void UpdateCustomGenerators(string hintFileNameUpdated)
        {
            // A change reported again within two seconds of its first recorded sighting is
            // ignored.
            if (!RunUpdate(hintFileNameUpdated))
            {
                return;
            }

            GeneratorManager.LoadSharedXmlGenerators();

            if (CustomGeneratorsUpdated != null)
            {
                // Exceptions thrown by the handler are caught and discarded, so a subscriber
                // failure does not abort the caller after the generators have already been
                // reloaded.
                try
                {
                    CustomGeneratorsUpdated(this, null);
                }
                catch (Exception)
                {
                }
            }
        }

        public void CalculateErrorsAndWarnings()
        {
            // Runs synchronously on the caller's thread, without a progress executor or
            // cancellation.
            CalculateErrorsAndWarningsTask();
        }

        #endregion

        #region Private task methods

        internal void CreateProjectTask(SDGProjectInitialization miniProject, CancellableController cancellableController)
        {
            s_Log.DebugFormat("CreateProjectTask for [{0}].[{1}] ", miniProject.DataSource.ServerName, miniProject.DataSource.DatabaseName);

            // The new project is built before the old one is cleared, so if Create throws, the
            // previous project stays current.
            var newProject = new SDGProjectFactory(m_ApplicationOptions).Create(miniProject, GeneratorManager, cancellableController);
            // Make sure our old project is closed first so we don't get locked file problems
            ClearCurrentProject();

            SDGProject = newProject;
        }

        [DoNotCaptureVariables]
        internal void LoadProjectTask(string filename, IOverrideConnection overrideConnection, CancellableController cancellableController, out SDGProject loadedProject)
        {
            loadedProject = m_SDGProjectFactory.Load(filename, overrideConnection, GeneratorManager, PasswordManager, cancellableController);

            var source = loadedProject.DataSource as LiveDatabaseSource;
            // When a live source still lacks its password, the project is returned without being
            // remapped or cached. The caller still receives it through loadedProject.
            if (source != null && source.PasswordIsMissing())
            {
                return;
            }

            // Remapping and caching the server and database run only after a complete load.
            m_SDGProjectFactory.RemapProject(loadedProject, GeneratorManager, cancellableController);
            SDGProjectInitialization.CacheServerAndDatabase(loadedProject.DataSource);
        }

        internal void RefreshProjectTask(SDGProject project, CancellableController cancellableController)
        {
            m_SDGProjectFactory.Refresh(project, GeneratorManager, cancellableController);
        }

        internal void SaveProjectTask(string filename)
        {
            s_Log.DebugFormat("SaveProjectTask to file {0}", filename);
            m_SDGProjectFactory.Save(SDGProject, filename, GeneratorManager);
        }

        internal void GeneratePreviewDataTask(SDGTable sdgTable, int rowCount, CancellableController cancellableController)
        {
            s_Log.DebugFormat("GeneratePreviewDataTask SDGTable {0} RowCount {1}", sdgTable.FullyQualifiedName, rowCount);
            // Connection properties are null when the data source is not a LiveDatabaseSource.
            var connectionProperties = (SDGProject.DataSource as LiveDatabaseSource)?.ToConnectionProperties();
            DataGenerationEngine.CreatePreviewTable(sdgTable, rowCount, cancellableController, connectionProperties);
        }

        internal void RefreshPreviewDataTask(PreviewTable previewTable, int? columnIndex, CancellableController cancellableController)
        {
            s_Log.DebugFormat("RefreshPreviewDataTask columnIndex {0}", columnIndex);
            // Reports a fixed 50 percent, because the refresh below gives no finer progress.
            cancellableController.ShowStatus(previewTable, new StatusEventArgs(ProgressDialogMessages.CTPRunningGenerators, 50));
            // A given column index refreshes only that column; null refreshes the whole preview
            // table.
            if (columnIndex.HasValue)
            {
                previewTable.RefreshColumn(columnIndex.Value);
            }
            else
            {
                previewTable.Refresh();
            }
        }

        internal void CreateActionPlanTask(CancellableController cancellableController)
        {
            s_Log.DebugFormat("CreateActionPlanTask");
            ActionPlan = ActionPlanEngine.CalculateActionPlan(SDGProject, cancellableController);
        }

        internal void GenerateDataTask(CancellableController cancellableController)
        {
            // The report is cleared first, so a failed or cancelled run leaves GenerationReport
            // null, not stale.
            GenerationReport = null;
            s_Log.DebugFormat("GenerateDataTask");
            // A data-refresh project copies from the source to DataSourceOut, which must be set.
            // Both branches cast DataSource to LiveDatabaseSource, which throws
            // InvalidCastException for any other source type.
            if (SDGProject.IsSqlDataRefreshStyleProject)
            {
                var sourceConn = ((LiveDatabaseSource) SDGProject.DataSource).ToConnectionProperties();
                var destConn = DataSourceOut.ToConnectionProperties();
                GenerationReport = DataRefreshEngine.ExecuteActionPlan(SDGProject, sourceConn, destConn, ActionPlan, cancellableController);
            }
            else
            {
                var sourceConn = ((LiveDatabaseSource) SDGProject.DataSource).ToConnectionProperties();
                GenerationReport = DataGenerationEngine.ExecuteActionPlan(SDGProject, sourceConn, ActionPlan, cancellableController);
            }

            // Usage is reported only after the engine returns without throwing.
            m_UsageHelper.ReportProductUsage(SqlDataGeneratorProductUsageEventType.DataGenerationCompleted);
        }

        internal void CalculateErrorsAndWarningsTask()
        {
            s_Log.Debug("CalculateErrorsAndWarningsTask");
            ErrorsAndWarningsEngine.CalculateErrorsAndWarnings(SDGProject);
        }

        #endregion

        /// <summary>
        /// Each call gets its own CancellableController and a one-task list. The executor's Run
        /// result (success, cancellation or failure) is returned unchanged.
        /// </summary>
        private ProgressExecResult Run(IProgressTaskExecutor progressTaskExecutor, string taskName, Action<CancellableController> method)
        {
            if (taskName == null) throw new ArgumentNullException("taskName");
            if (method == null) throw new ArgumentNullException("method");

            var cancellable = new CancellableController();
            var tasks = new List<ProgressTask>();
            var task = new ProgressTask(() => method(cancellable), cancellable) { TaskName = taskName };
            tasks.Add(task);

            progressTaskExecutor.SetTasks(tasks);
            return progressTaskExecutor.Run();
        }

        private void CheckGenerateHasProject()
        {
            // Guards the preview, plan and generation entry points, so a missing project surfaces
            // as an ArgumentException before the executor starts.
            if (SDGProject == null)
            {
                throw new ArgumentException(ControllerMessages.NullSDGProjectWhenGenerating);
            }
        }

        private void ChangeAllSeedsTask(int offset, CancellableController controller)
        {
            s_Log.DebugFormat("ChangeAllSeedsTask {0} ", offset);
            // For example, a seed of 10 with an offset of 5 becomes 15. Each table's PreviewTable
            // is set to null, so its preview is regenerated with the new seeds.
            foreach (SDGTable table in SDGProject.SDGTables)
            {
                foreach (SDGField field in table.SDGFields)
                {
                    // Generators that do not implement ISeedableGenerator are left unchanged.
                    if (field.Generator is ISeedableGenerator generator)
                        generator.Seed += offset;
                }
                table.PreviewTable = null;
            }
        }        

        private void ClearCurrentProject()
        {
            // The project is disposed before the reference is cleared, releasing any files it
            // holds.
            if (SDGProject != null)
            {
                SDGProject.Dispose();
                SDGProject = null;
            }
        }

        #region Update checking

        /// <summary>
        /// A null or empty name always returns true. A new name has the current time recorded and
        /// returns true. A known name returns false within two seconds of that recorded time. The
        /// recorded time is never updated afterwards, so a first sighting at t=0 gives false at t=1
        /// and true at t=5 and at t=5.5.
        /// </summary>
        private bool RunUpdate(string fileName)
        {
            bool result = true;
            if (!string.IsNullOrEmpty(fileName))
            {
                // do our own quick timestamp check...
                if (m_LastUpdates.ContainsKey(fileName))
                {
                    // if the updated file is the same (and the modification time is also the same) then ignore
                    if ((DateTime.Now - m_LastUpdates[fileName]).TotalSeconds < 2)
                    {
                        result = false;
                    }
                }
                else
                {
                    m_LastUpdates[fileName] = DateTime.Now;
                }
            }
            return result;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The m_Disposed flag makes repeated calls no-ops. Only the disposing path disposes the
        /// project and suppresses finalization.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                if (disposing)
                {
                    ClearCurrentProject();
                    GC.SuppressFinalize(this);
                }
                m_Disposed = true;
            }
        }

        #endregion

        #region Destructor

        ~DataGeneratorController()
        {
            // Finalization passes false, so only the flag is set and the project is not touched.
            Dispose(false);
        }

        #endregion
    }
}
