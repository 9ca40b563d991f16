using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model.Options;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.DataSources;
using ZalriLio.SqlServer.SharedGUI.Services.ProjectLister;
using ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Options;

namespace Backend.Tests
{
    public class CompareShellTests
    {
        // The connection screen's snapshot side: a file that is there becomes the project's snapshot source.
        [Fact]
        public void ASnapshotFileLoadsAsTheProjectsSnapshotSource()
        {
            var path = Path.GetTempFileName();
            try
            {
                var result = new SnapshotSourceLoaderService().Load(path);

                Assert.Null(result.ErrorMessage);
                Assert.Equal(path, Assert.IsType<SnapshotSource>(result.SnapshotSource).FileName);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AMissingSnapshotFileIsReportedAsNotFound()
        {
            var result = new SnapshotSourceLoaderService().Load(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".snp"));

            Assert.Null(result.SnapshotSource);
            Assert.Equal("Snapshot file not found", result.ErrorMessage);
        }

        // My Projects: the folder's saved project is listed with its sides summarized, and a
        // .scp file that is not a project is listed as corrupt instead of stopping the listing.
        [Fact]
        public async Task TheProjectListShowsASavedProjectAndACorruptFile()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                new Project { DataSource1 = new SnapshotSource(Path.Combine(folder, "a.snp")), DataSource2 = new FolderDataSource(folder) }
                    .SaveToDisk(Path.Combine(folder, "widgets.scp"));
                File.WriteAllText(Path.Combine(folder, "broken.scp"), "not a project");

                var listed = await new ProjectListerService(new SqlServerProjectLoaderService()).GetProjectList(folder);

                var invalid = Assert.IsType<InvalidProjectDetailsViewModel>(Assert.Single(listed, p => p is InvalidProjectDetailsViewModel));
                Assert.Equal(InvalidProjectReason.Corrupt, invalid.Reason);
                var project = (ProjectDetailsViewModel)Assert.Single(listed, p => !(p is InvalidProjectDetailsViewModel));
                Assert.Equal("widgets.scp", project.FileName);
                Assert.Equal(DataSourceType.Snapshot, project.LeftDataSource.Type);
                Assert.Equal(folder, project.RightDataSource.SummaryLineOne);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // My Projects: sorting by a side's summary puts a project that has no such side
        // first instead of failing.
        [Fact]
        public void ProjectsSortWhenASideIsMissing()
        {
            var sorter = new ProjectDetailsCustomSorter { SortMemberPath = "LeftDataSource.SummaryLineOne", SortDirection = ListSortDirection.Ascending };
            var withSide = new ProjectDetailsViewModel { LeftDataSource = new DataSourceDetails { SummaryLineOne = "a" } };

            Assert.True(sorter.Compare(new ProjectDetailsViewModel(), withSide) < 0);
        }

        private sealed class OptionsStub : IOptionsService
        {
            public List<UiOption> Saved;
            public UiOptions LoadFromProject(IProject project, bool firstTime) => GetZalrilioDefaultOptions();
            public void SaveToProject(IProject project, UiOptions options) { }
            public UiOptions GetZalrilioDefaultOptions() => new UiOptions(
                new[] { new UiOption("Ignore case", "Behavior", true, null), new UiOption("Ignore whitespace", "Behavior", true, null) },
                new OptionDependencies(new KeyValuePair<UiOption, UiOption>[0], new KeyValuePair<UiOption, UiOption>[0], new KeyValuePair<UiOption, DataSourceType>[0]));
            public UiOptions GetMyDefaults() => GetZalrilioDefaultOptions();
            public void SaveMyDefaults(IEnumerable<UiOption> options) => Saved = options.ToList();
        }

        // Project options: saving my defaults while a search hides some options saves them all.
        [Fact]
        public void MyDefaultsKeepTheOptionsASearchHides()
        {
            var service = new OptionsStub();
            var options = new OptionsViewModel(service);
            options.ResetToZalrilioDefaults.Execute(null);
            options.SearchTerm = "case";

            options.SaveMyDefaults.Execute(null);

            Assert.Equal(new[] { "Ignore case", "Ignore whitespace" }, service.Saved.Select(o => o.Title));
        }

        // A stage inserted at 0 shows first, and the bar counts each stage by its weight.
        [Fact]
        public void StagedProgressWeighsEachStage()
        {
            var reports = new List<ProgressDialogProgressInfo>();
            var builder = new StagedProgressBuilder(new SyncProgress<ProgressDialogProgressInfo>(reports.Add), "Creating snapshot");
            var creation = builder.AddTask("Creating", 3);
            var detection = builder.InsertTaskAt(0, "Detecting");

            detection.ReportComplete();
            creation.Report(50, "Reading tables");

            var last = reports.Last();
            Assert.Equal(new[] { "Detecting", "Creating" }, last.SubTasks.Select(s => s.MainTask));
            Assert.Equal(400, last.Total);
            Assert.Equal(100 + 150, last.Completed);
            Assert.True(last.SubTasks.First().IsCompleted);
            Assert.True(last.SubTasks.Last().IsRunning);
        }

        [Fact]
        public async Task AFailedStageIsMarkedAndItsErrorGoesOn()
        {
            var reports = new List<ProgressDialogProgressInfo>();
            var stage = new StagedProgressBuilder(new SyncProgress<ProgressDialogProgressInfo>(reports.Add), "Creating").AddTask("Creating");

            await Assert.ThrowsAsync<IOException>(() => stage.HandleErrorsIn(Task.Run(() => throw new IOException("disk full"))));

            var subTask = reports.Last().SubTasks.Single();
            Assert.True(subTask.Failed);
            Assert.Equal("disk full", subTask.SubTask);
        }

        private sealed class SyncProgress<T> : IProgress<T>
        {
            private readonly Action<T> m_Report;

            public SyncProgress(Action<T> report) => m_Report = report;

            public void Report(T value) => m_Report(value);
        }
    }
}
