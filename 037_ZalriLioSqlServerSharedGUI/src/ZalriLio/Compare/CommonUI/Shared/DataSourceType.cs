namespace ZalriLio.Compare.CommonUI.Shared
{
    /// <summary>
    /// The kinds of data source a comparison side can be. The screens of different versions name
    /// them differently; the second names are the same values.
    /// </summary>
    public enum DataSourceType
    {
        Unspecified,
        Database,
        Backup,
        Snapshot,
        ScriptsFolder,
        SourceControl,
        ScaProject,

        LiveDatabase = Database,
        SqlServer = Database,
        Datasource = Database,
        ActiveDataSource = Database,
        SnapShot = Snapshot,
        Folder = ScriptsFolder,
        Script = ScriptsFolder,
        Scripts = ScriptsFolder,
        SingleScriptsFolder = ScriptsFolder,
        ScaSqlProject = ScaProject,
        ScaSource = ScaProject
    }
}
