using ZalriLio.SQLSourceControl.Engine.Model.Databases;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Locking
{
    /// <summary>Whether the object is locked by anyone.</summary>
    public interface IObjectLockedQuery
    {
        bool Execute(SocDatabaseObject databaseObject);
    }
}
