using ZalriLio.SqlServer.SharedGUI;
using ZalriLio.SQLSourceControl.CommonUI.Web.TaskControllers;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.UI.WPF.ViewModels
{
    /// <summary>
    /// The setup tab (written from the callers: WinFormsTabFactory makes it the tab's DataContext,
    /// SetupTabControl binds to it). An unlinked database is offered linking; a linked one
    /// unlinking, its folders, filtering, static data and comparison options, all through the
    /// setup task controller. The link state is read again when the database or its link changes.
    /// </summary>
    internal sealed class SetupTabViewModel : ViewModelBase, IRequireInitialization,
        IListener<DatabaseContextChangedEvent>, IListener<DatabaseLinkStateChangedEvent>
    {
        private readonly ISetupTaskController m_Controller;
        private readonly ICurrentLinkedDatabaseDetailsGetter m_LinkedDatabaseGetter;

        public SetupTabViewModel(ISetupTaskController controller, ICurrentLinkedDatabaseDetailsGetter linkedDatabaseGetter)
        {
            m_Controller = controller;
            m_LinkedDatabaseGetter = linkedDatabaseGetter;
            Refresh();
        }

        public bool IsLinked { get; private set; }

        public bool CanLink => !IsLinked;

        /// <summary>
        /// The link dialog opens on the working folder; the user can pick another system there.
        /// </summary>
        public void Link() => m_Controller.LaunchLinkDialog(SrcCSystem.WorkingFolder);

        public void Unlink() => m_Controller.LaunchUnlinkDialog();

        public void OpenWorkingBase() => m_Controller.OpenWorkingBaseLocation();

        public void OpenTransient() => m_Controller.OpenTransientLocation();

        public void ConfigureFiltering() => m_Controller.LaunchFilterDialog();

        public void ConfigureStaticData() => m_Controller.LaunchStaticDataDialog();

        public void ShowComparisonOptions() => m_Controller.ShowComparisonOptionsDialog();

        public void OnNext(DatabaseContextChangedEvent message) => Refresh();

        public void OnNext(DatabaseLinkStateChangedEvent message) => Refresh();

        private void Refresh()
        {
            IsLinked = m_LinkedDatabaseGetter.TryGetCurrentLinkedDatabase(out _);
            OnPropertyChanged(string.Empty);
        }
    }
}
