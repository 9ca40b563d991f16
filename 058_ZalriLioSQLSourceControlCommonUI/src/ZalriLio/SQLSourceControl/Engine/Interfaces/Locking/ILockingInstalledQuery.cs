namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Locking
{
    /// <summary>Whether the object locking script has been run on the server.</summary>
    public interface ILockingInstalledQuery
    {
        bool Execute();
    }
}
