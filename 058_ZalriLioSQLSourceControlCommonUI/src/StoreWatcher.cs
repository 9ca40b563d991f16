namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// The one store watcher of the add-in (written from the callers: the main pane calls
    /// UpdateStores each time it gets a database's wait handle; ViewController takes it so it is
    /// made with the controller).
    /// </summary>
    internal class StoreWatcher : IStoreWatcher
    {
        public void UpdateStores()
        {
            // Of the stores in the build none keeps a copy to re-read: ILinkedDatabaseStore has
            // IsLinked and Persist only, and PersistenceModule's persistent stores are in no file.
        }
    }
}
