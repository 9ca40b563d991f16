namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Locking
{
    /// <summary>Drops the kept query results, after a lock or unlock has changed them.</summary>
    public interface IQueryCache
    {
        void Invalidate();
    }
}
