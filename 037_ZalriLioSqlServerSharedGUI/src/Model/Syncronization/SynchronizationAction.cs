namespace ZalriLio.SqlServer.SharedGUI.Model.Syncronization
{
    /// <summary>
    /// What the synchronization wizard does with the selected differences: alter the target
    /// directly, write a deployment script only, write the changes into a scripts folder target,
    /// only report, or merge the schema.
    /// </summary>
    public enum SynchronizationAction
    {
        AlterTarget,
        GenerateWithNoSyncScript,
        UpdateScriptsFolder,
        GenerateReport,
        MergeSchema
    }
}
