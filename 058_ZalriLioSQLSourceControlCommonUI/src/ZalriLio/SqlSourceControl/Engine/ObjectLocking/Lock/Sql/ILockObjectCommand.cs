using ZalriLio.SQLSourceControl.Engine.Model.Databases;

namespace ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql
{
    /// <summary>Locks the object for the given user.</summary>
    public interface ILockObjectCommand
    {
        void Execute(SocDatabaseObject databaseObject, string username);
    }
}
