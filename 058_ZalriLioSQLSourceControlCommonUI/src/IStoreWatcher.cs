namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// Re-reads the add-in's persisted stores (written from the callers: PersistenceModule binds it
    /// with StoreWatcher as one singleton).
    /// </summary>
    public interface IStoreWatcher
    {
        /// <summary>
        /// Called when this studio instance gets a database's wait handle back from another
        /// instance, which may have changed the stores meanwhile.
        /// </summary>
        void UpdateStores();
    }
}
