using System.IO;
using ZalriLio.SqlServer.SharedGUI;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.PrePostScripts;

namespace ZalriLio.SQLSourceControl.UI.WPF.ViewModels.PrePostScripts
{
    /// <summary>
    /// The pre/post scripts tab (written from the callers: WinFormsTabFactory makes it the tab's
    /// DataContext, PrePostScriptsTabControl binds to it). Editing, deleting and history go to the
    /// scripts' view controller; the tab shows whether each script exists and has history, read
    /// again on each database context change (the view controller sends one after each save or
    /// delete).
    /// </summary>
    internal sealed class PrePostScriptsTabViewModel : ViewModelBase, IRequireInitialization,
        IListener<DatabaseContextChangedEvent>
    {
        private readonly IPrePostScriptsViewController m_Controller;
        private readonly IBoundDatabaseGetter m_BoundDatabaseGetter;

        public PrePostScriptsTabViewModel(IPrePostScriptsViewController controller, IBoundDatabaseGetter boundDatabaseGetter)
        {
            m_Controller = controller;
            m_BoundDatabaseGetter = boundDatabaseGetter;
            Refresh();
        }

        public bool HasPreScript { get; private set; }

        public bool HasPostScript { get; private set; }

        public bool HasPreScriptHistory { get; private set; }

        public bool HasPostScriptHistory { get; private set; }

        public void EditPreScript() => m_Controller.OpenQueryWindowForPreScript();

        public void EditPostScript() => m_Controller.OpenQueryWindowForPostScript();

        public void DeletePreScript() => m_Controller.DeletePreScript();

        public void DeletePostScript() => m_Controller.DeletePostScript();

        public void ShowPreScriptHistory() => m_Controller.ShowPreScriptHistory();

        public void ShowPostScriptHistory() => m_Controller.ShowPostScriptHistory();

        public void OnNext(DatabaseContextChangedEvent message) => Refresh();

        /// <summary>
        /// With no bound database there is no script folder, so nothing is offered but editing.
        /// </summary>
        private void Refresh()
        {
            var bound = m_BoundDatabaseGetter.TryGetCurrentBoundDatabase(out _);
            HasPreScript = bound && File.Exists(m_Controller.GetLivePreScriptFilePath());
            HasPostScript = bound && File.Exists(m_Controller.GetLivePostScriptFilePath());
            HasPreScriptHistory = bound && m_Controller.HasHistoryForPreScript();
            HasPostScriptHistory = bound && m_Controller.HasHistoryForPostScript();
            OnPropertyChanged(string.Empty);
        }
    }
}
