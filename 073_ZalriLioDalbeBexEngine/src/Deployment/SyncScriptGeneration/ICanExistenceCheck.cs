namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    /// <summary>
    /// Marks an object for which ExistenceChecker can write an IF EXISTS / IF NOT EXISTS test.
    /// </summary>
    public interface ICanExistenceCheck
    {
    }
}
