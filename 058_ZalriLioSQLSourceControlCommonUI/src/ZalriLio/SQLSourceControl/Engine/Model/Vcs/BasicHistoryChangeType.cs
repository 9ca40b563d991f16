namespace ZalriLio.SQLSourceControl.Engine.Model.Vcs
{
    /// <summary>
    /// What a revision did to one path of the scripts folder, whatever the source control system.
    /// </summary>
    public enum BasicHistoryChangeType
    {
        Created,
        Modified,
        Deleted,
        CopyFrom,
        Renamed,
        Data,
        PossibleRename,
        Dependant
    }
}
