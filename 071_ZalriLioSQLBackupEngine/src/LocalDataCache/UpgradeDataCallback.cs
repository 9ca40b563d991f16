namespace ZalriLio.SQLBackup.Engine.LocalDataCache
{
    /// <summary>
    /// Returns a bool, which lets the callback decide whether the upgrade carries on.
    /// </summary>
    public delegate bool UpgradeProgressUpdate(UpgradeDataAndProgressCallback dataAndProgressCallback);

    /// <summary>
    /// This is a set of enum values that represents upgrade steps. 
    /// </summary>
    public enum UpgradeStep
    {
        /// <summary>
        /// Not used, this should never be returned in the callbacks.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indexing old data, step 1 of upgrade. This happens when upgrading from the old (sql backup 3) database to the new one.
        /// </summary>
        OldIndexes,

        /// <summary>
        /// Copying the old data to ram, this happens when upgrading from the old(sql backup 3) database to the new one.
        /// 
        /// Step 2 of upgrade.
        /// </summary>
        OldData,

        /// <summary>
        /// Indexing new data, setp 3 of upgrade.
        /// </summary>
        NewIndex,

        /// <summary>
        /// Fixing maximun id's step 4
        /// </summary>
        Maxids,

        /// <summary>
        /// Populating the new database. Step 5
        /// </summary>
        Populate,

        /// <summary>
        /// Commiting data (both new and old) to disk. Step 6.
        /// </summary>
        Commiting,

        /// <summary>
        /// Secondary step of upgrading, calling ANALYZE and VACUUM on the database. Used to be called vacuum.
        /// </summary>
        Compact,

        /// <summary>
        /// These later steps come after Compact in the enum, so their values are higher than every
        /// numbered upgrade step.
        /// </summary>
        NewLogShipTables,
        FixStatusSort,
        FixTypeSort
    }

    /// <summary>
    /// VerifyOnly checks without upgrading; UpgradeAndCompact also runs the Compact step.
    /// </summary>
    public enum UpgradeType
    {
        VerifyOnly,
        Upgrade,
        UpgradeAndCompact
    }
}
