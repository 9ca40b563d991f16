namespace ZalriLio.SQLSourceControl.Engine
{
    /// <summary>
    /// Makes the engine's linked databases, bound by PersistenceModule; nothing in the tree calls
    /// a member of it.
    /// </summary>
    public interface ILinkedDatabaseFactory
    {
    }

    public class LinkedDatabaseFactory : ILinkedDatabaseFactory
    {
    }
}
