using System.IO;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.DalbeBex.Engine.UIProject.UIProject;
using ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Extensions
{
    public static class ProjectExtensions
    {
        /// <summary>
        /// The project's row in the project list: its file's name and time, its direction, and each
        /// side summarized in two lines as the connection dialog shows it.
        /// </summary>
        public static ProjectDetailsViewModel ToProjectDetailsViewModel(this SqlServerProject project)
        {
            var engineProject = project.Project;
            return new ProjectDetailsViewModel
            {
                Underlying = project,
                FileName = Path.GetFileName(project.FileName),
                DateModified = File.GetLastWriteTime(project.FileName),
                ProjectDirectionLeftToRight = project.SynchronizationDirection == SynchronizationDirection.LeftToRight,
                LeftDataSource = ToDataSourceDetails(engineProject.DataSource1),
                RightDataSource = ToDataSourceDetails(engineProject.DataSource2)
            };
        }

        private static DataSourceDetails ToDataSourceDetails(IDataSource dataSource)
        {
            var details = new DataSourceDetails { Type = DataSourceAdaptorFactory.FromDataSource(dataSource).DataSourceType };
            switch (dataSource)
            {
                case LiveDatabaseSource live:
                    details.SummaryLineOne = live.ServerName;
                    details.SummaryLineTwo = live.DatabaseName;
                    break;
                case BackupDatabaseSource backup:
                    details.SummaryLineOne = string.Join(", ", backup.Files);
                    break;
                case SnapshotSource snapshot:
                    details.SummaryLineOne = snapshot.FileName;
                    break;
                case FolderDataSource folder:
                    details.SummaryLineOne = folder.Path;
                    break;
                case SourceControlDataSource sourceControl:
                    details.SummaryLineOne = sourceControl.ScriptFolderLocation?.Description;
                    details.SummaryLineTwo = sourceControl.VersionType == VersionType.Specific ? sourceControl.SpecificVersion : "Latest";
                    break;
                case ScaDataSource sca:
                    details.SummaryLineOne = sca.ProjectFilePath;
                    break;
            }
            // The list's text filter searches both lines.
            details.SummaryLineOne = details.SummaryLineOne ?? "";
            details.SummaryLineTwo = details.SummaryLineTwo ?? "";
            return details;
        }
    }
}
