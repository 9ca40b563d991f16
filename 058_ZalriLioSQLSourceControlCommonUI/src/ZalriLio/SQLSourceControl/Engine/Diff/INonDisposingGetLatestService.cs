namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Applies changes retrieved from source control to the database.
    /// </summary>
    public interface INonDisposingGetLatestService
    {
    }
}
