namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Applies changes retrieved from source control to the database.
    /// </summary>
    public interface INonDisposingGetLatestService
    {
        void RetrieveChangeSet(ToRetrieveChangeSet changeSet, Engine.Interfaces.Comparison.TwoDatabase.IDependencyCallBacks dependencyCallBacks);
    }
}
