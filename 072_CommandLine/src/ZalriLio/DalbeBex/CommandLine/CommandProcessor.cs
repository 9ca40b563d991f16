/*
 * Specializes the shared command-line processor for SQL Compare. It supplies the comparison
 * controller, licence dialog and snapshot-aware data sources, validates combinations of project,
 * filter, include and exclude arguments, and resolves comparison options. ProcessCommands either
 * takes the makesnapshot path, which saves the first source and stops, or sets the controller's
 * allow-nothing-to-compare flag and hands over to the base run. When synchronizing, the task set
 * queued on the controller depends on whether the target is a scripts folder or a live database.
 * After a run, each difference's selection can be written back into the project.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Filter;
using ZalriLio.Shared.Utils.IO.Serialization;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.SQLToolsCommandLine.Licencing;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLToolsCommandLine;
using ZalriLio.Shared.SQL;
using System.IO;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.Utils.Collections;
using System.Security.Permissions;

namespace ZalriLio.DalbeBex.CommandLine
{
    using Options = ZalriLio.DalbeBex.Engine.Options;
    using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;
    using SynchronizationDirection = ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection;

    /// <summary>
    /// Processes the main SQL Compare Command Line; determining whether or not we
    /// are doing an advanced comparison or a normal comparison. 
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = 
        "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public sealed class CommandProcessor : ZalriLio.SQLToolsCommandLine.CommandProcessor
    {
        /// <summary>
        /// The major assembly version is part of the name, so version N gives "SQL Compare N". That
        /// name also forms the registry key used to find the default filter folder.
        /// </summary>
        private static readonly string PRODUCT_NAME =
            "SQL Compare " + typeof (CommandProcessor).Assembly.GetName().Version.Major;

        private static readonly Options DefaultComparisonOptions = Options.Default;
        /// <summary>
        /// Added to the project options when the second source is a scripts folder and a script
        /// file is requested.
        /// </summary>
        private static readonly Options ScriptFileComparisonOption = Options.IgnoreStatisticsNorecompute;

        #region constructers

        /// <summary>
        /// Initialises the CommandProcessor class.
        /// </summary>
        /// <param name="parms">The Parameters passed in on the command line.</param>
        public CommandProcessor(Parameters parms) : base(parms)
        {
        }

        #endregion

        /// <summary>
        /// Loads a filter for use and handles any exceptions around loading it.
        /// </summary>
        /// <param name="filename">The filename of the filter</param>
        /// <returns>The Filter built from the passed in .fil file.</returns>
        static internal DifferenceFilter LoadDifferenceFilter(string filename)
        {
            try
            {
                // If the file isn't rooted, and it doesn't exist in the relative shell location,
                // we'll look in the default filter folder from the registry KEY
                if (!Path.IsPathRooted(filename) && !File.Exists(filename))
                {
                    // The key is Software\ZalriLio\<product name>\UI\ under the current user. For
                    // example, a relative "mine.fil" resolves to DefaultFilterFolder\mine.fil when
                    // that file exists; otherwise filename is left unchanged.
                    string filterFolder =
                        GetHKCURegistryValue(String.Format("{0}{1}\\{2}", "Software\\ZalriLio\\", PRODUCT_NAME, @"UI\"), "DefaultFilterFolder") as string;
                    if (filterFolder != null)
                    {
                        string location = Path.Combine(filterFolder, filename);
                        if (File.Exists(location))
                            filename = location;
                    }
                    // Else continue, and we'll error "can't find the file we asked for out of the rooted path"
                }

                // Load failures are mapped to exit codes by exception type. FileNotFoundException
                // comes before IOException because it derives from it and would otherwise be
                // unreachable.
                FilterDefinition filterDefinition = FilterDefinition.Load(filename);

                return filterDefinition.Filter;
            }
            catch (SerializationException e)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.EXIT_CODE_FILE_CORRUPTED, e, Strings.ErrInvalidFilter,
                                              filename, e.Message);
            }
            catch (ArgumentException e)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.EXIT_CODE_UNKNOWN_COMMANDLINE, e);
            }
            catch(UnauthorizedAccessException e)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.EXIT_CODE_CANNOT_SYNCHRONIZE, e, ZalriLio.SQLToolsCommandLine.Strings.ERR_ACCESSDENIED, filename, e.Message);
            }
            catch (FileNotFoundException e)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.EXIT_CODE_FILE_EXISTS, e, Strings.ErrFilterNotExist, filename, e.Message);
            }
            catch (IOException e)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.EXIT_CODE_FILE_EXISTS, e, Strings.ErrCannotLoadFilter, filename, e.Message);
            }
            catch (XmlException e)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.EXIT_CODE_FILE_CORRUPTED, e, Strings.ErrInvalidFilter, filename, e.Message);
            }
            // Reached only if a handler's helper call returns instead of throwing.
            return null;
        }
        #region implementation of CommandProcessor

        protected override LicenceDialog GetLicenceDialog()
        {
            return new DalbeBexLicenceDialog();
        }

        /// <summary>
        /// Each controller is built for the given project; ComparisonController below casts
        /// Controller back to this type.
        /// </summary>
        protected override IController GetController(Project project)
        {
            return new CompareController(project);
        }

        protected override DataSourceCreator GetDataSourceCreator()
        {
            return new SnapshotDataSourceCreator();
        }

        CompareController ComparisonController
        {
            get
            {
                return (CompareController)Controller;
            }
        }

        /// <summary>
        /// SQL Compare Is the product name.
        /// </summary>
        protected override string ProductName
        {
            get
            {
                return PRODUCT_NAME;
            }
        }

        protected override Set<string> GetDatabase2Arguments()
        {
            Set<string> ArgSet = base.GetDatabase2Arguments();
            // snapshot2 and makesnapshot are added to the arguments that the base class treats as
            // naming the second database.
            ArgSet.Add("snapshot2");
            ArgSet.Add("makesnapshot");
            return ArgSet;
        }

        /// <summary>
        /// Checks that no incorrect arguments used together.
        /// </summary>
        protected override void CheckAdvancedCmdLineDeps()
        {
            base.CheckAdvancedCmdLineDeps();
            
            IList includes = (IList)Parameters["include"];
            IList excludes = (IList)Parameters["exclude"];

            // Exclusions cannot be combined with either a project file or a filter; each
            // combination stops the run with its own message.
            if (Parameters["project"] != null && excludes != null)
            {
                ExitCode.Value = ExitCodes.EXIT_CODE_CANNOT_COMBINE_ACTION_AND_INCLUDE;
                throw new CommandLineException(string.Format(Shared.Utils.CommandLine.Strings.ERR_EXCLUDES, "project", "exclude"));
            }
            if (Parameters["filter"] != null && excludes != null)
            {
                ExitCode.Value = ExitCodes.EXIT_CODE_CANNOT_COMBINE_ACTION_AND_INCLUDE;
                throw new CommandLineException(string.Format(Shared.Utils.CommandLine.Strings.ERR_EXCLUDES,"filter", "exclude"));
            }

            // Only allow including identical objects if a filter is specified
            // or if a project file is specified
            if (Parameters["filter"] != null || Parameters["project"] != null)
            {
                if (includes != null)
                {
                    foreach (IList include in includes)
                    {
                        // Each include entry must be a single value equal to "identical". An entry
                        // with more than one part, or with one part naming anything else, is
                        // rejected.
                        if (include.Count > 1 || !include[0].Equals("identical"))
                        {
                            ExitCode.Value = ExitCodes.EXIT_CODE_CANNOT_COMBINE_ACTION_AND_INCLUDE;
                            throw new CommandLineException(Strings.ErrInvalidInclude);
                        }
                    }
                }
            }
        }

        protected override void LoadProject()
        {
            Project = InitializeProject();

            // With a project file, the command-line options are resolved against None and OR-ed
            // onto the project's own options, so they can add flags but never clear any. Without a
            // project file, they are resolved against the defaults and replace the options
            // outright.
            if (Parameters["project"] != null)
            {
                Options projOptions = new OptionsResolver().ResolveOptions(Parameters, Options.None);
                Project.ComparisonOptions |= projOptions;
            }
            else
            {
                Project.ComparisonOptions = new OptionsResolver().ResolveOptions(Parameters, DefaultComparisonOptions);
            }
        }

        protected override IDataSource CreateDataSource(Project project, DataSourceNumber sourceNumber)
        {
            // The key is "snapshot" followed by the numeric value of sourceNumber. A non-string
            // value is fatal, and without the argument the base class creates the source.
            object sourceObject = Parameters["snapshot" + (int)sourceNumber];
            if (sourceObject != null)
            {
                if (!(sourceObject is string))
                {
                    FatalExecutionExceptionHelper.Throw(ExitCodes.EXIT_CODE_UNKNOWN_COMMANDLINE, Strings.ErrNoSnapshot, "snapshot" + (int)sourceNumber);
                }

                return new SnapshotSource(sourceObject as string);
            }

            return base.CreateDataSource(project, sourceNumber);
        }

        protected override void ConfigureFolderDataSource(Project project,FolderDataSource scripts, int number)
        {
            base.ConfigureFolderDataSource(project, scripts, number);
            
            if (number == 2 && Parameters["scriptfile"] != null)
            {
                project.ComparisonOptions |= ScriptFileComparisonOption;
            }
        }

        #region Split out execution function.

        protected override void ProcessCommands()
        {
            // A snapshot run does nothing else: it returns before any comparison or task setup.
            if (Parameters["makesnapshot"] != null)
            {
                MakeSnapshot();
                return;
            }

            // Asking for identical objects makes a run that finds nothing else to synchronize no
            // error.
            ComparisonController.SetAllowNothingToCompare(IncludeIdenticalSpecified());
            base.ProcessCommands();
        }

        /// <summary>
        /// Saves the first data source to the snapshot file given in the makesnapshot parameter
        /// </summary>
        void MakeSnapshot()
        {
            string snapshotFile = (string)Parameters["makesnapshot"];

            // A fresh Project replaces any current one, and only the first source is created and
            // saved with that project's comparison options.
            Project = new Project();
            IDataSource source1 = CreateDataSource(Project, DataSourceNumber.One);
            // The cast holds because GetDataSourceCreator returns a new SnapshotDataSourceCreator.
            SnapshotDataSourceCreator dsCreator = (SnapshotDataSourceCreator)GetDataSourceCreator();

            dsCreator.SaveSnapshot(snapshotFile, source1, Project.ComparisonOptions);
        }
        #endregion

		protected override bool IncludeIdenticalSpecified()
		{
			// Identical objects also count as requested when a report is written and
			// includeIdentical equals exactly "True".
			return base.IncludeIdenticalSpecified() || (Parameters["report"] != null && bool.TrueString.Equals(Parameters["includeIdentical"]));
		}
		
		protected override bool SetupControllerSynchronizationTasks()
        {
            // Both initial database clones must exist before synchronizing; otherwise the run
            // stops.
            if (ComparisonController.InitialCloneOfDatabase1 == null || ComparisonController.InitialCloneOfDatabase2 == null)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.EXIT_CODE_SQL123_SERVER_NOT_ACCESSIBLE, Strings.ErrNeedTwoToSynchronize);
            }

            IDataSource objectSyncTarget;

            //find out which data source is the synchronization target
            if (ComparisonController.Project.Direction == SynchronizationDirection.LeftToRight)
            {
                objectSyncTarget = ComparisonController.Project.DataSource2;
            }
            else
            {
                objectSyncTarget = ComparisonController.Project.DataSource1;
            }

            //add subtasks as appropriate
            if (objectSyncTarget is FolderDataSource)
            {
                // The queued bit union depends only on the target's source type, and the
                // controller's AddTasks then trims it. A target of any other source type adds no
                // tasks, yet the method still returns true.
                ComparisonController.AddTasks(2688);
            }
            else if (objectSyncTarget is LiveDatabaseSource)
            {
                ComparisonController.AddTasks(320);
            }
    
            return true;
        }

		protected override void TasksSuccess()
        {
            // Called after the tasks succeed, to print the differences and write the report.
            ComparisonController.RunComparison();
        }

        protected override void SaveStateToProject()
        {
            foreach (Difference diff in ComparisonController.Differences)
            {
				// Every difference, selected or not, is recorded by name, object type and
				// difference type together with its selection.
				ComparisonController.Project.SelectedSyncObjects.AddObjectSelection(diff.Name, diff.DatabaseObjectType, diff.Type , diff.Selected);
            }
        }
   	#endregion
   }
}
