using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.SqlServer.SharedGUI;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Model;

namespace ZalriLio.SQLSourceControl.UI.WPF.ViewModels.ObjectLocking
{
    /// <summary>
    /// The object locking tab (written from the callers: WinFormsTabFactory makes it the tab's
    /// DataContext, ObjectLockingControl binds to it): the locks held in the database selected in
    /// the object explorer, read again when the tab is shown or the database changes; unlocking
    /// the chosen ones; and, where locking is not installed, the set-up script.
    /// </summary>
    internal sealed class ObjectLockingViewModel : ViewModelBase, IRequireInitialization,
        IListener<Tab>, IListener<DatabaseContextChangedEvent>
    {
        private readonly ILockingTabCallbacks m_Callbacks;
        private readonly ICurrentDatabaseIdGetter m_CurrentDatabaseIdGetter;

        public ObjectLockingViewModel(ILockingTabCallbacks callbacks, ICurrentDatabaseIdGetter currentDatabaseIdGetter)
        {
            m_Callbacks = callbacks;
            m_CurrentDatabaseIdGetter = currentDatabaseIdGetter;
        }

        public bool IsInstalled { get; private set; }

        /// <summary>
        /// The set-up script drops and recreates the locks table, so it is offered only where
        /// locking is not installed.
        /// </summary>
        public bool CanSetUp => !IsInstalled;

        public IList<LockedObject> LockedObjects { get; private set; } = new List<LockedObject>();

        public void SetUp() => m_Callbacks.OpenInstallScript();

        public async Task Refresh()
        {
            IsInstalled = m_Callbacks.IsInstalled();
            LockedObjects = m_CurrentDatabaseIdGetter.TryGetCurrentDatabaseId(out var databaseId)
                ? (await m_Callbacks.GetLockedObjectsAsync(databaseId.DatabaseName, CancellationToken.None)).ToList()
                : new List<LockedObject>();
            OnPropertyChanged(string.Empty);
        }

        public async Task Unlock(IEnumerable<LockedObject> chosen)
        {
            await m_Callbacks.UnlockObjectsAsync(chosen.ToList());
            await Refresh();
        }

        public void OnNext(Tab message)
        {
            if (message == Tab.Locking)
                _ = Refresh();
        }

        public void OnNext(DatabaseContextChangedEvent message) => _ = Refresh();
    }
}
