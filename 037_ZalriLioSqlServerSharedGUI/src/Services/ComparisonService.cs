using System;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.UIProject;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;
using EngineOptions = ZalriLio.DalbeBex.Engine.Options;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Compares a project's two sides through the engine: each side is registered as its kind
    /// (a live database or backup by its connection, a snapshot from its file, a scripts folder
    /// from its path), owners are mapped with the project's table actions replayed, and the first
    /// side is compared with the second under the project's options. Nothing is kept between
    /// runs, so every run registers both sides again. An engine error is shown and gives null,
    /// which the callers take as no comparison.
    /// </summary>
    public class ComparisonService : IComparisonService
    {
        private readonly IErrorService m_ErrorService;

        public ComparisonService(IErrorService errorService)
        {
            m_ErrorService = errorService;
        }

        public IComparisonState RunPopulationAndComparison(WindowHandleWrapper parentWindow, IProject project, bool forceReregistration, bool isDifferentProject)
        {
            var engineProject = ((SqlServerProject)project).Project;
            try
            {
                var database1 = Register(engineProject.DataSource1, engineProject.ComparisonOptions);
                var database2 = Register(engineProject.DataSource2, engineProject.ComparisonOptions);
                var ownerMappings = new DalbeBexOwnerMappings(database1.CaseSensitive);
                ownerMappings.CreateMappings(database1, database2);
                CompareHelpers.ApplyTableEvents(ownerMappings, engineProject.SelectTableActions);
                ownerMappings.CreateTableMappings();
                var differences = database1.CompareWith(database2, engineProject.ComparisonOptions, ownerMappings);
                // The user's saved ticks go back onto the objects they were made on.
                engineProject.SelectedSyncObjects.SelectDifferences(differences, ViewMode.None);
                return new SqlServerComparisonState(project, differences);
            }
            catch (DalbeBexException e)
            {
                m_ErrorService.DisplayError(e, e.Message);
                return null;
            }
        }

        internal static Database Register(IDataSource dataSource, EngineOptions options)
        {
            var database = new Database();
            if (dataSource is LiveDatabaseSource live)
                database.Register(live.ToConnectionProperties(), options);
            else if (dataSource is BackupDatabaseSource backup)
                database.Register(backup.ToConnectionProperties(), options);
            else if (dataSource is SnapshotSource snapshot)
                database.LoadFromDisk(snapshot.FileName);
            else if (dataSource is FolderDataSource folder)
                database.Register(folder.Path, folder.DatabaseInformation, options);
            else
                throw new ArgumentException(@"dataSource is not a recognised type", nameof(dataSource));
            return database;
        }
    }

    /// <summary>The compared project and the differences the engine found.</summary>
    public class SqlServerComparisonState : IComparisonState
    {
        public SqlServerComparisonState(IProject project, Differences differences)
        {
            Project = project;
            Differences = differences;
        }

        public IProject Project { get; }

        public Differences Differences { get; }
    }
}
