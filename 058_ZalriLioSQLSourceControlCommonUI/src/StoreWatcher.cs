using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// The one store watcher of the add-in (written from the callers: the main pane calls
    /// UpdateStores each time it gets a database's wait handle; ViewController takes it so it is
    /// made with the controller).
    /// </summary>
    internal class StoreWatcher : IStoreWatcher
    {
        readonly IEditableLinkedDatabaseStore m_LinkedDatabaseStore;

        public StoreWatcher(IEditableLinkedDatabaseStore linkedDatabaseStore)
        {
            m_LinkedDatabaseStore = linkedDatabaseStore;
        }

        /// <summary>
        /// Another studio instance may have linked or unlinked databases while it held the
        /// handle, so the linked databases are read again from their file.
        /// </summary>
        public void UpdateStores()
        {
            m_LinkedDatabaseStore.Reload();
        }
    }
}
