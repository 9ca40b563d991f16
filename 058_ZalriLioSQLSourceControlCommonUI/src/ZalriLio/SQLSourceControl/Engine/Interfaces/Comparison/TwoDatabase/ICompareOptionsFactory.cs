namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// The options a migration script is generated with (written from the callers).
    /// </summary>
    public interface ICompareOptionsFactory
    {
        ICompareOptions CreateMigrationsScriptOptions(string workingBaseRootPath, bool isLiveDatabaseCaseSensitive);
    }
}
