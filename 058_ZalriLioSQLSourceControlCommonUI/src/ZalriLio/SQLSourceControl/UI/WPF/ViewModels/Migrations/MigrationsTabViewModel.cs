using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.UI.Services.Migrations;

namespace ZalriLio.SQLSourceControl.UI.WPF.ViewModels.Migrations
{
    /// <summary>
    /// The migrations tab (written from the callers: WinFormsTabFactory makes it the tab's
    /// DataContext, MigrationsTabControl binds to it). A new script from this tab has no changes
    /// chosen, so the task controller opens the blank migration script editor.
    /// </summary>
    internal sealed class MigrationsTabViewModel
    {
        private readonly IMigrationsTaskController m_TaskController;
        private readonly IBoundDatabaseGetter m_BoundDatabaseGetter;

        public MigrationsTabViewModel(IMigrationsTaskController taskController, IBoundDatabaseGetter boundDatabaseGetter)
        {
            m_TaskController = taskController;
            m_BoundDatabaseGetter = boundDatabaseGetter;
        }

        public void NewMigrationScript() =>
            m_TaskController.OpenNewQueryWindowForChanges(Enumerable.Empty<VcsTaskModel>(), m_BoundDatabaseGetter.GetBoundDatabase());
    }
}
